/*
 * Drives the peace-flag protection row. ToBuild sets the title from the item's app name. It shows
 * the remaining-time label only while the protection end time lies in the future, and sets the
 * protected-state text. It then restarts a Countdown coroutine, which refreshes the remaining time
 * on each wait until it reaches zero. At zero the coroutine hides the label and switches the state
 * text to unprotected. Init must run first, because it looks up the labels that ToBuild and
 * Countdown write to.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class M3StatusPeace : MonoBehaviour
{
	private UILabel			biaoTi;
	private UILabel			ResTimeLabel;
	private UILabel			cityStateLabel;

	//-------------------------------
	public GameObject StickLeft;
	public GameObject infoButton;
	
	/// <summary>
	/// Index 0 means unprotected. Indexes 1 and 2 share the same text tag.
	/// </summary>
	private static string[] sProtectedState	= { "city_info_no_protected",
												"city_info_protected_state",
												"city_info_protected_state" };

	public void Init()
	{
		biaoTi				= M3CC_LABEL.FindCall_labelX(StickLeft, "Label");
		M3CC_LABEL.SetTeLabelScale(biaoTi, M3CC_LABEL.FONT_HEAD_003);

		cityStateLabel		= M3CC_LABEL.FindCall_labelX(StickLeft, "stateLabel");
		M3CC_LABEL.SetTeLabelScale(cityStateLabel, M3CC_LABEL.FONT_DESC_003);
		
		ResTimeLabel		= M3CC_LABEL.FindCall_labelX(StickLeft, "ResTimeLabel");
		M3CC_LABEL.SetTeLabelScale(ResTimeLabel, M3CC_LABEL.FONT_MEMO_LABEL);

		UIEventListener.Get(infoButton).onClick = this.M3UI_onInfoHandler;
	}
	
	public void ToBuild()
	{
		int itemUID		= M3CC_UID.ITEM_PEACEFLAG;
		if ( mb.item_app_map.ContainsKey(itemUID) )
		{
			mb_item_app item_app = mb.item_app_map[itemUID];
			biaoTi.text	= mb.GetLangByTag(item_app.szName);
		}
		//
		int CurTimes	= xd_gameware.GetCurTime();
		int EndTimes	= M3CC_BUFF.BUFF_ProtectTeEndTimeSecs;
		int ttSecs		= EndTimes - CurTimes;
		bool parseOks	= (EndTimes > CurTimes);
		M3CC_LABEL.SetTeLabelInst(ResTimeLabel, parseOks);
		
		SetProtectedState( ttSecs );
		Begin( EndTimes );
	}
	
	private void Begin( int EndTimesSecs )
	{
		// Stopping by name first keeps repeated ToBuild calls from running several countdowns at
		// once. This only works because the coroutine is also started by name.
		StopCoroutine("Countdown");
		StartCoroutine("Countdown", EndTimesSecs);
	}
	private void SetProtectedState( int secs )
	{
		#region Condition
		// Seconds are clamped to 0..2 to pick the text. For example, -5 or 0 gives index 0 and red
		// text, while 3600 gives index 2 and green text.
		int condStateIndex	= Mathf.Max(0, Mathf.Min(2, secs));

		string fmt			= mb.GetLangByTag( sProtectedState[condStateIndex] );
		cityStateLabel.supportEncoding = true;

		if ( 0 == condStateIndex ) {

			cityStateLabel.text	= string.Format("[FF0000]{0}[-]", fmt);
		}
		else {

			cityStateLabel.text	= string.Format("[00DD00]{0}[-]", fmt);
		}
		#endregion
	}
	private IEnumerator Countdown( int EndTimeSecs )
	{
		// If the end time has already passed, the loop is skipped and the label is hidden at once.
		int sec		= EndTimeSecs - xd_gameware.GetCurTime();
		if ( sec < 0 ) { sec = 0; }
		
		while ( sec > 0 ) {

			// The remaining time is recomputed from the clock on each pass and is not decremented.
			// This way the length of each wait does not add up into drift.
			sec		= EndTimeSecs - xd_gameware.GetCurTime();
			string szResTime	= StringTime.HMS_getStringFromSecs(sec);

			ResTimeLabel.text	= string.Format( "{0}", szResTime );
			yield return CoroutineTool.waitForSeconds_1;
		}
		
		M3CC_LABEL.SetTeLabelInst( ResTimeLabel, false );
		SetProtectedState( 0 );
	}
	
	//------------------------------
	private void M3UI_onInfoHandler( GameObject go )
	{
		//Create or Get
		M3PropIntro frame	= M3UI2DParent.GetOrCreateFrame<M3PropIntro>();
		if (frame == null) return;
		float depthPannel					= M3UI2DParent.DEPTH_TOP3;
		
		//Make sure ToTouch is on
		M3GameTe.TouchProtect(true);
		
		//Bind On-Finish
		frame.Set1stOnFinished( M3GameTe.TouchProtect_dis, true );
		frame.AddOnFinished( frame.M3UI_DOUpdateFader, true );
		frame.AddOnFinished( frame.M3UI_DOUpdateScaler, true );
		
		int purchaseID	= M3CC_UID.ITEM_PEACEFLAG;
		frame.Build(purchaseID);
		frame.Popup(depthPannel);
	}
	
}
