/*
 * Drives the leaderboard tab. Init sets up the fader, the scroll view, the recycled rows and the
 * player's own row. Build refreshes the rows from M3CC_LADS_LIST and the own row from ForbesData.
 */
using UnityEngine;

public class M3TabLad : MonoBehaviour {

	public M3SV_cr TeSV;
	public M3UIRollObjects TeRoll;
	public GameObject ladSelf;

	TabFader SFader = new TabFader();
	M3LadItem mylad;
	
	public void Init()
	{
		SFader.Init(this.gameObject);
		TeSV.Init(1);
		TeRoll.Init();
		InitTabItem();
		mylad = ladSelf.GetComponent<M3LadItem>();
		mylad.Init();
	}

	void InitTabItem()
	{
		ScrollSurface[] tab	= TeRoll.GetTab();
		foreach (ScrollSurface ss in tab)
		{
			M3LadItem item = ss as M3LadItem;
			item.Init();
		}
	}

	public void UpdateFader(float alpha)
	{
		SFader.alpha = alpha;
	}

	public void Build(int byPageType)
	{
		int itemCount = M3CC_LADS_LIST.IDs.Count;
		// A changed row count resizes the list and also scrolls back to the start when 20 or fewer
		// rows remain. An unchanged count refreshes every existing row directly.
		if (itemCount != TeRoll.Capa)
		{
			if (itemCount <= 20)
			{
				TeRoll.ResetPosition();
			}
			TeRoll.SetCapacity(itemCount);
		}
		else
		{
			ToBuild_lad();
		}

		STLadSCard card = ForbesData.GetLadSelf(byPageType);
		mylad.ToBuild(card, true);
	}
	
	public void LightFader()
	{
		M3CC_LABEL.FadeTo(ref SFader);
	}
	
	public void ToBuild_lad()
	{
		ScrollSurface[] tab	= TeRoll.GetTab();
		foreach (ScrollSurface ss in tab)
		{
			M3LadItem item = ss as M3LadItem;
			item.ToBuild_pub();
		}
	}
}
