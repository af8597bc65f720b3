/*
 * Opens a tabbed board frame: Awake loads the shared two-tab board prefab, wires both tabs' toggle
 * handlers and sounds, and sets up the slide animation. Closing runs FrameOnDismissed, blocks
 * touches, and slides the frame out, dismissing it once the slide finishes. The tab handlers and
 * Build have empty bodies, so the frame shows only the board.
 */
using UnityEngine;

public class M3HordeStats : M3UI2DFrame
{
	private M3UIBoard boardUI;
	void Awake()
	{
		Init();
	}
	private void Init()
	{
		InitTabBoard();
		SSlide_s.Init(gameObject);
	}
	private void InitTabBoard()
	{
		GameObject boardProto = M3CC_LABEL.LoadUI("board/M3BoardTab2");
		// When the board prefab fails to load, boardUI stays null and no handlers are wired.
		if(null==boardProto) return;
		GameObject boardGo = NGUITools.AddChild(gameObject, boardProto);
		boardGo.name = "M3BoardTab2";
		boardUI = boardGo.GetComponent<M3UIBoard>();
		EventDelegate.Add(boardUI.tabCheck1.onToggle, M3UI_onTabCheck1Handler);
		EventDelegate.Add(boardUI.tabCheck2.onToggle, M3UI_onTabCheck2Handler);
		// Each tab has two toggle listeners: its own handler and the shared toggle sound.
		EventDelegate.Add(boardUI.tabCheck1.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
		EventDelegate.Add(boardUI.tabCheck2.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
		UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
	}
	private void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		// FrameOnDismissed runs before touch protection and the slide-out start.
		FrameOnDismissed();
		M3GameTe.TouchProtect(true);
		SSlide_s.SetOnFinished(M3GameTe.TouchProtect_dis, true);
		SSlide_s.AddOnFinished(DismissPanel, true);
		M3UI2DFrame.FrameSlideOut(SSlide_s);
	}
	void OnDestroy()
	{
		boardUI = null;
	}
	private void M3UI_onTabCheck1Handler()
	{
	}
	private void M3UI_onTabCheck2Handler()
	{
	}
	public void Build()
	{
	}
}
