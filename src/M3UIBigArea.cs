/*
 * Builds a two-tab server picker from a board prefab with two checkboxes. The all-servers tab and
 * the recent-login tab are each an instance of tabServerPrefab, set as one checkbox's target and
 * created inactive. Toggling a tab to active refreshes its content. A chosen server goes through
 * the static M3UI_DOSeleted, which records the id in ChaID.sServerId and runs the listeners
 * registered with SetOnSelected or AddOnSelected.
 */
using UnityEngine;
using System.Collections.Generic;
using ArabicSupport;

public class M3UIBigArea : M3UI2DFrame
{
	public GameObject tabServerPrefab;

	private M3UIBoard boardUI;
	private M3TabServer mTabAll;
	private M3TabServer mTabRecent;

	/// <summary>
	/// Static, so every instance shares these listeners and they outlive any one frame.
	/// </summary>
	private static List<EventDelegate> onSelected = new List<EventDelegate>();

    void Awake()
    {
        Init();
    }
    
    private void Init()
    {
		// The board must exist first, because the tab builders attach to its checkboxes and return
		// early when it is missing.
		InitBoardUI();
		InitTabBiaoTi();
		InitTabCBServer();
		InitTabRecent();
		SSlide_s.Init(this.gameObject);
    }

	private void InitBoardUI()
	{
		GameObject boardPrefab = M3CC_LABEL.LoadUI("board/M3BoardTab2");
        if (boardPrefab == null) { return; }
        GameObject boardUIX = NGUITools.AddChild(this.gameObject, boardPrefab);
        boardUIX.name = "M3BoardTab2";
        boardUI = boardUIX.GetComponent<M3UIBoard>();
		// onToggle fires on both check and uncheck, so each handler tests whether its target is
		// active before building.
		EventDelegate.Add(boardUI.tabCheck1.onToggle, M3UI_onTabCheck1Handler);
		EventDelegate.Add(boardUI.tabCheck2.onToggle, M3UI_onTabCheck2Handler);
		EventDelegate.Add(boardUI.tabCheck1.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
		EventDelegate.Add(boardUI.tabCheck2.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
		UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseUI;
	}
	
	private void InitTabCBServer()
	{
		if (boardUI == null) { return; }
		GameObject tabServerX = NGUITools.AddChild(this.gameObject, tabServerPrefab);
		tabServerX.name = "M3TabAll";
		boardUI.tabCheck1.target = tabServerX;
		mTabAll = tabServerX.GetComponent<M3TabServer>();
		mTabAll.Init();
		mTabAll.InitServerList();
		// ready build stuff
		NGUITools.SetActive(tabServerX, false);
	}
	
	private void InitTabRecent()
	{
		if (boardUI == null) { return; }
		GameObject tabServerX = NGUITools.AddChild(this.gameObject, tabServerPrefab);
		tabServerX.name = "M3TabRecent";
		boardUI.tabCheck2.target = tabServerX;
		mTabRecent = tabServerX.GetComponent<M3TabServer>();
		mTabRecent.Init();
		mTabRecent.InitRecentList();
		// ready build stuff
		NGUITools.SetActive(tabServerX, false);
	}
	
	private void InitTabBiaoTi()
	{
		boardUI.biaoTi.text = mb.GetLangByTag("serverListTitle");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
		
		boardUI.biaoTiTab2.text = mb.GetLangByTag("loginHistroy");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab2, M3CC_LABEL.FONT_TABLABEL);
		
		boardUI.biaoTiTab1.text = mb.GetLangByTag("allServer");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab1, M3CC_LABEL.FONT_TABLABEL);
	}	
	
	public void M3UI_onCloseUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		// DismissPanel runs once, after the slide-out animation finishes.
		SSlide_s.SetOnFinished(DismissPanel, true);
		FrameSlideOut(SSlide_s);
	}
	
	static public void M3UI_DOSeleted(int serverId)
	{
		ChaID.sServerId = serverId;
		if (EventDelegate.IsValid(onSelected))
		{
			EventDelegate.Execute(onSelected);
		}
	}
	static public void SetOnSelected(EventDelegate.Callback del, bool oneShot = false)
	{
		// Set replaces all current listeners with del, while AddOnSelected appends to them; with
		// oneShot true the listener is removed after it runs once.
		EventDelegate.Set(onSelected, del, oneShot);
	}
	static public void AddOnSelected(EventDelegate.Callback del, bool oneShot)
	{
		EventDelegate.Add(onSelected, del, oneShot);
	}
	
    public void Build()
    {
		if (boardUI == null) { return; }
		// If the all-servers tab is already showing, it is refreshed directly; otherwise
		// activating its checkbox fires M3UI_onTabCheck1Handler, which does the refresh.
		if (NGUITools.GetActive(boardUI.tabCheck1.target))
		{
			mTabAll.ToBuild();
		}
		else
		{
			boardUI.tabCheck1.Activate();
		}
	}
	
	private void M3UI_onTabCheck1Handler()
	{
		if (NGUITools.GetActive(boardUI.tabCheck1.target))
		{
			mTabAll.ToBuild();
		}
	}
	
	private void M3UI_onTabCheck2Handler()
	{
		if (NGUITools.GetActive(boardUI.tabCheck2.target))
		{
			// Refreshes the recent entry from the saved recent id before fading it in.
			mTabRecent.ToBuild_recent_id();
			mTabRecent.LightFader();
		}
	}
}
