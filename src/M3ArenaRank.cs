/*
 * Shows an arena ranking tab: localized headers, a scrolling list of ranking entries copied from
 * M3CC_LADS_LIST group 4, and a separate row for the player's own entry. Init sets up the headers,
 * fader, scroll view and roll items and fetches the M3LadItem on ladSelf, so it must run before
 * Build.
 */
using UnityEngine;

public class M3ArenaRank : MonoBehaviour
{
	//---scoreText
	public UILabel tbNameLabel;
	public UILabel tbRankLabel;
	public UILabel tbGradeLabel;
	public UILabel tbItemLabel;

	public M3SV_cr TeSV;
	public M3UIRollObjects TeRoll;

	//---选中项
	public GameObject ladSelf;
	private M3LadItem mylad;

	private TabFader SFader = new TabFader();

	public void Init()
	{
		InitTabBiaoTi();

		SFader.Init(gameObject);
		TeSV.Init(1);
		TeRoll.Init();

		InitTabItem();

		mylad = ladSelf.GetComponent<M3LadItem>();
	}

	private void InitTabItem()
	{
		ScrollSurface[] aObj = TeRoll.GetTab();
		for (int i = 0, iLen = aObj.Length; i < iLen; i++)
		{
			M3LadItem item = aObj[i] as M3LadItem;
			item.Init();
			item.SetMOREBTN_ARENA();
		}
	}

	private void InitTabBiaoTi()
	{
		// tuiliRank
		tbRankLabel.text = mb.GetLangByTag("RankScene_rank");
		M3CC_LABEL.SetTeLabelScale(tbRankLabel, M3CC_LABEL.FONT_MEMO_004);

		// tuiliName
		tbNameLabel.text = mb.GetLangByTag("RankScene_name");
		M3CC_LABEL.SetTeLabelScale(tbNameLabel, M3CC_LABEL.FONT_MEMO_004);

		// tuiliLevel
		tbGradeLabel.text = mb.GetLangByTag("RankScene_level");
		M3CC_LABEL.SetTeLabelScale(tbGradeLabel, M3CC_LABEL.FONT_MEMO_004);

		// tuiliPower
		tbItemLabel.text = mb.GetLangByTag("RankScene_power");
		M3CC_LABEL.SetTeLabelScale(tbItemLabel, M3CC_LABEL.FONT_MEMO_004);
	}

	public void UpdateFader(float alpha)
	{
		SFader.alpha = alpha;
	}

	public void Build()
	{
		M3CC_LADS_LIST.CopyToList(4);
		int nLens = M3CC_LADS_LIST.IDs.Count;
		
		//---roll
		if (nLens != TeRoll.Capa)
		{
			// When the entry count changes, the scroll is reset only for lists of 20 or fewer;
			// longer lists keep their position while the capacity changes.
			if (nLens <= 20)
				TeRoll.ResetPosition();

			TeRoll.SetCapacity(nLens);
		}
		else
		{
			ToBuild_lad();
		}

		//---self
		int nGrp = 4;
		// The player's own row is read from the same group 4 as the list copy above.
		STLadSCard scard = ForbesData.GetLadSelf(nGrp);
		mylad.ToBuild(scard, true);
	}

	public void LightFader()
	{
		M3CC_LABEL.FadeTo(ref SFader);
	}

	public void ToBuild_lad()
	{
		ScrollSurface[] aObj = TeRoll.GetTab();
		for (int i = 0, iLen = aObj.Length; i < iLen; i++)
		{
			M3LadItem item = aObj[i] as M3LadItem;
			item.ToBuild_pub();
		}
	}
}
