/*
 * Upgrade frame for one building, built from the shared board and an M3TabUpgrade that borrows the
 * board's title label. Refresh builds the tab for a gID and site, then publishes it as
 * M3TabUpgrade.current. Both exits call CheckBuildUpgradeTECancel while current still holds this
 * tab, then clear it and slide out. Only the button exit adds the close sound and touch
 * protection.
 */
using UnityEngine;
using DG.Tweening;

public class M3UIMineFactory : M3UI2DFrame
{
	public GameObject	TabUpgradePrefab;
	M3TabUpgrade		mTabUpgrade;
	M3UIBoard			boardUI;
	
	private void Awake()
	{
		Init();
	}

	private void Init()
	{
		InitTabBoard();
		InitTabUpgrade();
		InitTabBiaoTi();
		SSlide_s.Init(gameObject);
	}

	void OnDestroy()
	{
		mTabUpgrade = null;
		boardUI = null;
	}

	void InitTabBoard()
	{
		GameObject boardPref = M3CC_LABEL.LoadUI("board/M3BoardTab2");
		if (boardPref == null) return;
		GameObject boardInst = NGUITools.AddChild(gameObject, boardPref);
		boardInst.name = "M3BoardTab2";
		boardUI = boardInst.GetComponent<M3UIBoard>();
		boardUI.tabCheck1.SetStartChecked();
		M3CC_LABEL.SetCheckBoxInst(boardUI.tabCheck2, false);
		UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseFrameHandler;
	}

	void InitTabUpgrade()
	{
		// The tab is created only when the board loaded, because it takes boardUI.biaoTi as its
		// title.
		if (boardUI == null) return;
		GameObject barInst = NGUITools.AddChild(gameObject, TabUpgradePrefab);
		barInst.name = "M3TabUpgrade";
		mTabUpgrade = barInst.GetComponent<M3TabUpgrade>();
		mTabUpgrade.biaoTi = boardUI.biaoTi;
		mTabUpgrade.Init();
	}
	
	public void Refresh(int gID, int sID)
	{
		mTabUpgrade.Build(gID, sID);
		mTabUpgrade.LightFader();
		// current is assigned only after the build and fade.
		M3TabUpgrade.current = mTabUpgrade;
	}

	void InitTabBiaoTi()
	{
		if (boardUI == null) return;
		boardUI.biaoTiTab1.text = mb.GetLangByTag("buildingTab");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab1, M3CC_LABEL.FONT_TABLABEL);
	}

	void M3UI_onCloseFrameHandler(GameObject o)
	{
		M3CC_LABEL.PlayCloseSound();
		// Runs before current is cleared, so it still sees this tab as current.
		M3TabUpgrade.CheckBuildUpgradeTECancel();
		M3TabUpgrade.current = null;
		FrameOnDismissed();
		M3GameTe.TouchProtect(true);
		SSlide_s.SetOnFinished(DismissPanel, true);
		SSlide_s.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		M3UI2DFrame.FrameSlideOut(SSlide_s);
	}

	/// <summary>
	/// Same dismissal without sound or touch protection, for closing from code rather than from the
	/// close button.
	/// </summary>
	public void M3UI_DOUpdateSlideOut()
	{
		M3TabUpgrade.CheckBuildUpgradeTECancel();
		M3TabUpgrade.current = null;
		FrameOnDismissed();
		SSlide_s.SetOnFinished(DismissPanel, true);
		M3UI2DFrame.FrameSlideOut(SSlide_s);
	}
}
