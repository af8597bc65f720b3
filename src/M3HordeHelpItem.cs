/*
 * Shows one row of the scrolling help list, bound by index to a card in the help cache through
 * gid. Setting gid or calling ResetItem marks the row dirty, and LateUpdate rebuilds it at most
 * once per frame; ToBuild_now rebuilds it at once. The row takes its name and icon from the
 * building or tech tables, and hides its contents when the card's type or id is not found. The
 * help button sends a help action and, on reply, raises the daily cup count. The more button asks
 * for the next page of ten.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class M3HordeHelpItem : ScrollSurface 
{
	public UISprite SIcon;
	public UILabel nameHelpLabel;
	public UILabel playerName;
	public UILabel teCountLabel;
	public UILabel helpBtnLabel;
	public GameObject helpButton;
	private ulong AutoHelpGotTEID = 0;

	private	IconAtlasList 	 mAtlas;
	private	int 			 mAutoItemID;
	private	int BuildTimeout = 1;
	
	/// <summary>
	/// Dirty flag, consumed by LateUpdate.
	/// </summary>
	private bool hasChanged = false;
	public UILabel moreBtnLabel;
	public GameObject moreBtn;
	public GameObject moreBtnTop;
	
	//******************
	public void Init()
	{
		UIEventListener.Get(helpButton).onClick = M3UI_onHordeHelpDoHandler;
		UIEventListener.Get(moreBtn).onClick = M3UI_onMoreBtnHandler;

		M3CC_LABEL.SetTeLabelScale (nameHelpLabel, M3CC_LABEL.FONT_HEAD_003);
		M3CC_LABEL.SetTeLabelScale (teCountLabel, M3CC_LABEL.FONT_STATUS);
		M3CC_LABEL.SetTeLabelScale (playerName, M3CC_LABEL.FONT_HEAD_005);
		M3CC_LABEL.SetTeLabelScale (helpBtnLabel, M3CC_LABEL.FONT_BUTTON);
		helpBtnLabel.text = mb.GetLangByTag ("dohelp");

		M3CC_LABEL.SetTeLabelScale (moreBtnLabel, M3CC_LABEL.FONT_BUTTON);
		moreBtnLabel.text = mb.GetLangByTag ("showMore");
		M3CC_LABEL.SetButtonIcon (moreBtnTop, false);

		M3CC_LABEL.SetTeColDepth (moreBtn, -2.75f);

		// The row starts hidden until a card is bound to it.
		ForceNoMatch ();
	}
	private void M3UI_onMoreBtnHandler(GameObject go)
	{
		HordeHelpSCard pCard = M3CC_HORDE_HELP.GetHelp(mAutoItemID) ;
		if (pCard != null) {
			int inviteCount = 10;
			int MAX = M3CC_HORDE_HELP.GetMAX();
			// offsetCount is MAX divided by the page size of 10, so with 20 rows loaded it is 2.
			int offsetCount = MAX/inviteCount;
			HordeData.SetOnHordeOperateRst(M3UI_onAckHordeHelpGotRst);
			HordeData.ReqOpHordeHelpGot(pCard.byType2,offsetCount,inviteCount);
		}
	}
	
	private void M3UI_onAckHordeHelpGotRst()
	{
		M3HordeHelp.StatsHordeHelpFromPush_now ();
	}
	
	private void ToBuild_moreBtn(HordeHelpSCard newCard)
	{
		int MAX = M3CC_HORDE_HELP.GetMAX();
		bool isTail = HordeHelpData.IsReachTail (newCard.byType2, mAutoItemID);
		// The more button shows only on the last row, and only while the list has not reached its
		// tail. With MAX 10 that is row 9.
		if (mAutoItemID == MAX - 1 && !isTail) {
			M3CC_LABEL.SetButtonIcon (moreBtnTop, true);
		} else {
			M3CC_LABEL.SetButtonIcon (moreBtnTop, false);
		}
	}
	
	public void BindAtlas(IconAtlasList atlas)
	{
		mAtlas = atlas;
	}
	
	private void M3UI_onHordeHelpDoHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		HordeHelpSCard pCard = M3CC_HORDE_HELP.GetHelp(mAutoItemID) ;
		if (pCard == null) {
			return;
		}
		HordeData.SetOnHordeOperateRst(M3UI_onAckHordeHelpDoRst);
		HordeData.ReqOpHordeHelpDo(pCard.qwID1);
	}
	
	private void M3UI_onAckHordeHelpDoRst()
	{
		int hordeHelpMax = (int)xd_gameware.GetCmndef(80,10f);
		int cupNow = ChaID.sData.byHordeCupToday107;
		// The count is capped at the config maximum. With a maximum of 10, a count of 3 becomes 4
		// and a count of 10 stays 10.
		cupNow = Mathf.Min(hordeHelpMax, cupNow +1);
		ChaID.sData.byHordeCupToday107 = (byte)cupNow;
		M3HordeHelp.StatsHordeHelpCupDailyNum ();
	}

	//******************
	private void ForceNoMatch()
	{
		M3CC_LABEL.SetButtonIcon (helpButton, false);
		
		M3CC_LABEL.SetTeLabelInst(nameHelpLabel, false);
		M3CC_LABEL.SetTeLabelInst (teCountLabel, false);
		M3CC_LABEL.SetTeLabelInst(playerName, false);
		M3CC_LABEL.SetTeIconInst(SIcon, false);
	}
	
////////////////////////////////////////
	public override int gid 
	{
		get {return mAutoItemID;}
		// Changing the index only marks the row, so the rebuild is deferred to LateUpdate.
		set {mAutoItemID = value; this.hasChanged = true;}
	}
	
	public override void ResetItem ()
	{
		this.hasChanged = true;
	}

	private void LateUpdate()
	{
		if (this.hasChanged) {
			this.hasChanged = false;
			
			// The button is cleared and any old countdown stopped before rebuilding, so a recycled
			// row does not keep its previous timer.
			M3CC_LABEL.SetButtonIcon (helpButton, false);
			UpdateTECancel();
			
			HordeHelpSCard pCard = M3CC_HORDE_HELP.GetHelp (mAutoItemID);
			if (pCard == null) {
				return;
			}
			ToBuild (pCard);
			ToBuild_moreBtn (pCard);
		}
	}
	
	public void ToBuild_now ()
	{
		M3CC_LABEL.SetButtonIcon (helpButton, false);
		UpdateTECancel ();
		HordeHelpSCard pCard = M3CC_HORDE_HELP.GetHelp (mAutoItemID);
		if (pCard == null) {
			return;
		}
		ToBuild (pCard);
		ToBuild_moreBtn (pCard);
	}
	
	private void UpdateTE(int EndTimeSecs)
	{
		// Stopping by name before restarting leaves at most one countdown running on this row.
		StopCoroutine("Countdown");
		StartCoroutine("Countdown",EndTimeSecs);
	}
	
	public void UpdateTECancel()
	{
		M3CC_LABEL.SetTeLabelInst(teCountLabel,false);
		StopCoroutine("Countdown");
	}


	public void ToBuild(HordeHelpSCard newCard)
	{
		// byType2 picks the lookup table. nID4 is the table key, nData5 fills the level slot of
		// the name format, and nTime3 is the end time.
		if (newCard.byType2 == ghordehelp.k_hordehelp_build) {			
			if (mb.build_app_map.ContainsKey (newCard.nID4)) {
				mb_build_app pbuildapp = mb.build_app_map[newCard.nID4];
				// build icon
				string nameBuiding = mb.GetLangByTag (pbuildapp.szName);
				string tgr = mb.GetLangByTag("nameLevelColorDesc1");
				nameHelpLabel.text = string.Format(tgr, nameBuiding, newCard.nData5);
				M3CC_LABEL.SetTeLabelInst(nameHelpLabel, true);
				
				string Iconpath = pbuildapp.szIconAddr;
				mAtlas.SetSprite(SIcon, Iconpath);
				M3CC_LABEL.SetTeIconInst(SIcon, true);
				// name of the player who want help
				string bStringtar = mb.GetLangByTag("allianceNeedHelp");
				playerName.text = string.Format(bStringtar, newCard.szFrom);
				M3CC_LABEL.SetTeLabelInst(playerName,true);
				
				M3CC_LABEL.SetButtonIcon (helpButton, true);
				// nTime3 is treated as an absolute end time and compared with
				// xd_gameware.GetCurTime.
				UpdateTE (newCard.nTime3);
			} else {
				// force no match
				ForceNoMatch ();
			}
		} else if (newCard.byType2 == ghordehelp.k_hordehelp_tech) {
			if (mb.tech_app_map.ContainsKey (newCard.nID4)) {
				mb_tech_app pTech = mb.tech_app_map[newCard.nID4];
				string nameTech = mb.GetLangByTag(pTech.szName);
				string tgr = mb.GetLangByTag("nameLevelColorDesc1");
				nameHelpLabel.text = string.Format(tgr, nameTech, newCard.nData5);
				M3CC_LABEL.SetTeLabelInst(nameHelpLabel, true);
				
				string Iconpath = pTech.szIconAddr;
				mAtlas.SetSprite(SIcon, Iconpath);
				M3CC_LABEL.SetTeIconInst(SIcon, true);
				// name of the player who want help
				string bStringtar = mb.GetLangByTag("allianceNeedHelp");
				playerName.text = string.Format(bStringtar, newCard.szFrom);
				M3CC_LABEL.SetTeLabelInst(playerName,true);
				
				M3CC_LABEL.SetButtonIcon (helpButton, true);
				UpdateTE (newCard.nTime3);
			} else {
				// force no match
				ForceNoMatch ();
			}
		} else {
			// force no match
			ForceNoMatch ();
		}
	}

/////////////////////////////////////////
	private void Begin(int EndTimeSec)
	{
		StopCoroutine("Countdown");
		StartCoroutine("Countdown", EndTimeSec);
	}
	
	private IEnumerator Countdown(int EndTimeSec)
	{
		M3CC_LABEL.SetImageButtonInst (helpButton, true);

		M3CC_LABEL.SetTeLabelInst(teCountLabel, true);

		string sFrom = mb.GetLangByTag ("costTime1");
		// If the end time has already passed, the loop is skipped and the label shows zero at
		// once.
		int sec = EndTimeSec - xd_gameware.GetCurTime();
		if (sec < 0) {
			sec = 0;
		}

		// The remaining time is recomputed and shown once a second until it reaches zero.
		while (sec > 0) {
			sec = EndTimeSec - xd_gameware.GetCurTime();
			string nas = StringTime.getStringFromSecs (sec);
			teCountLabel.text = string.Format (sFrom, nas);
			
			yield return CoroutineTool.waitForSeconds_1;
		}

		string ss1 = StringTime.getStringFromSecs (0);
		teCountLabel.text = string.Format (sFrom, ss1);

		// When the countdown ends, the help button's image state is turned off.
		M3CC_LABEL.SetImageButtonInst (helpButton, false);
	}
}
