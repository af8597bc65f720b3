/*
 * Shows a level's kill records: the best, the first and the three most recent. ToBuild_gamelvl
 * hides the five labels, registers a callback and requests the level's records from KillData. When
 * the reply arrives, the static callback finds the open panel and fills each label from
 * KillData.KillMap_gamelvl, or shows the "fight_content_null" text when an id has no entry.
 * Clicking a record requests that combat log by id and opens the combat UI on reply. Closing
 * scales GE out and fades the mask together.
 */
using UnityEngine;

public class M3UIKill : M3UI2DFrame
{
	public GameObject GE = null;
	public GameObject MaskGE = null;
	//
	public UILabel biaoTi = null;
	public UILabel biaoTiBestLabel = null;
	public UILabel biaoTi1stLabel = null;
	public UILabel biaoTiLastLabel = null;
	//
	public GameObject bestKillButton = null;
	public GameObject _1stKillButton = null;
	public GameObject recent1Kill = null;
	public GameObject recent2Kill = null;
	public GameObject recent3Kill = null;
	//
		
	public GameObject closeButton = null;
	//local
	UILabel bestKillLabel = null;
	UILabel _1stKillLabel = null;
	/// <summary>
	/// Scale animation for GE; the close callbacks are attached to it.
	/// </summary>
	TabScaler SScaler = new TabScaler ();
	/// <summary>
	/// Labels for recent1, recent2 and recent3 in that order, matching the order of tabResult in
	/// M3UI_ToBuild_gamelvl.
	/// </summary>
	UILabel[] recentKillLabel = new UILabel[3];
	/// <summary>
	/// UI Setting.
	/// </summary>
	void Awake ()
	{
		Init ();
	}
	
	void Init ()
	{
		SScaler.Init (GE);
		SFader_s.Init (MaskGE);
		InitTabBiaoTi ();
		UIEventListener.Get (closeButton).onClick = M3UI_onCloseGUI;
		//
		UIEventListener.Get(bestKillButton).onClick = M3UI_onBestKillHandler;
		UIEventListener.Get(_1stKillButton).onClick =  M3UI_on1stKillHandler;
		UIEventListener.Get(recent1Kill).onClick = M3UI_onRecent1Handler;
		UIEventListener.Get(recent2Kill).onClick = M3UI_onRecent2Handler;
		UIEventListener.Get(recent3Kill).onClick = M3UI_onRecent3Handler;
	}
	
	void InitTabBiaoTi ()
	{
		// text
		M3CC_LABEL.SetTeLabelScale (biaoTi, M3CC_LABEL.FONT_HEAD_002);
		biaoTi.text = mb.GetLangByTag ("gameguide");
		
		M3CC_LABEL.SetTeLabelScale (biaoTiBestLabel, M3CC_LABEL.FONT_HEAD_003);
		biaoTiBestLabel.text = mb.GetLangByTag ("bestkill");
		M3CC_LABEL.SetTeLabelScale (biaoTi1stLabel, M3CC_LABEL.FONT_HEAD_003);
		biaoTi1stLabel.text = mb.GetLangByTag ("1stkill");
		M3CC_LABEL.SetTeLabelScale (biaoTiLastLabel, M3CC_LABEL.FONT_HEAD_003);
		biaoTiLastLabel.text = mb.GetLangByTag ("recentkill");
		
		// These cached labels are used by ForceNoMatch and the fill code, so InitTabBiaoTi has to
		// run before either.
		bestKillLabel = bestKillButton.GetComponentInChildren<UILabel> ();
		_1stKillLabel = _1stKillButton.GetComponentInChildren<UILabel> ();
		recentKillLabel [0] = recent1Kill.GetComponentInChildren<UILabel> ();
		recentKillLabel [1] = recent2Kill.GetComponentInChildren<UILabel> ();
		recentKillLabel [2] = recent3Kill.GetComponentInChildren<UILabel> ();
		
		M3CC_LABEL.SetTeLabelScale (bestKillLabel, M3CC_LABEL.FONT_DESC_002);
		M3CC_LABEL.SetTeLabelScale (_1stKillLabel, M3CC_LABEL.FONT_DESC_002);
		for (int i=0; i<3; ++i) {
			M3CC_LABEL.SetTeLabelScale (recentKillLabel [i], M3CC_LABEL.FONT_DESC_002);
		}
	}
	
	void ForceNoMatch ()
	{
		M3CC_LABEL.SetTeLabelInst (bestKillLabel, false);
		M3CC_LABEL.SetTeLabelInst (_1stKillLabel, false);
		for (int i=0; i<3; ++i) {
			M3CC_LABEL.SetTeLabelInst (recentKillLabel [i], false);
		}
	}
	
	///
	public void ToBuild_gamelvl (ulong sID)
	{
		ForceNoMatch ();
		// The level request passes its id with category 1 and a zero third argument, while
		// M3UI_onGetKillData passes zeros and a record id.
		int cate = 1;
		// The callback is set before the request goes out so the reply has a handler.
		KillData.onAckCombatKillRst = M3UI_onAckCombatKillRst;
		KillData.ReqCombatLogKill (sID, cate, 0ul);
	}
	
