/*
 * Shows the D assist table as a scrolling list. M3UIAssist.Build snapshots the table through
 * M3CC_ASSIST, then either resizes the roll when the row count changed or redraws every row
 * directly. Each M3AssistItem redraws in LateUpdate after its gid is set or reset, looks up its
 * card with GetTE(gid), and runs a once-per-second countdown coroutine for status 1 or 6.
 * UpdateTEAssist_now, called from AssistData when results arrive, rebuilds the window only when it
 * is open and not in the background.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class M3AssistItem : ScrollSurface 
{
	private UInt64 AssistCharID = 0;
	public GameObject infoButton;

	public UISprite assistIcon;
	public UILabel assistLabel;
	public UILabel toTimeout;
	public UILabel assistPoint;

	/// <summary>
	/// Set by the gid setter and by ResetItem, so several changes in one frame cause a single
	/// redraw in LateUpdate.
	/// </summary>
	private bool hasChanged = false;
	int mAutoItemID = 0;
	int TeSavedStatus = 0;

	public void Init()
	{
		M3CC_LABEL.SetTeLabelScale(assistLabel, M3CC_LABEL.FONT_HEAD_004);
		M3CC_LABEL.SetTeLabelScale(assistPoint, M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale(toTimeout, M3CC_LABEL.FONT_MEMO_005);
		M3CC_LABEL.SetButtonIcon(infoButton, false);

		UIEventListener.Get(infoButton).onClick = M3UI_onInfoHandler;
	}

	public override int gid
	{
		get { return mAutoItemID; }
		set
		{
			mAutoItemID = value;
			hasChanged = true;
		}
	}

	public override void ResetItem()
	{
		hasChanged = true;
	}

	void LateUpdate()
	{
		if (!hasChanged) return;

		hasChanged = false;
		//重置状态指示图标
		M3CC_LABEL.SetButtonIcon(infoButton, false);
		// The old countdown stops before the lookup, so a row whose index now lies past the
		// snapshot keeps no running timer.
		UpdateTECancel();

		TEAssistSCard newCard = M3CC_ASSIST.GetTE(mAutoItemID);
		if (newCard == null) return;
		AssistCharID = newCard.qwChaID2;
		ToBuild(newCard);
	}

	void ToBuild(TEAssistSCard newCard)
	{
		string beAssistedPlayer = mb.GetLangByTag("nameLevelColorDesc1");
		assistLabel.supportEncoding = true;
		assistLabel.text = string.Format(beAssistedPlayer, newCard.szCharName, newCard.byLevel10);

		string s1 = mb.GetLangByTag("city_info_coordinate_style");
		assistPoint.text = string.Empty;
		this.toTimeout.text = string.Empty;
		TeSavedStatus = newCard.byStatus7;
		M3CC_LABEL.SetButtonIcon(infoButton, true);
		// 从援
		if (TeSavedStatus == 1 || TeSavedStatus == 6)
		{
			UpdateTE(newCard.nTimeout8);
		}
		else if (TeSavedStatus == 5)
		{
			// The status 5 text depends on whether this record is the player's current cover, the
			// id that AckTEAssistRst sets for result types 3 and 4.
			if (AssistCharID == ChaID.sData.qwAssistID104)
			{
				this.toTimeout.text = mb.GetLangByTag("InCovering");
			}
			else
			{
				this.toTimeout.text = mb.GetLangByTag("coverWaitting");
			}
		}
	}

	void UpdateTE(int EndTimeSecs)
	{
		// Stopping first keeps one countdown per item. The string overloads are used on both calls
		// because StopCoroutine by name only stops coroutines that were started by name.
		StopCoroutine( "Countdown" );
		StartCoroutine( "Countdown", EndTimeSecs );
	}

	void UpdateTECancel()
	{
		StopCoroutine( "Countdown" );
	}

	IEnumerator Countdown( int  EndTimeSecs ) 
	{

		// The end time is absolute: with end 1300 and now 1240 the label shows 60 seconds, and the
		// clock is re-read each second. The last pass shows 0 or less and then the loop ends. An
		// end time already past shows nothing, leaving the label that ToBuild cleared.
		int secs = EndTimeSecs - xd_gameware.GetCurTime();
		if (secs < 0) secs = 0;
		string sFrom	= mb.GetLangByTag("attackedTime");
		if(TeSavedStatus == 6)
		{
			sFrom = mb.GetLangByTag("returnarrivade");
		}
		while (secs > 0)
		{
			secs = EndTimeSecs - xd_gameware.GetCurTime();
			string sLabel	= StringTime.getStringFromSecs(secs);
			this.toTimeout.text = string.Format(sFrom, sLabel );
			yield return CoroutineTool.waitForSeconds_1;
		}
	}

	void M3UI_onInfoHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();

		M3UIScoutAssist FRAME = M3UI2DParent.CreateDialogFrame<M3UIScoutAssist>();
		if (FRAME == null) return;
		M3GameTe.TouchProtect(true);
		FRAME.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		FRAME.AddOnFinished(FRAME.M3UI_DOUpdateFader, true);
		// Side 2 and this row's character id are handed to the dialog before Build and Popup run.
		FRAME.SavedAssistSide = 2;
		FRAME.AutoAssistID = AssistCharID;
		FRAME.Build();
		float ft = M3UI2DParent.GetNearDEPTH<M3UIAssist>(M3UI2DParent.DEPTH_TOP3);
		FRAME.Popup(ft);
		
	}

	/// <summary>
	/// Performs the same redraw as LateUpdate, but at once instead of waiting for hasChanged.
	/// </summary>
	public void ToBuild_pub()
	{
		//重置状态指示图标
		M3CC_LABEL.SetButtonIcon(infoButton, false);
		UpdateTECancel();
		
		TEAssistSCard newCard = M3CC_ASSIST.GetTE(mAutoItemID);
		if (newCard == null) return;
		AssistCharID = newCard.qwChaID2;
		ToBuild(newCard);
	}



}

public class M3UIAssist : M3UI2DFrame
{
	public M3UIRollObjects TeRoll;
	public M3SV_cr TeSV;

	private M3UIBoard boardUI;

	void Awake() 
	{
		Init();
	}

	void Init()
	{
		InitTabBoard();
		InitTabBiaoTi();

		this.TeSV.Init(18);

		TeRoll.ForceAwake();
		TeRoll.Init();
		InitTabItem();

		SSlide_s.Init(gameObject);
	}

	/// <summary>
	/// Clearing the shared snapshot on close means GetTE returns null until the next Build.
	/// </summary>
	void OnDestroy() { M3CC_ASSIST.Clear(); }

	void InitTabItem()
	{
		// 格子化的初始化，提供了刷新，放置的触发.
		ScrollSurface[] arr = this.TeRoll.GetTab();
		int num = arr.Length;
		for (int k = 0; k < num; k++)
		{
			// Every tab must be an M3AssistItem; any other type makes T null, and the Init call
			// then throws.
			M3AssistItem T = arr[k] as M3AssistItem;
			T.Init();
		}
	}

	void InitTabBoard()
	{
		GameObject tTT = M3CC_LABEL.LoadUI("board/M3UIBoard");
		if (tTT == null)
		{
			return;
		}
		GameObject boardGO = NGUITools.AddChild(gameObject, tTT);
		boardGO.name = "M3UIBoard";
		boardUI = boardGO.GetComponent<M3UIBoard>();
		
		UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
	}
	void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		FrameOnDismissed();
		M3GameTe.TouchProtect(true);
		// The touch-protect release is set first and the panel dismissal is added after it.
		SSlide_s.SetOnFinished(M3GameTe.TouchProtect_dis, true);
		SSlide_s.AddOnFinished(DismissPanel, true);
		M3UI2DFrame.FrameSlideOut(SSlide_s);
	}

	void InitTabBiaoTi()
	{
		if (boardUI == null) return;
		boardUI.biaoTi.text = mb.GetLangByTag("coverFleet");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
	}

	// FRAME.Build对自动的绘制进行准备
	public void Build()
	{
		M3CC_ASSIST.CopyAssistToList();
		// 自动绘制新的条目图片
		int num = M3CC_ASSIST.GetMAX();
		// A changed row count resets the roll's position and capacity; with an unchanged count the
		// rows are redrawn directly.
		if (num != this.TeRoll.Capa)
		{
			this.TeRoll.ResetPosition();
			this.TeRoll.SetCapacity(num);
		}
		else
		{
			ToBuild_pub();
		}
	}

	void ToBuild_pub()
	{
		ScrollSurface[] arr = this.TeRoll.GetTab();
		int num = arr.Length;
		for (int k = 0; k < num; k++)
		{
			M3AssistItem T = arr[k] as M3AssistItem;
			T.ToBuild_pub();
		}
	}

	public static void UpdateTEAssist_now()
	{
		M3UIAssist fm = M3UI2DParent.Find<M3UIAssist>();
		// Nothing happens when the window is closed or sits in the background.
		if (fm == null || fm.DepthInBackground) return;
		fm.Build();
	}
	//意外断网后需要更新的逻辑
	public static void ReConnUpdateState()
	{
		//scoutassist
		M3UI2DParent.DestroyDialogFrame<M3UIScoutAssist>();

		//assist
		UpdateTEAssist_now();

		//defend
		M3UIEnemys.UpdateTECombat_now();
	}

}
