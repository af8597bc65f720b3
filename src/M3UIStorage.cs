using UnityEngine;

//--仓库--//

/// <summary>
/// Warehouse frame: the building's upgrade tab (M3TabUpgrade), which shows the level, the
/// resources the warehouse keeps safe, and the upgrade costs and buttons.
/// </summary>
public class M3UIStorage : M3UI2DFrame
{
	private M3TabUpgrade mTabUpgrade;
	private M3UIBoard boardUI;
	/// <summary>
	/// Static so that Bind can set the building and site before the frame exists.
	/// </summary>
	private static int gID;
	private static int sSiteID;

	void Awake()
	{
		Init();
	}

	void OnDestroy()
	{
		if (M3TabUpgrade.current == mTabUpgrade)
		{
			M3TabUpgrade.current = null;
		}
		mTabUpgrade = null;
		boardUI = null;
	}

	/// <summary>
	/// The board comes first: the upgrade tab writes its title into it.
	/// </summary>
	private void Init()
	{
		InitTabBoard();
		InitTabUpgrade();
		SSlide_s.Init(gameObject);
	}

	private void InitTabBoard()
	{
		GameObject found = M3CC_LABEL.LoadUI("board/M3UIBoard");
		if (found == null)
		{
			return;
		}
		GameObject go = NGUITools.AddChild(gameObject, found);
		go.name = "M3UIBoard";
		boardUI = go.GetComponent<M3UIBoard>();
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
		UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
	}

	private void InitTabUpgrade()
	{
		if (boardUI == null)
		{
			return;
		}
		GameObject prefab = M3CC_LABEL.LoadUI("M3TabUpgrade");
		GameObject go = NGUITools.AddChild(gameObject, prefab);
		go.name = "M3TabUpgrade";
		mTabUpgrade = go.GetComponent<M3TabUpgrade>();
		mTabUpgrade.biaoTi = boardUI.biaoTi;
		mTabUpgrade.Init();
	}

	/// <summary>
	/// Must run before the frame is built, since Build reads these values.
	/// </summary>
	public static void Bind(int gID, int sID)
	{
		M3UIStorage.gID = gID;
		sSiteID = sID;
	}

	public void Build()
	{
		if (mTabUpgrade == null)
		{
			return;
		}
		mTabUpgrade.Build(gID, sSiteID);
		mTabUpgrade.LightFader();
		M3TabUpgrade.current = mTabUpgrade;
	}

	private void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		M3TabUpgrade.CheckBuildUpgradeTECancel();
		M3TabUpgrade.current = null;
		FrameOnDismissed();

		M3GameTe.TouchProtect(true);
		SSlide_s.SetOnFinished(DismissPanel, true);
		SSlide_s.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		FrameSlideOut(SSlide_s);
	}
}
