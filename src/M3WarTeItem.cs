/*
 * Shows one timed entry from one of four static maps (combat, assist, king war, horde build,
 * picked by mWarte_class) as a UI row with a name label, a status icon, a progress bar and three
 * buttons. After Init and BindAtlas, a ToBuild_* call copies the entry's times, load and status
 * into private fields, sets the buttons through MSUF_SetState and usually starts the Countdown
 * coroutine. Countdown then redraws the bar and label every second, or every minute for status 26,
 * until the time or the amount runs out. The click handlers read the same fields: finish either
 * requests completion at once, opens an acceleration-item frame, or asks for confirmation with a
 * gem price; info opens a dialog for the class; back sends a cancel or return request. Completion
 * requests first set UpgradeData.onAckTEBuildFiniteRst to this row's M3WT_onAckTECombatAFiniteRst.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class M3WarTeItem : MonoBehaviour {

	/// <summary>
	/// Values for mWarte_class; every handler branches on them, and a value outside these four
	/// makes the info, finish-callback and back paths do nothing or fall through to their default
	/// branch.
	/// </summary>
	public const int k_warte_combat = 1;
	public const int k_warte_assist = 2;
	public const int k_warte_kingswar = 3;
    public const int k_warte_hordebuild = 4;

	/// <summary>
	/// Total duration of the entry in seconds; it is the divisor for the progress bar in Countdown,
	/// so the 1 default keeps that division away from zero before a ToBuild_* call.
	/// </summary>
	private int TeCombatCostTime = 1;
	/// <summary>
	/// Full amount for the load bar; for combat and horde build it is nTruckNum plus the hero
	/// overload bonus.
	/// </summary>
	private int TeStayOverLoad = 1;
	/// <summary>
	/// Raw status byte of the shown entry; MSUF_SetState, Countdown and the back handler all branch
	/// on it, so it must be set before they run.
	/// </summary>
	private int TeSavedStatus;
	/// <summary>
	/// When false, the finish button skips the gem and item checks and sends the completion request
	/// directly; every ToBuild_* resets it to true and then clears it for certain statuses.
	/// </summary>
	private bool SpeedUpNeedCostGem = true;
	/// <summary>
	/// Absolute end time in seconds, compared with xd_gameware.GetCurTime() in Countdown and passed
	/// to the gem price lookup.
	/// </summary>
	private int TeCombatEndTimeSec;

	public GameObject opFinite;
	public GameObject opInfo;
	public GameObject opBackhome;
	public GameObject StickLeft;

	private UISlider Timectrl;
	private UISprite imgStatus;
	private UILabel namedLabel;
	private UILabel statusLabel;

	public GameObject rowBorder;

	private IconAtlasList mAtlas;

	[HideInInspector]public ulong	qwTEID;
	[HideInInspector]public ulong	qwAssistCharID;
	[HideInInspector]public ulong	qwKingWarTEID;
    [HideInInspector]public ulong qwHordeBuildTEID;

	[HideInInspector]public int mWarte_class;

	/// <summary>
	/// Language tags indexed by status value; Countdown reads only indexes 1, 3, 4 and 6, so the
	/// table must keep at least seven entries.
	/// </summary>
	static readonly string[] sStatusFrom = {
		string.Empty
		,"attckarrivade"
		,string.Empty
		,"returnarrivade"
		,"stayForResource"
		,"covering"
		,"returnarrivade"
		,"attckarrivade"
		,"attckarrivade"
    };

    static readonly string[] CostGemBgs = { "panelItemBg", "panelItemBg2" };

	/// <summary>
	/// Must run before any ToBuild_* or MSUF_SetState call, because it looks up the label, icon and
	/// slider those methods write to.
	/// </summary>
	public void Init()
    {
        UIEventListener.Get(opFinite).onClick = M3UI_onFiniteHandler;
        UIEventListener.Get(opInfo).onClick = M3UI_onInfoHandler;
        UIEventListener.Get(opBackhome).onClick = M3UI_onBackhomeHandler;

        InitTabBiaoTi();

        // Status 0 hides the progress bar; button visibility here depends on the current
        // TeSavedStatus, which is still 0 on a fresh row.
        MSUF_SetState(0);
    }
	/// <summary>
	/// Finds the child widgets under StickLeft by name; the status label lives under the progress
	/// bar object, not under StickLeft directly.
	/// </summary>
	void InitTabBiaoTi() {
		namedLabel = M3CC_LABEL.FindCall_labelX(StickLeft, "Label");
		imgStatus = M3CC_LABEL.FindCall_imgX(StickLeft, "stateImg");

		GameObject timeCtrl = M3CC_LABEL.FindCall_objX(StickLeft, "Progress Bar");
		Timectrl = timeCtrl.GetComponent<UISlider>();
		statusLabel = M3CC_LABEL.FindCall_labelX(timeCtrl, "Label");

		M3CC_LABEL.SetButtonIcon(rowBorder, false);
	}

	public void BindAtlas(IconAtlasList s) {
		mAtlas = s;
	}
	/// <summary>
	/// val 1 or 2 shows the progress bar and any other value hides it; the finish and back buttons
	/// are shown from TeSavedStatus, so callers set that field first. For example, status 4 shows
	/// the back button and hides the finish button.
	/// </summary>
	public void MSUF_SetState(int val) {
		bool bopFinite = (val == 2 || val == 1);

		SetTimectrl(bopFinite);

		bool bopBack2 = (TeSavedStatus == 1 || TeSavedStatus == 3 || TeSavedStatus == 6);
        M3CC_LABEL.SetButtonIcon(opFinite, bopBack2);

		bool bopBack5 = 
				(TeSavedStatus == 4 || 
		     TeSavedStatus == 5 || TeSavedStatus == 7 ||
		     TeSavedStatus == 21 || TeSavedStatus == 22||
		     TeSavedStatus == 26);

        M3CC_LABEL.SetButtonIcon(opBackhome, bopBack5);

        // When val is 2 (after a completion reply) false is passed to SetImageButtonInst for both
        // buttons; otherwise true is passed.
        bool b555 = (val == 2);
        M3CC_LABEL.SetImageButtonInst(opFinite, !b555);
        M3CC_LABEL.SetImageButtonInst(opBackhome, !b555);
	}
	
	/// <summary>
	/// Opens the detail dialog matching mWarte_class and passes it the id field for that class;
	/// each dialog turns touch protection on and removes it through its finish callback.
	/// </summary>
	void M3UI_onInfoHandler(GameObject go)
	{
		// Depth is computed once, before the class is checked, and used by whichever dialog is
		// opened.
		float nDep1 = M3UI2DParent.GetNearDEPTH<M3UIDefended>(M3UI2DParent.DEPTH_TOP3);

		if (mWarte_class == k_warte_combat) {
			M3UIScoutTe ui = M3UI2DParent.CreateDialogFrame<M3UIScoutTe> ();
			if (ui == null) {
					return;
			}
			M3GameTe.TouchProtect (true);
			ui.AddOnFinished (M3GameTe.TouchProtect_dis, true);
			ui.AddOnFinished (ui.M3UI_DOUpdateFader, true);

			ui.CombatTEID = qwTEID;
			ui.Build ();
			ui.Popup (nDep1);
			return;
		}
		if (mWarte_class == k_warte_assist) {
			M3UIScoutAssist ui = M3UI2DParent.CreateDialogFrame<M3UIScoutAssist> ();
			if (ui == null) {
					return;
			}
			M3GameTe.TouchProtect (true);
			ui.AddOnFinished (M3GameTe.TouchProtect_dis, true);
			ui.AddOnFinished (ui.M3UI_DOUpdateFader, true);

			ui.SavedAssistSide = 1;
			ui.AutoAssistID = qwAssistCharID;
			ui.Build ();
			ui.Popup (nDep1);
			return;
		}
		if (mWarte_class == k_warte_kingswar)
		{
			M3ScoutKingWar ui = M3UI2DParent.CreateDialogFrame<M3ScoutKingWar>();
			if (ui == null)
			{
				return;
			}
			M3GameTe.TouchProtect(true);
			ui.AddOnFinished(M3GameTe.TouchProtect_dis, true);
			ui.AddOnFinished(ui.M3UI_DOUpdateFader, true);
			ui.AutoKingWarTEID = qwKingWarTEID;
			ui.Build();
			ui.Popup(nDep1);
			return;
		}

        if (mWarte_class == k_warte_hordebuild)
        {
            M3ScoutAlliesWar ui = M3UI2DParent.CreateDialogFrame<M3ScoutAlliesWar>();
            if (ui == null)
            {
                return;
            }
            M3GameTe.TouchProtect(true);
            ui.AddOnFinished(M3GameTe.TouchProtect_dis, true);
            ui.AddOnFinished(ui.M3UI_DOUpdateFader, true);
            ui.AutoAlliesWarTEID = qwHordeBuildTEID;
            ui.Build();
            ui.Popup(nDep1);
            return;
        }

    }

    /// <summary>
    /// Chooses between three finish paths: a direct request when no gem cost applies, the
    /// acceleration-item frame when items exist, or a confirmation dialog priced in gems.
    /// </summary>
    private void M3UI_onFiniteHandler(GameObject o)
    {
        M3CC_LABEL.PlayButtonSound();

		if (SpeedUpNeedCostGem == false) 
		{
			M3UI_onFinite_callback ();
			return;
		}

        float nDep1 = M3UI2DParent.GetNearDEPTH<M3UIDefended>(M3UI2DParent.DEPTH_TOP4);
		// A result of -1 selects the free speed-up text instead of a gem price.
		int needVal2 = xd_gameware.GetGemsFiniteNoFree (TeCombatEndTimeSec);

		long llvalGem13 = ChaID.sData.nGem13;
		int mbVal2 = (int)(llvalGem13);

		string pSp = mb.GetLangByTag ("speedUp");
		string szUpc = string.Format(pSp, needVal2);
		if (needVal2 == -1) {
			pSp = mb.GetLangByTag ("speedUpFree");
			int upTimes60 = M3CC_vip.vip_SpeedUpFree;
			// The VIP free window is stored in seconds and shown in minutes, e.g. 300 becomes 5.
			szUpc = string.Format(pSp, upTimes60/60);
		}
		else 
		{
			// With acceleration items present, M3AccelProps gets this entry's id for the active
			// class and zero for the other classes, so that no id left by an earlier row is still
			// set when the item frame opens.
			if (M3CC_ACCEL_PROP.NoEmpty ())
			{
				if (mWarte_class == k_warte_assist) {
					M3AccelProps.AutoRebornHeroID = 0;
                    M3AccelProps.AutoAlliesWarTEID = 0;
                    M3AccelProps.AutoKingWarTEID = 0;
                    M3AccelProps.AutoAssistCharID = qwAssistCharID;
					M3AccelProps.AutoBuildTEID = AssistData.GetTEAssistA_TEID(qwAssistCharID);
				}else 
				if (mWarte_class == k_warte_kingswar)
				{
					M3AccelProps.AutoRebornHeroID = 0;
					M3AccelProps.AutoAlliesWarTEID = 0;
					M3AccelProps.AutoAssistCharID = 0;
					M3AccelProps.AutoKingWarTEID = qwKingWarTEID;
					M3AccelProps.AutoBuildTEID = KingsData.GetTEKingWar_TEID(qwKingWarTEID);
				}
                else
                if (mWarte_class == k_warte_hordebuild)
                {
                    M3AccelProps.AutoRebornHeroID = 0;
                    M3AccelProps.AutoAssistCharID = 0;
                    M3AccelProps.AutoKingWarTEID = 0;
                    M3AccelProps.AutoAlliesWarTEID = qwHordeBuildTEID;
                    M3AccelProps.AutoBuildTEID = FortressData.GetTEHordeBuild_TEID(qwHordeBuildTEID);
                }
                else
                if (mWarte_class == k_warte_combat)
                {
                    M3AccelProps.AutoRebornHeroID = 0;
                    M3AccelProps.AutoAlliesWarTEID = 0;
                    M3AccelProps.AutoBuildTEID = qwTEID;
                    M3AccelProps.AutoAssistCharID = 0;
                    M3AccelProps.AutoKingWarTEID = 0;
                }
                else
                {
                    M3AccelProps.AutoRebornHeroID = 0;
                }
                M3AccelProps.BuildTimeout = TeCombatCostTime;
                M3AccelProps.ACCEL_PROP_Frame_X1(nDep1);
                return;
			}
			else
			{
				// Without items, the gem balance is checked before any dialog opens, and the
				// player gets an alert instead when it is short.
				if (mbVal2 < needVal2)
				{
					string szAlert2 = mb.GetLangByTag ("pleaseBuyGem");
					M3UIAck.GO_ack (szAlert2, null);
					return;
				}
			}
		}

		{
			// Reached by the free path and by the paid path with enough gems; confirming calls
			// M3UI_onFinite_callback.
			M3UIConfirm ui = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
			if (ui == null) {
				return;
			}
			
			M3GameTe.TouchProtect (true);
			ui.Set1stOnFinished (M3GameTe.TouchProtect_dis, true);
			ui.AddOnFinished (ui.M3UI_DOUpdateFader, true);
			ui.AddOnFinished (ui.M3UI_DOUpdateScaler, true);	
			ui.M3UC_SetChoice (1);
			
			ui.Build (szUpc, M3UI_onFinite_callback);
			ui.Popup (nDep1);
			return;
		}
    }

	/// <summary>
	/// Sends the completion request for the current class. Assist, king war and horde build look up
	/// their card and send its qwID1; combat sends qwTEID as is. When the card is missing, nothing
	/// is sent and the reply handler is left unchanged.
	/// </summary>
	void M3UI_onFinite_callback() {
		if (mWarte_class == k_warte_assist) {
			System.Collections.Generic.Dictionary<ulong ,TEAssistSCard> dic = AssistData.s_TEAssistAMap;
			bool bForce = dic.ContainsKey (qwAssistCharID);
			if (bForce) {
				TEAssistSCard refTE = dic [qwAssistCharID];
				UpgradeData.onAckTEBuildFiniteRst = M3WT_onAckTECombatAFiniteRst;
				UpgradeData.ReqTEBuildFinite (refTE.qwID1);
			}
		}else if (mWarte_class == k_warte_combat) {
			UpgradeData.onAckTEBuildFiniteRst = M3WT_onAckTECombatAFiniteRst;
			UpgradeData.ReqTEBuildFinite (qwTEID);
		}
		else if (mWarte_class == k_warte_kingswar)
		{
			System.Collections.Generic.Dictionary<ulong, TEKingWarSCard> dic = KingsData.s_TEKingWarMap;
			bool bForce = dic.ContainsKey(qwKingWarTEID);
			if (bForce)
			{
				TEKingWarSCard refTE = dic[qwKingWarTEID];
				UpgradeData.onAckTEBuildFiniteRst = M3WT_onAckTECombatAFiniteRst;
				UpgradeData.ReqTEBuildFinite(refTE.qwID1);
			}
		}
        else
        if (mWarte_class == k_warte_hordebuild)
        {
            TEHordeBuildSCard refTE;
            FortressData.s_TEHordeBuildMap.TryGetValue(qwHordeBuildTEID, out refTE);
            if (refTE != null)
            {
                UpgradeData.onAckTEBuildFiniteRst = M3WT_onAckTECombatAFiniteRst;
                UpgradeData.ReqTEBuildFinite(refTE.qwID1);
            }
        }
    }

	/// <summary>
	/// Assist in status 5 and king war in status 7 cancel directly. Horde build always returns
	/// here, whether or not its status allows a return. Everything else falls through to a
	/// confirmation dialog.
	/// </summary>
	void M3UI_onBackhomeHandler(GameObject go) {
		if (mWarte_class == k_warte_assist) {
			if (TeSavedStatus == 5) {
				Backhome_TEAssist_cancel();
				return;
			}
		}
		if (mWarte_class == k_warte_kingswar) {
			if (TeSavedStatus == 7) {
				Backhome_TEKingWar_cancel();
				return;
			}
		}
		if (mWarte_class == k_warte_hordebuild)
		{
			bool okback = TeSavedStatus == 21 || TeSavedStatus == 22 || TeSavedStatus == 26;
			if (okback)
			{
				Backhome_TEHordeBuild_cancel();
			}
			return;
		}
		// Fallback path: confirming runs the same completion request as the finish button, via
		// Backhome_OnResStayDelegate.
		M3UIConfirm ui = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
		if (ui == null) {
			return;
		}
		string szUpc = mb.GetLangByTag ("fleetStaying");
		
		{
			ui.M3UC_SetChoice (1);
			M3GameTe.TouchProtect (true);
			ui.Set1stOnFinished (M3GameTe.TouchProtect_dis, true);
			ui.AddOnFinished (ui.M3UI_DOUpdateFader, true);
			ui.AddOnFinished (ui.M3UI_DOUpdateScaler, true);
			ui.Build (szUpc, Backhome_OnResStayDelegate);
			
			float nDep1 = M3UI2DParent.GetNearDEPTH<M3UIDefended>(M3UI2DParent.DEPTH_TOP4);
			ui.Popup (nDep1);
		}
	}
	/// <summary>
	/// Sends the completion request, then sets the gem requirement back on so the next finish click
	/// asks for a price again.
	/// </summary>
	void Backhome_OnResStayDelegate() {
		M3UI_onFinite_callback();
		SpeedUpNeedCostGem = true;
	}
	/// <summary>
	/// Set as the completion reply handler before each request; state 2 keeps the bar visible and
	/// passes false to SetImageButtonInst for both buttons.
	/// </summary>
	void M3WT_onAckTECombatAFiniteRst()
	{
		MSUF_SetState(2);
	}

    /// <summary>
    /// Reads the combat card with the dictionary indexer, which throws KeyNotFoundException when
    /// qwTEID is missing.
    /// </summary>
    public void ToBuild_TECombatA()
    {
		SpeedUpNeedCostGem = true;
		TECombatASCard a = CombatData.s_TeCombatAMap [qwTEID];

		M3CC_LABEL.SetTeIconInst(imgStatus, (a.byStatus6>0));
		SetGemRowBorder (rowBorder, a.qwCombatID10);

		string tgimg2 = MarchTeStatus.GetStatusIconAddr(a.byStatus6);
		mAtlas.SetSprite(imgStatus, tgimg2);

		string tg = mb.GetLangByTag ("nameCoordColorDesc1");
		namedLabel.supportEncoding = true;
		namedLabel.text = 
				string.Format(tg, a.szCharName3, a.byLevel9, a.wPosX4, a.wPosY5);

		// The first hero id, or 0 with no heroes, picks the overload percentage. For example, 25
		// percent on 101 trucks gives ceil(25.25) = 26, so the full load becomes 127.
		int OVAL3 = 0;
		int CHA_X_OVAL = a.heroData.Length;
		if (CHA_X_OVAL > 0) {
			OVAL3 = a.heroData[0];
		}
		int nOverload = HeroSData.GetHeroOverload_UpVal(OVAL3);
		float fOverload = nOverload * 0.01f;
		int TeOverLoad = Mathf.CeilToInt(fOverload * a.nTruckNum);
		TeCombatCostTime = a.nCostTime8;
		TeCombatEndTimeSec = a.nTimeout7;
		TeStayOverLoad = a.nTruckNum + TeOverLoad;
		// Stored before MSUF_SetState(1) because that call picks the buttons from this field.
		TeSavedStatus = a.byStatus6;
		MSUF_SetState(1);
		// Status 4 lets the finish button skip the gem price; the countdown still runs.
		if (a.byStatus6 == 4) {
			SpeedUpNeedCostGem = false;
		}
		UpdateTE();
	}

    /// <summary>
    /// The border is shown only when the player's current combat id is non-zero and equal to qwID;
    /// a player value of 0 never matches, even when qwID is also 0.
    /// </summary>
    static void SetGemRowBorder(GameObject s, ulong qwID)
    {
		bool bGemStatus = false;
        if (ChaID.sData.qwCombatID123 == 0)
        {
			bGemStatus = false;
        }
        else if (ChaID.sData.qwCombatID123 == qwID)
        {
			bGemStatus = true;
        }
		M3CC_LABEL.SetButtonIcon(s, bGemStatus);
	}
    /// <summary>
    /// King-war rows have no overload bonus. Statuses 7 and 8 show a fixed label with an empty bar
    /// and start no countdown; other statuses count down to nTimeout7.
    /// </summary>
    public void ToBuild_TEKingWar()
	{
		SpeedUpNeedCostGem = true;
		TEKingWarSCard a = KingsData.s_TEKingWarMap[qwKingWarTEID];
		M3CC_LABEL.SetTeIconInst(imgStatus, (a.byStatus6>0));
        SetGemRowBorder(rowBorder, a.qwCombatID3);

		string tgimg2 = MarchTeStatus.GetStatusIconAddr(a.byStatus6);
        mAtlas.SetSprite(imgStatus, tgimg2);

		string tg = mb.GetLangByTag ("nameCoordColorDesc2");
        namedLabel.supportEncoding = true;
        namedLabel.text = string.Format(tg, a.szName, a.wPosX4, a.wPosY5);

		TeCombatCostTime = a.nTotalTime8;
		TeCombatEndTimeSec = a.nTimeout7;
		TeStayOverLoad = a.nTruckNum;
		TeSavedStatus = a.byStatus6;
		MSUF_SetState(1);
		if (TeSavedStatus == 7) {
			SpeedUpNeedCostGem = false;

			SetTimectrl(true);
            statusLabel.text = mb.GetLangByTag("covering");
			Timectrl.sliderValue = 0;
		}
        else
		if (TeSavedStatus == 8) {
			SpeedUpNeedCostGem = false;

			SetTimectrl(true);
            statusLabel.text = mb.GetLangByTag("attack_stay");
			Timectrl.sliderValue = 0;
		}
        else
        {
            UpdateTE();
        }
	}	
	/// <summary>
	/// Only an entry still in the map with status 7 sends a request, using its qwCombatID3 and code
	/// 11.
	/// </summary>
	void Backhome_TEKingWar_cancel() {
		Dictionary<ulong, TEKingWarSCard> dic = KingsData.s_TEKingWarMap;
		bool binwait = dic.ContainsKey(qwKingWarTEID);
		if (binwait == false) {
			return;
		}
		TEKingWarSCard refTE = dic[qwKingWarTEID];
		if (refTE.byStatus6 == 7) {
			AssistData.ReqTEAssist(refTE.qwCombatID3, 11);
		}
	}

    /// <summary>
    /// Status 13 in byCombatType switches to a name format that includes the resource name from
    /// M3DemandAni.sNames; with resource type 0 that part is an empty string.
    /// </summary>
    public void ToBuild_TEHordeBuild()
    {
        SpeedUpNeedCostGem = true;
        TEHordeBuildSCard a = null;
        FortressData.s_TEHordeBuildMap.TryGetValue(qwHordeBuildTEID, out a);

        M3CC_LABEL.SetTeIconInst(imgStatus, (a.byStatus6 > 0));
        SetGemRowBorder(rowBorder, a.qwCombatID3);

        string tgimg2 = MarchTeStatus.GetStatusIconAddr(a.byStatus6);
        mAtlas.SetSprite(imgStatus, tgimg2);
        int HID6 = FortressData.GetResType(a.byBuildID, a.byPos9);
        if (a.byCombatType == 13)
        {
            string rkey = string.Empty;
            if (HID6 > 0)
            {
                rkey = mb.GetLangByTag(M3DemandAni.sNames[HID6]);
            }
            string tg = mb.GetLangByTag("nameCoordColorDesc3");
            namedLabel.supportEncoding = true;
            namedLabel.text = string.Format(tg, a.szName, rkey, a.wPosX4, a.wPosY5);
        }
        else
        {
            string tg = mb.GetLangByTag("nameCoordColorDesc1");
            namedLabel.supportEncoding = true;
            namedLabel.text = string.Format(tg, a.szName, a.byLevel10, a.wPosX4, a.wPosY5);
        }

        int OVAL3 = 0;
        int CHA_X_OVAL = a.heroData.Length;
        if (CHA_X_OVAL > 0)
        {
            OVAL3 = a.heroData[0];
        }
        int nOverload = HeroSData.GetHeroOverload_UpVal(OVAL3);
        float fOverload = nOverload * 0.01f;
        int TeOverLoad = Mathf.CeilToInt(fOverload * a.nTruckNum);
        TeCombatCostTime = a.nTotalTime8;
        TeCombatEndTimeSec = a.nTimeout7;
        TeStayOverLoad = a.nTruckNum + TeOverLoad;
        TeSavedStatus = a.byStatus6;
        MSUF_SetState(1);
        // Statuses 21 and 22 show a fixed label with no countdown; status 26 also drops the gem
        // requirement but still starts Countdown, which there follows the amount gathered instead
        // of the time.
        if (TeSavedStatus == 21)
        {
            SpeedUpNeedCostGem = false;

            SetTimectrl(true);
            statusLabel.text = mb.GetLangByTag("covering");
            Timectrl.sliderValue = 0;
        }
        else
        if (TeSavedStatus == 22)
        {
            SpeedUpNeedCostGem = false;

            SetTimectrl(true);
            statusLabel.text = mb.GetLangByTag("attack_fortress");
            Timectrl.sliderValue = 0;
        }
        else
        if (TeSavedStatus == 26)
        {
            SpeedUpNeedCostGem = false;
            UpdateTE();
        }
        else
        {
            UpdateTE();
        }
    }

    /// <summary>
    /// Statuses 21 and 22 request a return at once; status 26 asks for confirmation first and, on
    /// confirm, sends the mining return for the captured card's qwCombatID3. Other statuses do
    /// nothing.
    /// </summary>
    void Backhome_TEHordeBuild_cancel()
    {
        TEHordeBuildSCard refTE;
        FortressData.s_TEHordeBuildMap.TryGetValue(qwHordeBuildTEID, out refTE);
        if (refTE == null)
        {
            return;
        }

        if (refTE.byStatus6 == 21 || refTE.byStatus6 == 22)
        {
            FortressData.ReqTEHordeBuildBackhome(refTE.qwCombatID3);
        }
        else
        if (refTE.byStatus6 == 26)
        {
            M3UIConfirm ui = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
            if (ui == null)
            {
                return;
            }
            string szUpc = mb.GetLangByTag("fleetStaying");
            ui.M3UC_SetChoice(1);
            M3GameTe.TouchProtect(true);
            ui.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
            ui.AddOnFinished(ui.M3UI_DOUpdateFader, true);
            ui.AddOnFinished(ui.M3UI_DOUpdateScaler, true);
            ui.Build(szUpc, delegate () {
                FortressData.ReqTEHordeMiningBackhome(refTE.qwCombatID3);
            });

            float nDep1 = M3UI2DParent.GetNearDEPTH<M3UIDefended>(M3UI2DParent.DEPTH_TOP4);
            ui.Popup(nDep1);
        }
    }

    /// <summary>
    /// Assist rows use their own icon lookup and field names. Status 5 shows a fixed label with an
    /// empty bar instead of a countdown.
    /// </summary>
    public void ToBuild_TEAssistA() {
		SpeedUpNeedCostGem = true;
		TEAssistSCard a = AssistData.s_TEAssistAMap[qwAssistCharID];

		M3CC_LABEL.SetTeIconInst(imgStatus, (a.byStatus7>0));
		SetGemRowBorder (rowBorder, a.qwCombatID);

		string tgimg2 = MarchTeStatus.GetAssistIconAddr(a.byStatus7);
		mAtlas.SetSprite(imgStatus, tgimg2);

		string tg = mb.GetLangByTag ("nameCoordColorDesc1");
		namedLabel.supportEncoding = true;
		namedLabel.text = 
				string.Format(tg, a.szCharName, a.byLevel10, a.PosX5, a.PosY6);

		TeCombatCostTime = a.nTotalTime9;
		TeCombatEndTimeSec = a.nTimeout8;
		TeStayOverLoad = a.nTruckNum;
		TeSavedStatus = a.byStatus7;
		MSUF_SetState(1);
		if (TeSavedStatus == 5) {
			SpeedUpNeedCostGem = false;

			SetTimectrl(true);
			statusLabel.text = 
					mb.GetLangByTag("covering"); 
			Timectrl.sliderValue = 0;
		}
        else
        {
            UpdateTE();
        }
    }

	/// <summary>
	/// Only an entry still in the map with status 5 sends ReqTEAssist, with qwChaID2 and code 1.
	/// </summary>
	void Backhome_TEAssist_cancel() {
		System.Collections.Generic.
		Dictionary<ulong, TEAssistSCard> dic = AssistData.s_TEAssistAMap;
		bool binwait = dic.ContainsKey (qwAssistCharID);
		if (binwait == false) {
			return;
		}
		TEAssistSCard refTE = dic [qwAssistCharID];
		if (refTE.byStatus7 == 5) {
			AssistData.ReqTEAssist (refTE.qwChaID2, 1);
		}
	}

    private void UpdateTE()
    {
        SetTimectrl(true);
        Begin(TeCombatEndTimeSec);
    }
    /// <summary>
    /// Stopping by name before starting ensures one Countdown per row; Unity's
    /// StopCoroutine(string) stops only coroutines started with the string overload, so both calls
    /// must keep using the name.
    /// </summary>
    private void Begin(int EndTimeSec)
    {
        StopCoroutine("Countdown");
        StartCoroutine("Countdown", EndTimeSec);
    }
	void SetTimectrl(bool inst) {
        M3CC_LABEL.SetButtonIcon(Timectrl.gameObject, inst);
	}
	/// <summary>
	/// Hides the bar and stops the timer.
	/// </summary>
	public void UpdateTECancel() {
		SetTimectrl(false);
		StopCoroutine("Countdown");
	}
	/// <summary>
	/// Remaining seconds are clamped at 0, and elapsed time is the total minus the remaining time.
	/// For example, a total of 100 with 30 left gives a bar of 0.7.
	/// </summary>
	IEnumerator Countdown(int EndTimeSec)
    {
        int secs = EndTimeSec - xd_gameware.GetCurTime();
        if (secs < 0)
        {
            secs = 0;
        }

        int nLastSecs = Mathf.Max(0, TeCombatCostTime - secs);
		// Statuses 1, 3 and 6 show the remaining time in their sStatusFrom text and refresh once
		// per second until the end time passes.
		if (TeSavedStatus == 1 || 
            TeSavedStatus == 3 ||
            TeSavedStatus == 6)
        {

			string sFrom = mb.GetLangByTag(sStatusFrom[TeSavedStatus]);

            while (secs > 0)
            {
				secs = EndTimeSec - xd_gameware.GetCurTime();
				nLastSecs = Mathf.Max(0, TeCombatCostTime - secs);
	            string s = StringTime.getStringFromSecs(secs);

				statusLabel.text = string.Format(sFrom, s); 

                {
                    Timectrl.sliderValue = (float)nLastSecs / (float)TeCombatCostTime;
                    yield return CoroutineTool.waitForSeconds_1;
                }
            }
        }else
        if (TeSavedStatus == 4)
        {
			string sFrom = mb.GetLangByTag(sStatusFrom[TeSavedStatus]);

			string szStayTo = Currency.getCurrencyFormat(TeStayOverLoad);
			while (secs > 0) {
				secs = EndTimeSec - xd_gameware.GetCurTime();
				float fCombatTimeout = 0;
				if (secs > TeCombatCostTime) {
					fCombatTimeout = 1;
				}else {
					fCombatTimeout = 1f - ((float)secs / (float)TeCombatCostTime);
				}
				Timectrl.sliderValue = fCombatTimeout;

				int curStay = Mathf.FloorToInt(TeStayOverLoad * fCombatTimeout);
				string szStay1 = Currency.getCurrencyFormat(curStay);

				statusLabel.text = 
						string.Format(sFrom, szStay1, szStayTo); 

                yield return CoroutineTool.waitForSeconds_1;
            }

			statusLabel.text = string.Format(szStayTo, szStayTo);
        }
		else
		if(TeSavedStatus == 26)
		{
            TEHordeBuildSCard teSCard = null;
            FortressData.s_TEHordeBuildMap.TryGetValue(qwHordeBuildTEID, out teSCard);
            // A missing card or missing build data ends the coroutine early, which skips the final
            // reset below.
            if (teSCard == null)
            {
				yield break;
            }
			int keyID = mb.LvAndIDToInt32((byte)teSCard.byBuildID, (byte)teSCard.byLevel10);
			mb_horde_build SVal = null;
			mb_fortress.horde_build_map.TryGetValue(keyID, out SVal);
			if (SVal == null)
			{
				yield break;
			}
			string sFrom = mb.GetLangByTag("stayForResource");
			
			string szStayTo = Currency.getCurrencyFormat(TeStayOverLoad);
			float speed = (SVal.MemberNum / 3600f);
            int dt = xd_gameware.GetCurTime() - teSCard.nTotalTime8;
            {
	            if (dt < 60)
	            {
	            	dt = 0;
	            }
            }        
			int byResType = FortressData.GetResType(teSCard.byBuildID, teSCard.byPos9);
            int TeStayFarmResNum = teSCard.FarmData[byResType] + Mathf.FloorToInt(dt * speed);
            // The loop redraws every 60 seconds and ends once the gathered amount reaches the full
            // load.
            while (TeStayFarmResNum < TeStayOverLoad) {
                TeStayFarmResNum = teSCard.FarmData[byResType] + Mathf.FloorToInt(dt * speed);
                Timectrl.sliderValue = (float)TeStayFarmResNum / (float)TeStayOverLoad;

                string szStay1 = Currency.getCurrencyFormat(TeStayFarmResNum);

                statusLabel.text =
                        string.Format(sFrom, szStay1, szStayTo);

                yield return CoroutineTool.waitForSeconds_60;
                dt = xd_gameware.GetCurTime() - teSCard.nTotalTime8;
            }
		}
        // Reached after any branch finishes, and also at once for statuses with no branch or when
        // no time is left: it clears the text, fills the bar and passes false to
        // SetImageButtonInst for the finish button.
        statusLabel.text = string.Empty;
        Timectrl.sliderValue = 1;
        M3CC_LABEL.SetImageButtonInst(opFinite, false);
    }
}
