/*
 * Renders one tier of a chapter buff: its name and tier, the unlock condition and the effect, all
 * in one color that turns green when the tier equals the current level. Init must run first to
 * resolve the five labels. ToBuild fills them, then moves the second title and the effect label
 * below the unlock text so they don't overlap. GetSize reports the scaled height that the parent
 * uses to stack several panels.
 */
using UnityEngine;

public class M3GamelvlBuffDesc : MonoBehaviour {
	// unity script member reference
	private UILabel namedLabel;
	private UILabel desc1;
	private UILabel buffDesc;
	private UILabel biaoTiDesc1;
	private UILabel biaoTiDesc2;
	private Transform mTrans;
	// member function
	public void Init() {
		mTrans = this.transform;
		InitTabBiaoTi();
	}
	private void InitTabBiaoTi() {
		biaoTiDesc1 = (UILabel)M3CC_LABEL.FindCall_labelX(this.gameObject, "biaoTiDesc1");
		M3CC_LABEL.SetTeLabelScale(biaoTiDesc1, M3CC_LABEL.FONT_MEMO_007);
		biaoTiDesc2 = (UILabel)M3CC_LABEL.FindCall_labelX(this.gameObject, "biaoTiDesc2");
		M3CC_LABEL.SetTeLabelScale(biaoTiDesc2, M3CC_LABEL.FONT_MEMO_007);
		buffDesc = (UILabel)M3CC_LABEL.FindCall_labelX(this.gameObject, "Label");
		M3CC_LABEL.SetTeLabelScale(buffDesc, M3CC_LABEL.FONT_MEMO_007);
		desc1 = (UILabel)M3CC_LABEL.FindCall_labelX(this.gameObject, "desc1");
		M3CC_LABEL.SetTeLabelScale(desc1, M3CC_LABEL.FONT_MEMO_007);
		namedLabel = (UILabel)M3CC_LABEL.FindCall_labelX(this.gameObject, "namedLabel");
		M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_MEMO_LABEL);
	}
	/// <summary>
	/// Returns the localized chapter name, or the id padded to three digits (7 becomes "007") when
	/// the index table has no entry.
	/// </summary>
	private string ToBuild_gamelvl_chapter(int id) {
		if (mb_gamelvl_sp.gamelvl_index_map.ContainsKey(id)) {
			mb_gamelvl_index Cur = mb_gamelvl_sp.gamelvl_index_map[id];
			return mb.GetLangByTag(Cur.szName);
		}
		return id.ToString("D3");
	}
	public void ToBuild(int wBuff, int nStars, int nowLevel) {
		int key = mb.PosAndIDToU16(wBuff, nStars);
		if (mb_gamelvl_sp.gamelvl_buff_map.ContainsKey(key)) {
			// Tier number from the star threshold: 16 gives 1, 32 gives 2, 48 gives 3. This tier
			// is highlighted when it matches nowLevel.
			int k = nStars / 16;
			string hien_thi = "{0}";
			if (nowLevel == k) {
				hien_thi = "[00FF00]{0}[-]";
			}
			mb_gamelvl_buff Cur = mb_gamelvl_sp.gamelvl_buff_map[key];
			string szPromit = mb.GetLangByTag("tip_skillName");
			string szTxt = mb.GetLangByTag(Cur.szName);
			// The localized tip_skillName template receives the buff name as {0} and the tier
			// number as {1}.
			szTxt = string.Format(szPromit, szTxt, k);
			namedLabel.text = string.Format(hien_thi, szTxt);
			szTxt = mb.GetLangByTag("openDesc1");
			biaoTiDesc1.text = string.Format(hien_thi, szTxt);
			szPromit = mb.GetLangByTag(Cur.szDesc);
			// The unlock text receives the chapter name and the number of stars needed.
			szTxt = string.Format(szPromit, ToBuild_gamelvl_chapter(wBuff), nStars);
			desc1.text = string.Format(hien_thi, szTxt);
			Transform desc1Tf = desc1.transform;
			Vector3 desc1Pos = desc1Tf.localPosition;
			// The label's bounds are scaled by its localScale so the height is in the parent's
			// units. The second title and the effect label are both placed that height below
			// desc1's position.
			Bounds bgBound = NGUIMath.CalculateRelativeWidgetBounds(desc1Tf);
			Vector3 scale = desc1Tf.localScale;
			bgBound.min = Vector3.Scale(bgBound.min, scale);
			bgBound.max = Vector3.Scale(bgBound.max, scale);
			Transform tf2 = biaoTiDesc2.transform;
			Vector3 pos2 = tf2.localPosition;
			pos2.y = desc1Pos.y - bgBound.size.y;
			tf2.localPosition = pos2;
			Transform tf3 = buffDesc.transform;
			Vector3 pos3 = tf3.localPosition;
			pos3.y = desc1Pos.y - bgBound.size.y;
			tf3.localPosition = pos3;
			szTxt = mb.GetLangByTag("buff");
			biaoTiDesc2.text = string.Format(hien_thi, szTxt);
			szPromit = mb.GetLangByTag(Cur.szDesc1);
			szTxt = string.Format(szPromit, Cur.nBuff_val);
			buffDesc.text = string.Format(hien_thi, szTxt);
		}
	}
	public Vector3 GetSize() {
		// Same scaled-bounds measure as in ToBuild, taken over the whole panel and its children.
		Bounds bgBound = NGUIMath.CalculateRelativeWidgetBounds(mTrans);
		Vector3 scale = mTrans.localScale;
		bgBound.min = Vector3.Scale(bgBound.min, scale);
		bgBound.max = Vector3.Scale(bgBound.max, scale);
		return bgBound.size;
	}
}