	void M3UI_ToBuild_gamelvl ()
	{
		string langStr = mb.GetLangByTag ("allianceName");
		string langStrNo = mb.GetLangByTag ("fight_content_null");
		M3CC_LABEL.SetTeLabelInst (bestKillLabel, true);
		System.Collections.Generic.Dictionary<ulong,KillSCard> tabMap = KillData.KillMap_gamelvl;
		ulong nID = KillData.SID_BestKill_gamelvl;
		if (tabMap.ContainsKey (nID)) {
			KillSCard item = tabMap [nID];
			// The "allianceName" text is the format template, with the name as {0} and the level
			// as {1}.
			bestKillLabel.text = string.Format (langStr, item.szName, item.byLevel);
		} else {
			bestKillLabel.text = langStrNo;
		}
		
		M3CC_LABEL.SetTeLabelInst (_1stKillLabel, true);
		nID = KillData.SID_1stKill_gamelvl;
		if (tabMap.ContainsKey (nID)) {
			KillSCard item = tabMap [nID];
			_1stKillLabel.text = string.Format (langStr, item.szName, item.byLevel);
		} else {
			_1stKillLabel.text = langStrNo;
		}
		
		ulong[] tabResult = new ulong[3] {KillData.SID_recent1Kill_gamelvl, KillData.SID_recent2Kill_gamelvl, KillData.SID_recent3Kill_gamelvl};
		for (int i=0; i<3; ++i) {
			nID = tabResult [i];
			if (tabMap.ContainsKey (nID)) {
				KillSCard item = tabMap [nID];
				recentKillLabel [i].text = string.Format (langStr, item.szName, item.byLevel);
			} else {
				recentKillLabel [i].text = langStrNo;
			}
			
			M3CC_LABEL.SetTeLabelInst (recentKillLabel [i], true);
		}
	}
	
	/// <summary>
	/// Static, so the reply is handled through whatever panel is open then; if the panel was closed
	/// before the reply, nothing happens.
	/// </summary>
	static void M3UI_onAckCombatKillRst ()
	{
		M3UIKill te = M3UI2DParent.Find<M3UIKill>();
		if (te == null) {
			return;
		}
		te.M3UI_ToBuild_gamelvl ();
	}
	
	void M3UI_onCloseGUI (GameObject go)
	{
		M3CC_LABEL.PlayCloseSound ();
		M3GameTe.TouchProtect (true);
		SScaler.SetOnFinished (M3GameTe.TouchProtect_dis, true);
		SScaler.AddOnFinished (DismissPanel, true);
		// The scale-out and the fade-out run together; touch stays blocked until the scale-out
		// ends, then the panel is dismissed.
		M3CC_LABEL.ForceScaleOut (SScaler);
		M3CC_LABEL.ForceFadeOut (ref SFader_s);
	}

	public void M3UI_DOUpdateFader ()
	{
		M3CC_LABEL.ForceFadeTo (ref SFader_s);
	}
	
	public void M3UI_DOUpdateScaler ()
	{
		M3CC_LABEL.ForceScaleTo (SScaler);
	}
	
	public void M3UI_DOCloseDefended ()
	{
		M3UI2DParent.DismissFrame<M3UIDefended>();
	}
	
	void M3UI_onBestKillHandler (GameObject go)
	{	
		M3CC_LABEL.PlayButtonSound ();
		M3UI_onGetKillData (KillData.SID_BestKill_gamelvl);
	}
	
	void M3UI_on1stKillHandler (GameObject go)
	{	
		M3CC_LABEL.PlayButtonSound ();
		M3UI_onGetKillData (KillData.SID_1stKill_gamelvl);
	}
	
	void M3UI_onRecent1Handler (GameObject go)
	{	
		M3CC_LABEL.PlayButtonSound ();
		M3UI_onGetKillData (KillData.SID_recent1Kill_gamelvl);
	}
	
	void M3UI_onRecent2Handler (GameObject go)
	{	
		M3CC_LABEL.PlayButtonSound ();
		M3UI_onGetKillData (KillData.SID_recent2Kill_gamelvl);
	}
	
	void M3UI_onRecent3Handler (GameObject go)
	{	
		M3CC_LABEL.PlayButtonSound ();
		M3UI_onGetKillData (KillData.SID_recent3Kill_gamelvl);
	}
	
	void M3UI_onGetKillData (ulong nID)
	{
		// A zero id is treated as an empty slot, so its button sends no request.
		if (nID == 0) {
			return;
		}
		KillData.SetOnCombatDataRst (M3UI_onAckCombatLogDataRst);
		KillData.ReqCombatLogKill (0ul, 0, nID);
	}
	
	void M3UI_onAckCombatLogDataRst ()
	{
		// Sets CombatSCard.OpFromGUI to 6 before the combat UI opens.
		CombatSCard.OpFromGUI = 6;
		M3UICombat.M3UI_DOCombatUI_canpopo ();
	}
}
