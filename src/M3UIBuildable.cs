/*
 * Frame listing the buildable resource buildings for one site. Awake creates the board, the
 * building tab, the titles and the slide animation, in that order. RefreshSite stores the site in
 * the static SiteID and then collects, rebuilds and fades the tab. The static GUIDE_ methods find
 * the open frame through M3UI2DParent, then act on or locate a row, returning early or an empty
 * array when the frame or tab is missing.
 */
using UnityEngine;
using DG.Tweening;

public class M3UIBuildable : M3UI2DFrame
{
	public GameObject	tabBuildPrefab;
	M3TabBuildable		mTabBuild;
	M3UIBoard			boardUI;
	int gID;
	/// <summary>
	/// Static, so every instance and outside code share it; RefreshSite sets it before the null
	/// check, so it is stored even without a tab.
	/// </summary>
	public static int SiteID; 

	private void Awake()
	{
		Init();
	}

	private void Init()
	{
		// The board comes before the titles, because InitTabBiaoTi writes into boardUI.
		InitTabBoard();
		InitTabBuildable();
		InitTabBiaoTi();
		SSlide_s.Init(gameObject);
	}

	void InitTabBuildable()
	{
		GameObject barInst = NGUITools.AddChild(gameObject, tabBuildPrefab);
		barInst.name = "M3TabBuild";
		mTabBuild = barInst.GetComponent<M3TabBuildable>();
		mTabBuild.Init();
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
		UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
	}

	void InitTabBiaoTi()
	{
		if (boardUI == null) return;
		boardUI.biaoTi.text = mb.GetLangByTag("resourceBuilding");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
		boardUI.biaoTiTab1.text = mb.GetLangByTag("build");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab1, M3CC_LABEL.FONT_TABLABEL);
	}

	public void RefreshSite(int sID)
	{
		SiteID = sID;
		if (mTabBuild == null) return;
		// Collect runs before Build, so rows are back in place before they are refilled.
		mTabBuild.Collect();
		mTabBuild.Build();
		mTabBuild.LightFader();
	}

	void M3UI_onCloseGUI(GameObject o)
	{
		M3CC_LABEL.PlayCloseSound();
		FrameOnDismissed();
		M3GameTe.TouchProtect(true);
		// DismissPanel is set as the finish callback and the touch-protection release is added
		// after it, pairing with the TouchProtect(true) call just above.
		SSlide_s.SetOnFinished(DismissPanel, true);
		SSlide_s.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		M3UI2DFrame.FrameSlideOut(SSlide_s);
	}

	public static void GUIDE_GotoBuild_Updown(int n)
	{
		M3UIBuildable mp = CheckGoto1st();
        if (mp == null || mp.mTabBuild == null) return;
        // n is 1-based here, unlike the idx of the locating helpers below.
        M3MineTeItem mrx = mp.mTabBuild.GetBuiltin(n - 1);
		mrx.GUIDE_DOSelectUpdown();
	}

	public static void GUIDE_GotoBuildCreate(int n)
	{
		M3UIBuildable mp = CheckGoto1st();
        if (mp == null || mp.mTabBuild == null) return;
        M3MineTeItem mrx = mp.mTabBuild.GetBuiltin(n - 1);
		mrx.Builtin.GUIDE_DOCreate_now();
	}

	public static void GUIDE_FrameOnCloseGUI()
	{
		M3UIBuildable mp = M3UI2DParent.Find<M3UIBuildable>();
		// Nothing happens when the frame sits in the background, so a guide step cannot close a
		// covered frame.
		if (mp == null || mp.DepthInBackground)
			return;
		mp.M3UI_onCloseGUI(mp.boardUI.closeButton);
	}

	static M3UIBuildable CheckGoto1st()
	{
		M3UIBuildable mp = M3UI2DParent.Find<M3UIBuildable>();
		return mp;
	}

	public static int[] GUIDE_GotoMineItem_1st(int idx)
	{
		M3UIBuildable mp = CheckGoto1st();
        if (mp == null || mp.mTabBuild == null) return new int[0];
        M3MineTeItem mrx = mp.mTabBuild.GetBuiltin(idx);
		Vector3 bT = GuideData.LocalInParents(mrx.gameObject);
		return new int[] {
			Mathf.CeilToInt(bT.x),
			Mathf.CeilToInt(bT.y),
		};
	}

	public static int[] GUIDE_ScalarMineItem_1st(int idx)
	{
		M3UIBuildable mp = CheckGoto1st();
        if (mp == null || mp.mTabBuild == null) return new int[0];
        M3MineTeItem mrx = mp.mTabBuild.GetBuiltin(idx);
		// Returns the local scale of the row's "frameTop" child, rounded up, plus fixed offsets;
		// an empty array if that child is missing.
		Transform frameP = M3CC_LABEL.FindCall(mrx.transform, "frameTop");
        if (frameP == null) return new int[0];
        Vector3 sZ = frameP.transform.localScale;
		return new int[] {
			15 + Mathf.CeilToInt(sZ.x),
			14 + Mathf.CeilToInt(sZ.y),
		};
	}

	public static int[] GUIDE_GotoBuildBtn(int idx)
	{
		M3UIBuildable mp = M3UI2DParent.Find<M3UIBuildable>();
		if (mp == null) return new int[0];
		M3MineTeItem mrx = mp.mTabBuild.GetBuiltin(idx);
		GameObject imageP = mrx.Builtin.madeButton;
		Vector3 bT = GuideData.LocalInParents(imageP);
		return new int[] {
			Mathf.CeilToInt(bT.x),
			Mathf.CeilToInt(bT.y),
		};
	}
}
