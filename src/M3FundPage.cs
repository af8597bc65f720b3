/*
 * Serializable helper held by each fund frame to own its scroll list. Init finds the roll
 * component under Tab and loads an icon atlas as a child of Tab. It then gives each row the page
 * ID and atlas before initialising it. The static helpers turn activity config into localized
 * help, description and title text.
 */
using UnityEngine;

#region - Tab

[System.Serializable]
public class M3FundPage
{
	/**
		k_fund_0 = 0;
		k_fund_fundplan = 1;
		k_fund_levelgift = 2;
		k_fund_dailyrecharge = 3;
		k_fund_pvpact = 4;
	 * */
	public const int k_fund_0 = 0;
	public const int k_fund_fundplan = 1;
	public const int k_fund_levelgift = 2;
	public const int k_fund_dailyrecharge = 3;
	/// <summary>
	/// The function tables in M3FundItem have entries for 0 to 3 only.
	/// </summary>
	public const int k_fund_pvpact = 4;
	
	public GameObject Tab;
	[System.NonSerialized]
	private M3UIRollObjects mTab;
	private IconAtlasList STabAtlas;
	
	private int mFundPageId;
	
	/// <summary>
	/// Rows get their page ID, then the atlas, then Init, because M3FundItem.Init needs both set
	/// first.
	/// </summary>
	public void Init(int kID)
	{
		mTab = GCBetter.X_GetComponent<M3UIRollObjects>(Tab);
		mTab.Init();//Init once.
		
		mFundPageId = kID;
		InitSTabAtlas();
		InitTabItem();
	}
	
	public M3UIRollObjects CCTab()
	{
		return mTab;
	}
	
	private void InitSTabAtlas()
	{
		GameObject gPrefab = M3CC_LABEL.LoadUI("Icon/PropIconAtlas");
		if (null == gPrefab)
		{
			return;
		}
		
		GameObject gob = NGUITools.AddChild(Tab, gPrefab);
		STabAtlas = gob.GetComponent<IconAtlasList>();
	}
	
	public ScrollSurface[] GetTab()
	{
		return mTab.GetTab();
	}
	private void InitTabItem()
	{
		ScrollSurface[] ssTab = mTab.GetTab();
		int iTotal = ssTab.Length;
		for (int i=0; i < iTotal; ++i)
		{
			M3FundItem lltem = ssTab[i] as M3FundItem;
			lltem.AutoFundPageId = mFundPageId;
			lltem.BindAtlas(STabAtlas);
			lltem.Init();
		}
	}
	//--------------------------Scene Flow.
	public static string GetHelpDesc(string szTag)
	{
		// Turns '|' separators into line breaks: "a|b|c" becomes "a\nb\nc".
		string szLang = mb.GetLangByTag(szTag);
		
		string[] szSpliter = szLang.Split(new char[]{'|'});
		if (1 > szSpliter.Length)
		{
			return string.Empty;
		}
		
		string szBst = szSpliter[0];
		
		int iTotal = szSpliter.Length;
		for (int i = 1; i < iTotal; ++i)
		{
			szBst += "\n";
			szBst += szSpliter[i];
		}
		return szBst;
	}
	
	public static string GetFundDesc(int nActID)
	{
		if (mb.activity_map.ContainsKey(nActID))
		{
			mb_activity ma0 = mb.activity_map[nActID];
			
			string szFundDesc = mb.GetLangByTag(ma0.szDesc);
			string szFundDexx = szFundDesc;
			// Formats with byData only when the text has a {0} placeholder. An unknown activity ID
			// gives an empty string.
			if (szFundDesc.Contains("{0}"))
			{
				szFundDexx = string.Format(szFundDesc, ma0.byData);
			}
			return szFundDexx;
		}
		
		return string.Empty;
	}
	
	public static string GetFundTitle(int nActID)
	{
		string szFundTitle = mb.GetLangByTag("activity_scene_title");
		if (mb.activity_map.ContainsKey(nActID))
		{
			mb_activity ma0 = mb.activity_map[nActID];
			szFundTitle = mb.GetLangByTag(ma0.szName);
		}
		return szFundTitle;
	}
}

#endregion
