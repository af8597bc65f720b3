/*
 * Fills one buff display row. Init resolves the child labels and the icon sprite. ToBuild_buff
 * then picks a percentage bonus by slot index, looks up the buff's table entry and shows its icon,
 * name and tinted bonus text.
 */
using UnityEngine;

public class M3GamelvlBuffAni : MonoBehaviour {
	// unity script member reference
	private UISprite BuffIcon;
	private UILabel namedLabel;
	private UILabel addnLabel;
	// statics data
	static string[] gamelvl_buff_des = new string[] {
		"a_gamelvl_buff_des2_1",
		"a_gamelvl_buff_des2_1",
		"a_gamelvl_buff_des2_2",
		"a_gamelvl_buff_des2_3",
		"a_gamelvl_buff_des2_4",
		"a_gamelvl_buff_des2_5",
		"a_gamelvl_buff_des2_11",
		"a_gamelvl_buff_des2_12",
	};
	// member function
	public void Init() {
		addnLabel = (UILabel)M3CC_LABEL.FindCall_labelX(this.gameObject, "Label");
		M3CC_LABEL.SetTeLabelScale(addnLabel, M3CC_LABEL.FONT_BOOST_LOC);
		namedLabel = (UILabel)M3CC_LABEL.FindCall_labelX(this.gameObject, "namedLabel");
		M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_BOOST_LOC);
		BuffIcon = (UISprite)M3CC_LABEL.FindCall_imgX(this.gameObject, "BuffIcon");
	}
	public void ToBuild_buff(int Buff, int SIdx) {
		// The second argument is 16, the same star-count form M3GamelvlBuffDesc uses, so the row
		// always reads the 16-star entry of the buff.
		int key = mb.PosAndIDToU16(Buff, 16);
		int n = 0;
		// Slots 6 and 7 read two fixed fields and lower slots index BUFF_wMineGrow, so SIdx must
		// stay within 0 to 7 to fit gamelvl_buff_des.
		if (SIdx == 6) {
			n = M3CC_BUFF_gamelvl.BUFF_wLife86;
		}
		else if (SIdx == 7) {
			n = M3CC_BUFF_gamelvl.BUFF_wDmg87;
		}
		else {
			n = M3CC_BUFF_gamelvl.BUFF_wMineGrow[SIdx];
		}
		string szPromit = mb.GetLangByTag(gamelvl_buff_des[SIdx]);
		if (mb_gamelvl_sp.gamelvl_buff_map.ContainsKey(key)) {
			mb_gamelvl_buff Cur = mb_gamelvl_sp.gamelvl_buff_map[key];
			BuffIcon.spriteName = Cur.szIconAddr;
			// Slots above 5 are shown in orange and the rest in green.
			if (SIdx > 5) {
				string strNamed = string.Format("[FF9A00]{0}[-]", szPromit);
				addnLabel.text = string.Format("[FF9A00]+{0}%[-]", n);
			}
			else {
				string strNamed = string.Format("[00FF00]{0}[-]", szPromit);
				addnLabel.text = string.Format("[00FF00]+{0}%[-]", n);
			}
			namedLabel.text = mb.GetLangByTag(Cur.szName);
		}
		else {
			// With no table entry the labels are cleared, but the icon keeps whatever sprite it
			// had before.
			addnLabel.text = string.Empty;
			namedLabel.text = string.Empty;
		}
	}
}
