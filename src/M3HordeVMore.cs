//[Alliance List]
using UnityEngine;

public class M3HordeVMore : M3UI2DFrame
{
	//tab horde
	private M3HordeList mTabHorde;
	private M3UIBoard boardUI;
	private bool hadFirstUpdateHorde;
	void Awake()
	{
		Init();
	}
	private void Init()
	{
		// The board is built first because InitTabBiaoTi and InitTabHorde both use boardUI.
		InitTabBoard();
		InitTabBiaoTi();
		InitTabHorde();
		SSlide_s.Init(gameObject);
	}
	void OnDestroy()
	{
		mTabHorde = null;
		boardUI = null;
	}
	private void InitTabBoard()
	{
		GameObject _tabBoard = M3CC_LABEL.LoadUI("board/M3BoardTab2");
		if(null==_tabBoard) return;
		GameObject _tabGo = NGUITools.AddChild(gameObject, _tabBoard);
		_tabGo.name = "M3BoardTab2";
		boardUI = _tabGo.GetComponent<M3UIBoard>();
		EventDelegate.Add(boardUI.tabCheck1.onToggle, M3UI_onTabCheck1Handler);
		EventDelegate.Add(boardUI.tabCheck1.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
		// Only the first tab is used; the second is switched off here and given an empty caption
		// below.
		M3CC_LABEL.SetCheckBoxInst(boardUI.tabCheck2, false);
		UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
	}
	void InitTabBiaoTi()
	{
		if(null == boardUI) return;
		boardUI.biaoTi.text = mb.GetLangByTag("alliance_list_scene_name");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
		boardUI.biaoTiTab1.text = mb.GetLangByTag("alliance_list_scene_list");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab1, M3CC_LABEL.FONT_TABLABEL);
		boardUI.biaoTiTab2.text = string.Empty;
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab2, M3CC_LABEL.FONT_TABLABEL);
	}
	private void InitTabHorde()
	{
		GameObject _tab_ = M3CC_LABEL.LoadUI("M3HordeList");
		GameObject _tabGo = NGUITools.AddChild(gameObject, _tab_);
		_tabGo.name = "M3HordeList";
		// Making the list the first tab's target lets toggling tab 1 show or hide it.
		boardUI.tabCheck1.target = _tabGo;
		mTabHorde = _tabGo.GetComponent<M3HordeList>();
		// The static SET is assigned before Init, so the list is initialized in mode 2.
		M3HordeList.SET = 2;
		mTabHorde.Init();
		// The list starts hidden; Build activates the tab, and that toggle fetches or rebuilds the
		// list.
		NGUITools.SetActive(_tabGo, false);
	}
	private void M3UI_onTabCheck1Handler()
	{
		//只有窗口被激活，这里可以更新
		if( NGUITools.GetActive(boardUI.tabCheck1.target))//Horde
		{
			// The first visible showing fetches page 0 from the server; later showings rebuild
			// from data already held.
			if(!hadFirstUpdateHorde)
			{
				M3UI_GetHordeList_Init();
			}
			else
			{
				mTabHorde.Build();
				mTabHorde.LightFader();
			}
		}
	}
	private void M3UI_GetHordeList_Init()
	{
		// The list is faded down while the request is pending, and LightFader brings it back in
		// the reply handler.
		mTabHorde.UpdateToFader();
		HordeData.SetOnGetHordeListRst(M3UI_onAckGetHordeListRst);
		HordeData.ReqGetHordeList(0, 10, string.Empty);
	}
	private void M3UI_onAckGetHordeListRst()
	{
		// A reply that arrives after the tab was hidden is ignored, and hadFirstUpdateHorde stays
		// false, so the next showing requests again.
		if(NGUITools.GetActive(mTabHorde.gameObject))
		{
			hadFirstUpdateHorde = true;
			mTabHorde.Set1stPage();
			mTabHorde.Build();
			mTabHorde.LightFader();
		}
	}
	public void Build()
	{
		if(NGUITools.GetActive(mTabHorde.gameObject))
		{
			M3UI_onTabCheck1Handler();
		}
		else
		{
			// Activating the tab raises its toggle, which runs M3UI_onTabCheck1Handler.
			boardUI.tabCheck1.Activate();
		}
	}
	private void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		FrameOnDismissed();
		// Resetting the flag makes the next opening fetch a fresh first page.
		hadFirstUpdateHorde = false;
		M3GameTe.TouchProtect(true);
		SSlide_s.SetOnFinished(M3GameTe.TouchProtect_dis, true);
		SSlide_s.AddOnFinished(DismissPanel, true);
		M3UI2DFrame.FrameSlideOut(SSlide_s);
	}
}
