/*
 * Fills a scroll area with server item entries and lays them out in two columns whenever the
 * attached StretchedSticker reports a new width. Init must run first, because it prepares the
 * fader and the scroll objects and registers the stretch callback. After that, InitServerList
 * builds one item per entry in mb.server_map, or InitRecentList builds a single item that
 * ToBuild_recent_id fills later.
 */
using UnityEngine;
using System;
using System.Collections;

public class M3TabServer : MonoBehaviour
{
	public M3SV_cr TeSV;
	public GameObject TbRoot;
	private M3UIScrollObjects mTab;
	private StretchedSticker SSticker;
	/// <summary>
	/// Starts empty, so a stretch callback that arrives before any list is built lays out nothing.
	/// </summary>
	private M3ServerItem[] STab = new M3ServerItem[0];
	private TabFader SFader = new TabFader();

	public void Init()
	{
		SFader.Init(this.gameObject);
		TeSV.Init(38);
		mTab = TbRoot.GetComponent<M3UIScrollObjects>();
		mTab.Init();
		SSticker = TbRoot.GetComponent<StretchedSticker>();
		SSticker.SetOnStretched(M3UI_onSticker, false);
	}

    public void InitRecentList()
    {
		GameObject prefabX = M3CC_LABEL.LoadUI("preload/ItemServer");
		if (prefabX == null) { return; }
		STab = new M3ServerItem[1];
		// use server recent id
		int idx = 0;
		GameObject gObj = NGUITools.AddChild(this.TbRoot, prefabX);
		gObj.name = "Server-0";
		M3ServerItem itemScr = gObj.GetComponent<M3ServerItem>();
		itemScr.Init();
		STab[idx] = itemScr;
		// The single item keeps its icon off until ToBuild_recent_id finds the recent id in
		// mb.server_map.
		M3CC_LABEL.SetButtonIcon(gObj, false);
	}

	public void InitServerList()
	{
		GameObject tabPrefab = M3CC_LABEL.LoadUI("preload/ItemServer");
		if (tabPrefab == null) { return; }
		ArrayList serverTab = new ArrayList(mb.server_map.Values);
		int MaxTab = serverTab.Count;
		STab = new M3ServerItem[MaxTab];
		for (int j = 0; j < MaxTab; j++)
		{
			GameObject gObj = NGUITools.AddChild(this.TbRoot, tabPrefab);
			// Names are padded to three digits, so j = 7 gives "Server-007".
			gObj.name = "Server-" + j.ToString("D3");
			int nID = ((mb_server)serverTab[j]).nID;
			M3ServerItem itemScr = gObj.GetComponent<M3ServerItem>();
			itemScr.Init();
			itemScr.Build(nID);
			STab[j] = itemScr;
		}
	}

	private void M3UI_onSticker()
	{
		const float offNegY = -52F;		
		float width = SSticker.StretchedWidth;
		// Half the width, floored: a width of 301 gives 150, so the two columns sit at x = -75 and
		// x = 75.
		float offPX = Mathf.FloorToInt(width * 0.5F);
		int side;
		int divx;
		float[] offPP = new float[] {-0.5F, 0.5F};
		for (int i = 0, iLen = STab.Length; i < iLen; i++)
		{
			M3ServerItem ui2D = STab[i];
			// Even i goes to the left column and odd i to the right; i = 3 gives row 1 and side 1,
			// so y = -52 and x = +0.5 * offPX.
			divx = Math.DivRem(i, 2, out side);
			Transform rTrans = ui2D.transform;
			rTrans.localPosition = new Vector3(offPP[side] * offPX, divx * offNegY, 0);
			ui2D.M3UI_X_adpter(offPX);
		}
	}

	public void ToBuild()
	{
		M3CC_LABEL.FadeTo(ref SFader);
	}

    public void ToBuild_recent_id()
    {
		// Reads STab[0], so InitRecentList must already have built the item; an id that is not in
		// mb.server_map only turns the icon off and leaves the item as it was.
		int serverid = ChaID.sServerRecentId;
		if (mb.server_map.ContainsKey(serverid))
		{
			M3CC_LABEL.SetButtonIcon(STab[0].gameObject, true);
			STab[0].Build(serverid);
		}
		else
		{
			M3CC_LABEL.SetButtonIcon(STab[0].gameObject, false);
		}
	}
	
	public void LightFader()
	{
		M3CC_LABEL.FadeTo(ref SFader);
	}
}
