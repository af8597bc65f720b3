/*
 * Displays one enemy record from M3CC_ENEMY in a scroll list: name and level, coordinates, an info
 * button and a live countdown. Setting gid or calling ResetItem only raises a flag. The next
 * LateUpdate stops the countdown, fetches the record by gid and rebuilds the row, so several sets
 * in one frame cause a single rebuild. ToBuild_pub does the same work at once. The info button
 * shows entries 1 to 5 of the record's RobsCount10.
 */
using UnityEngine;
using System.Collections;

//-- M3EnemyItem
public class M3EnemyItem : ScrollSurface
{
	ulong EnemyTEID;
	
	public GameObject infoButton;
	public UISprite enemyIcon;
	public UILabel enemyLabel;
	public UILabel toTimeout;
	public UILabel enmeyPoint;
	bool hasChanged = false;
	
	int mAutoItemID;
	
	int TeSavedStatus;

	public void Init()
	{
		M3CC_LABEL.SetTeLabelScale(enemyLabel, M3CC_LABEL.FONT_HEAD_004);
		M3CC_LABEL.SetTeLabelScale(enmeyPoint, M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale(toTimeout, M3CC_LABEL.FONT_MEMO_005);

		M3CC_LABEL.SetButtonIcon(infoButton, false);
		UIEventListener.Get(infoButton).onClick = M3UI_onRobInfoHandler;
	}
	
	#region . Read and Write
	public override int gid{
		set {
			mAutoItemID = value;
			hasChanged = true;
		}
		
		get {
			return mAutoItemID;
		}
	}

	public override void ResetItem()
	{
		hasChanged = true;
	}
	
	#endregion
	
	void LateUpdate(){
		if (this.hasChanged){
			this.hasChanged = false;
			
			M3CC_LABEL.SetButtonIcon(infoButton, false);
			
			UpdateTECancel();
			
			TECombatDSCard card = M3CC_ENEMY.GetTE(mAutoItemID);
			// A gid with no record leaves the old texts in place, with the info button hidden and
			// no countdown running.
			if (card == null) {
				return;
			}
			
			EnemyTEID = card.qwID1;
			
			ToBuild(card);
		}

	}

	void M3UI_onRobInfoHandler(GameObject go)
	{
		TECombatDSCard card = M3CC_ENEMY.GetTE(mAutoItemID);
		if (card == null) {
			return;
		}
		
		// Slot 0 is filled with 0, and only entries 1 to 5 come from the card.
		int[] robs = new int[] {
				0,
				card.RobsCount10[1],
				card.RobsCount10[2],
				card.RobsCount10[3],
				card.RobsCount10[4],
				card.RobsCount10[5]
		};
		
		string Title = mb.GetLangByTag("robs_info");
		float newSvDepth = M3UI2DParent.GetNearDEPTH<M3UIEnemys>(M3UI2DParent.DEPTH_TOP3);

		M3GrabIntro.g_robs_x2(Title, ref robs, newSvDepth);
	}
	
	public void ToBuild_pub() //sort
	{
		M3CC_LABEL.SetButtonIcon(infoButton, false);

		UpdateTECancel();
		
		TECombatDSCard card = M3CC_ENEMY.GetTE(mAutoItemID);
		if (card == null) {
			return;
		}
		
		EnemyTEID = card.qwID1;
		
		ToBuild(card);
	}
	
	#region . building part by created
	
	void ToBuild(TECombatDSCard newCard)
	{
		string frmt1 = mb.GetLangByTag("nameLevelRedDesc1");
		this.enemyLabel.supportEncoding = true;
		enemyLabel.text = string.Format(frmt1, newCard.szCharName3, newCard.byLevel7);
		
		frmt1 = mb.GetLangByTag("city_info_coordinate_style");
		enmeyPoint.text = string.Format(frmt1, newCard.wPosX8, newCard.wPosY9);
		
		TeSavedStatus = newCard.byStatus4;
		// Status 3 enables the info button. In Countdown it also switches the label to the
		// return-arrival wording.
		bool GrabPressAllow = ((TeSavedStatus == 3) ? true : false);
		M3CC_LABEL.SetButtonIcon(infoButton, GrabPressAllow);
		
		UpdateTE(newCard.nTimeout5);
	}
	
	void UpdateTE(int EndTimeSecs)
	{
		// Stopping first keeps a single countdown per row when the row is rebuilt.
		StopCoroutine("Countdown");
		StartCoroutine("Countdown", EndTimeSecs);
	}
	
	void UpdateTECancel()
	{
		StopCoroutine("Countdown");
	}
	
	IEnumerator Countdown(int EndTimeSecs){
		
		// A timeout already past gives 0, and the label is still written once.
		int secs = EndTimeSecs - xd_gameware.GetCurTime();
		if (secs < 0) {
			secs = 0;
		}
		string sFrom = mb.GetLangByTag("attackedTime");
		if (TeSavedStatus == 3) {
			sFrom = mb.GetLangByTag("returnarrivade");
		}
		// Recomputes the remaining seconds once per second and stops after the tick that reads
		// zero or less. A timeout 2 s ahead shows 2, then 1, then 0.
		do {
			secs = EndTimeSecs - xd_gameware.GetCurTime();
			string ms = StringTime.getStringFromSecs(secs);
			toTimeout.text = string.Format(sFrom, ms);
			
			yield return CoroutineTool.waitForSeconds_1;

		} while (secs > 0);
	}
	#endregion

}
