/*
 * Three NGUI dialog frames show one fleet's details: M3UIScoutAssist shows an assist record,
 * M3UIScoutTe shows a combat march, and M3UIScoutlvl shows a level's defense lineup. In Awake each
 * frame loads child prefabs and wires button handlers. A later public Build call then reads static
 * shared maps (AssistData, CombatData, M3CC_CHECKPOINT) for the id set beforehand, and fills the
 * fleet slots, hero icon and status labels. The two march dialogs then stack their sections
 * vertically using measured widget bounds. Closing blocks touch, fades or scales the frame out,
 * and dismisses the panel plus releases touch once the tween finishes.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows one assist record, read from the A or D assist map that SavedAssistSide selects, and
/// offers back and accept/cancel requests for it; AutoAssistID and SavedAssistSide must be set
/// before Build.
/// </summary>
public class M3UIScoutAssist : M3UIDialogFrame
{
    /// <summary>
    /// Compared against SavedAssistSide: side 1 reads s_TEAssistAMap, and any other value reads
    /// s_TEAssistDMap. ToPutPosition gives side 2 its own layout and any value other than 1 or 2 a
    /// generic one.
    /// </summary>
    public const int k_assist_a = 1;
    public const int k_assist_d = 2;

    /// <summary>
    /// Slot list whose GetTab entries from index 1 upward hold ships; ship i of a record goes into
    /// entry i+1 and entry 0 is never written here.
    /// </summary>
    public ScoutFleetList TeRoot;

    public Transform TbBase;
    public Transform TbHero;
    public Transform TbFleet;
    public GameObject heroGE;
    
    public UILabel biaoTiTab1;
    public UILabel biaoTiTab2;
    public UILabel biaoTiTab3;
    public UILabel biaoTiStatus;
    public UILabel biaoTiTime;
    public UILabel biaoTiLoad;
    public GameObject buttonGE;
    
    public GameObject backButton;
    public GameObject AcceptButton;
    private UILabel backBtnLabel;
    private UILabel AcceptOrNoBtnLabel;
    
    private M3UIBoard boardUI;
    public M3SV_cr TeSV;
    public M3UIScrollObjects TeScroll;

    private IconAtlasList STabAtlas;
    private M3HeroIcon mHeroIcon;
    
    /// <summary>
    /// Fader on the dialog's own GameObject, used for both fade-in (M3UI_DOUpdateFader) and the
    /// close fade-out.
    /// </summary>
    private TabFader SFader = new TabFader();
    /// <summary>
    /// Fleet section position captured from the prefab layout in FleetInit_now, before any Build
    /// moves TbFleet; used as the anchor for side-D layouts.
    /// </summary>
    private Vector3 SavedFleetPos = Vector3.zero;
    private int SavedAssistStatus;
    /// <summary>
    /// Extra x shift of 50 added to the hero icon container when a hero is shown; y and z are
    /// untouched.
    /// </summary>
    private Vector3 SDepth = new Vector3(50.0f, 0.0f, 0.0f);
    /// <summary>
    /// Key into the selected assist map; if the key is absent, Build hides all ships, shows no hero
    /// and leaves status at 0.
    /// </summary>
    public ulong AutoAssistID;
    /// <summary>
    /// Hidden in the inspector but public so the opener can set it before Build; it selects both
    /// the map and the layout branch.
    /// </summary>
    [HideInInspector]public int SavedAssistSide;

    private void Awake() {
        this.Init();
    }
    
    /// <summary>
    /// Board comes first because InitTabBiaoTi reads boardUI. The atlas is created before the hero
    /// icon so BindAtlas receives it. FleetInit_now runs last and reads TbFleet's untouched prefab
    /// position.
    /// </summary>
    private void Init() {
        this.InitTabBoard();
        this.InitTabAtlas();
        this.InitTabHeroIcon();
        this.SFader.Init(this.gameObject);
        this.TeSV.Init(19);
        this.TeScroll.Init();
        this.InitTabBiaoTi();
        this.InitGUIButtons();
        this.FleetInit_now();
    }

    /// <summary>
    /// Instantiates the hero icon atlas under TbHero; if the resource fails to load, STabAtlas
    /// stays null and that null is what InitTabHeroIcon binds.
    /// </summary>
    private void InitTabAtlas()
    {
        GameObject resGO = M3CC_LABEL.LoadUI("Icon/HeroIconAtlas");
        if (resGO == null) {
            return;
        }
        GameObject imgGO = NGUITools.AddChild(this.TbHero.gameObject, resGO);
        imgGO.name = "IconAtlas";
        this.STabAtlas = imgGO.GetComponent<IconAtlasList>();
    }
    
    /// <summary>
    /// Instantiates the clickable hero icon under heroGE at local x 30; if loading fails, mHeroIcon
    /// stays null, and later Build steps dereference it.
    /// </summary>
    private void InitTabHeroIcon()
    {
        GameObject resGO = M3CC_LABEL.LoadUI("preload/M3HeroIcon");
        if (resGO == null) {
            return;
        }
        GameObject imgGO = NGUITools.AddChild(this.heroGE, resGO);
        imgGO.name = "HeroIcon";
        UIEventListener.Get(imgGO).onClick = M3UI_onHeroIntroHandler;
        Transform imgTs = imgGO.transform;
        imgTs.localPosition = new Vector3(30.0f, 0.0f, 0.0f);
        this.mHeroIcon = imgGO.GetComponent<M3HeroIcon>();
        this.mHeroIcon.BindAtlas(this.STabAtlas);
        this.mHeroIcon.Init();
    }
    
    /// <summary>
    /// Adds the shared board frame as a child and routes its close button to the fade-out close
    /// handler.
    /// </summary>
    private void InitTabBoard() {
        GameObject resGO = M3CC_LABEL.LoadUI("board/M3UIBoard");
        if (resGO == null) {
            return;
        }
        GameObject boardGO = NGUITools.AddChild(this.gameObject, resGO);
        boardGO.name = "M3UIBoard";
        this.boardUI = boardGO.GetComponent<M3UIBoard>();
        UIEventListener.Get(this.boardUI.closeButton).onClick = M3UI_onCloseGUI;
    }
    
    /// <summary>
    /// Passes two column values (80 and -80) and a row value (-120) to the slot list after its
    /// Init, then records TbFleet's starting position.
    /// </summary>
    private void FleetInit_now() {
        float[] t2_cols = new float[] {80.0f, -80.0f};
        float t2_row = -120.0f;
        
        this.TeRoot.Init();
        this.TeRoot.ToSetCols(ref t2_cols, t2_row);
        this.SavedFleetPos = this.TbFleet.localPosition;
    }
    
    /// <summary>
    /// Back sends request code 2; accept sends code 3 or 4 depending on AutoAssistID. The
    /// hero/accept button icon starts disabled until Build decides.
    /// </summary>
    private void InitGUIButtons() {
        UIEventListener.Get(this.backButton).onClick = this.M3UI_onBackCoverHandler;
        UIEventListener.Get(this.AcceptButton).onClick = this.M3UI_onDoCoverHandler;
        M3CC_LABEL.SetButtonIcon(this.AcceptButton, false);
    }
    
    /// <summary>
    /// Touch stays blocked from the click until the fade finishes; DismissPanel is set as the
    /// finish callback and the touch release is added after it.
    /// </summary>
    private void M3UI_onCloseGUI(GameObject go) {
        M3CC_LABEL.PlayCloseSound();
        M3GameTe.TouchProtect(true);
        this.SFader.SetOnFinished(this.DismissPanel, true);
        this.SFader.AddOnFinished(M3GameTe.TouchProtect_dis, true);
        M3CC_LABEL.ForceFadeOut(ref this.SFader);
    }

    /// <summary>
    /// Returns early when the board failed to load, which also leaves backBtnLabel and
    /// AcceptOrNoBtnLabel unassigned.
    /// </summary>
    private void InitTabBiaoTi() {
        if (this.boardUI == null) {
            return;
        }
        M3CC_LABEL.SetTeLabelScale(this.boardUI.biaoTi, M3CC_LABEL.FONT_TABLABEL);
        this.boardUI.biaoTi.text = mb.GetLangByTag("fleetInfoTitle1");
        //
        this.biaoTiTab1.text = mb.GetLangByTag("fleetInfoTitle2");
        M3CC_LABEL.SetTeLabelScale(this.biaoTiTab1, M3CC_LABEL.FONT_HEAD_002);
        this.biaoTiTab2.text = mb.GetLangByTag("fleetInfoTitle1");
        M3CC_LABEL.SetTeLabelScale(this.biaoTiTab2, M3CC_LABEL.FONT_TABLABEL);
        this.biaoTiTab3.text = mb.GetLangByTag("mainHero2");
        M3CC_LABEL.SetTeLabelScale(this.biaoTiTab3, M3CC_LABEL.FONT_TABLABEL);
        //
        M3CC_LABEL.SetTeLabelScale(this.biaoTiStatus, M3CC_LABEL.FONT_STATUS);
        M3CC_LABEL.SetTeLabelScale(this.biaoTiTime, M3CC_LABEL.FONT_STATUS);
        M3CC_LABEL.SetTeLabelScale(this.biaoTiLoad, M3CC_LABEL.FONT_STATUS);
        //
        this.backBtnLabel = this.backButton.GetComponentInChildren<UILabel>();
        M3CC_LABEL.SetTeLabelScale(this.backBtnLabel, M3CC_LABEL.FONT_BUTTON);
        this.backBtnLabel.text = mb.GetLangByTag("coverFleetBack");
        //
        this.AcceptOrNoBtnLabel = this.AcceptButton.GetComponentInChildren<UILabel>();
        M3CC_LABEL.SetTeLabelScale(this.AcceptOrNoBtnLabel, M3CC_LABEL.FONT_BUTTON);
        this.AcceptOrNoBtnLabel.text = mb.GetLangByTag("doCover");
    }
    
    /// <summary>
    /// Order matters: ToBuildHeroIcon_s sets mHeroIcon.HeroID and ToUpdateFleet_now fills the slots
    /// before ToPutPosition measures bounds and reads HeroID.
    /// </summary>
    public void Build() {
        this.TeScroll.ResetPosition(false);
        this.ToBuildHeroIcon_s();
        this.ToUpdateFleet_now();
        this.ToPutPosition();
    }
    
    public void M3UI_DOUpdateFader() {
        M3CC_LABEL.ForceFadeTo(ref this.SFader);
    }
    
    /// <summary>
    /// Places the hero icon just under the hero tab title: -30 + (-20 * 0.5) = -40, so the icon
    /// sits 40 units below the title's y and 50 to the right of its x.
    /// </summary>
    private void ToBuildHeroIcon_s() {
        float t2_offsetX = -30f;
        float t2_offsetH = -20.0f;
        float t2_sectX = t2_offsetX + t2_offsetH*0.5f;
        Transform tab3Ts = this.biaoTiTab3.transform;
        Vector3 tab3Pos = tab3Ts.localPosition;
        tab3Pos += new Vector3(0.0f, t2_sectX, 0.0f);
        
        // Same side rule as ToUpdateFleet_now: only side 1 reads the A map.
        Dictionary<ulong, TEAssistSCard> t2_map = AssistData.s_TEAssistDMap;
        if (this.SavedAssistSide == k_assist_a) {
            t2_map = AssistData.s_TEAssistAMap;
        }
        
        Transform tab3HeroIconTs = this.heroGE.transform;
        // HeroID is reset to 0 first so a missing record or hero leaves 0, which ToPutPosition
        // treats as no hero.
        this.mHeroIcon.HeroID = 0;
        bool has_hero = false;
        if (t2_map.ContainsKey(this.AutoAssistID)) {
            TEAssistSCard t2_assistS = t2_map[this.AutoAssistID];
            int t2_len = t2_assistS.heroData.Length;
            if (t2_len > 0) {
                int t2_hero = t2_assistS.heroData[0];
                // Only the first heroData entry is checked, and it counts as a hero only if it is
                // a key in explore_hero_map.
                has_hero = mb_explore_sp.explore_hero_map.ContainsKey(t2_hero);
                if (has_hero) {
                    tab3HeroIconTs.localPosition = tab3Pos + SDepth;
                    this.mHeroIcon.HeroID = t2_hero;
                    this.mHeroIcon.heroData = t2_assistS.heroData;
                    this.mHeroIcon.ToBuild();
                }
            }
            // The hero container acts as a button only when heroData has exactly seven entries,
            // and only if a hero was found, since the block below turns it off otherwise.
            M3CC_LABEL.SetButtonIcon(this.heroGE, t2_len == 7);
        }
        // With no hero, the container returns to the origin, loses its button state, and the tab
        // title gets the no-content text appended, e.g. title text followed directly by the
        // null-content text.
        if (!has_hero) {
            tab3HeroIconTs.localPosition = Vector3.zero;
            M3CC_LABEL.SetButtonIcon(this.heroGE, false);
            string t2_str1 = mb.GetLangByTag("mainHero2");
            string t2_str2 = mb.GetLangByTag("fight_content_null");
            this.biaoTiTab3.text = string.Format("{0}{1}", t2_str1, t2_str2);
        }
    }
    
    /// <summary>
    /// Returns a point under Ts: its local position moved down by its scaled widget height plus a
    /// 10-unit gap. For example, y 0, height 80 and scale 1 give y -90.
    /// </summary>
    private Vector3 GetSectTailPos(Transform Ts) {
        Vector3 localPos = Ts.localPosition;
        Bounds t2_bounds = NGUIMath.CalculateRelativeWidgetBounds(Ts);
        Vector3 t2_scale = Ts.localScale;
        t2_bounds.min = Vector3.Scale(t2_bounds.min, t2_scale);
        t2_bounds.max = Vector3.Scale(t2_bounds.max, t2_scale);
        localPos += new Vector3(0.0f, -t2_bounds.size.y-10.0f, 0.0f);
        return localPos;
    }
    
    /// <summary>
    /// Stacks sections top to bottom: base, then hero, then fleet. The fleet goes 30 units below
    /// the hero anchor when HeroID is 0, or under the hero section's measured tail otherwise.
    /// </summary>
    private void ToPutPosition() {
        if (this.SavedAssistSide == k_assist_a) {
            M3CC_LABEL.SetButtonIcon(this.buttonGE, false);
            
            Vector3 tabBaseSectTailPos = this.GetSectTailPos(this.TbBase);
            this.TbHero.localPosition = tabBaseSectTailPos;
            if (this.mHeroIcon.HeroID == 0) {
                tabBaseSectTailPos += new Vector3(0.0f, -30.0f, 0.0f);
            }
            else {
                tabBaseSectTailPos = GetSectTailPos(this.TbHero);
            }
            this.TbFleet.localPosition = tabBaseSectTailPos;
        }
        else if (this.SavedAssistSide == k_assist_d) {
            // Side D starts from the saved fleet position; if the record is missing, TbHero is not
            // moved and the fleet is placed relative to that saved position.
            Vector3 tabBaseSectTailPos = this.SavedFleetPos;
            Dictionary<ulong, TEAssistSCard> t2_map = AssistData.s_TEAssistDMap;
            if (t2_map.ContainsKey(this.AutoAssistID)) {
                TEAssistSCard t2_assist = t2_map[this.AutoAssistID];
                // An auxiliary-status record shows buttonGE and puts the hero section at the saved
                // fleet position instead of under the base section.
                if (t2_assist.byStatus7 == (int)E_MARCH_STATUS.auxiliary) {
                    M3CC_LABEL.SetButtonIcon(this.buttonGE, true);
                    this.TbHero.localPosition = this.SavedFleetPos;
                }
                else {
                    M3CC_LABEL.SetButtonIcon(this.buttonGE, false);
                    tabBaseSectTailPos = this.GetSectTailPos(this.TbBase);
                    this.TbHero.localPosition = tabBaseSectTailPos;
                }
            }
            // When this record matches the player's qwAssistID104, the accept button is relabelled
            // to cancel, matching the code-4 request in M3UI_onDoCoverHandler.
            if (this.AutoAssistID == ChaID.sData.qwAssistID104) {
                this.AcceptOrNoBtnLabel.text = mb.GetLangByTag("cancelCover");
            }
            else {
                this.AcceptOrNoBtnLabel.text = mb.GetLangByTag("doCover");
            }
            
            if (this.mHeroIcon.HeroID == 0) {
                tabBaseSectTailPos += new Vector3(0.0f, -30.0f, 0.0f);
            }
            else {
                tabBaseSectTailPos = GetSectTailPos(this.TbHero);
            }
            this.TbFleet.localPosition = tabBaseSectTailPos;
        }
        else {
            // Any side other than 1 or 2 gets the same base/hero/fleet stacking as side 1, with
            // buttonGE hidden.
            M3CC_LABEL.SetButtonIcon(this.buttonGE, false);
            
            Vector3 tabBaseSectTailPos = GetSectTailPos(this.TbBase);
            this.TbHero.localPosition = tabBaseSectTailPos;
            if (this.mHeroIcon.HeroID == 0) {
                tabBaseSectTailPos += new Vector3(0.0f, -30.0f, 0.0f);
            }
            else {
                tabBaseSectTailPos = GetSectTailPos(this.TbHero);
            }
            this.TbFleet.localPosition = tabBaseSectTailPos;
        }
    }

    /// <summary>
    /// Fills the fleet slots and status, time and load labels from the selected assist record; when
    /// the record is missing, status stays 0 and all slots stay hidden.
    /// </summary>
    private void ToUpdateFleet_now()
    {
        M3FleetScout[] t2_list = this.TeRoot.GetTab();
        int t2_row = 0;
        int t2_len = t2_list.Length;
        // Every ship slot from index 1 is hidden first so slots from a previous Build do not
        // linger; ships with id 0 are skipped and stay hidden.
        for (t2_row = 1; t2_row < t2_len; t2_row++) {
            ScoutFleetList.SetScoutCtrl(t2_list[t2_row], false);
        }

        int t2_mtimeLocal = 0;
        int t2_mtimeRem = 0;
        int t2_byStatus = 0;
        int t2_now = xd_gameware.GetCurTime();
        Dictionary<ulong, TEAssistSCard> t2_map = AssistData.s_TEAssistDMap;
        if (this.SavedAssistSide == k_assist_a) {
            t2_map = AssistData.s_TEAssistAMap;
        }
        if (t2_map.ContainsKey(this.AutoAssistID)) {
            TEAssistSCard t2_assist = t2_map[this.AutoAssistID];
            t2_byStatus = t2_assist.byStatus7;
            // Elapsed time is total minus remaining: total 600, timeout at 1000 and now 800 give
            // 600 + 800 - 1000 = 400 seconds.
            t2_mtimeLocal = t2_assist.nTotalTime9 + t2_now - t2_assist.nTimeout8;
            t2_mtimeRem = t2_assist.nTimeout8 - t2_now;
            t2_len = t2_assist.TEShip.Length;
            for (t2_row = 0; t2_row < t2_len; t2_row++) {
                TECombatAShip t2_TEShip = t2_assist.TEShip[t2_row];
                if (t2_TEShip.wShipID1 == 0) {
                    continue;
                }
                // Ship index is offset by one into the slot list, so TEShip must not be longer
                // than the slot list minus one.
                M3FleetScout t2_fleet = t2_list[t2_row+1];
                ScoutFleetList.SetScoutCtrl(t2_fleet, true);
                t2_fleet.ToBuild_te(t2_TEShip);
            }
        }
        
        // Move and garrison show elapsed time; auxiliary shows a fixed caption; for any other
        // status biaoTiTime keeps whatever text it had before.
        if (t2_byStatus == (int)E_MARCH_STATUS.move || t2_byStatus == (int)E_MARCH_STATUS.garrison) {
            string t2_str1 = mb.GetLangByTag("costTime2");
            string t2_str2 = StringTime.getStringFromSecs(t2_mtimeLocal);
            this.biaoTiTime.text = string.Format(t2_str1, t2_str2);
        }
        else if (t2_byStatus == (int)E_MARCH_STATUS.auxiliary) {
            this.biaoTiTime.text = mb.GetLangByTag("coverFleet");
        }

        // The load label is always hidden in the assist dialog.
        M3CC_LABEL.SetTeLabelInst(this.biaoTiLoad, false);

        string t2_status_s = MarchTeStatus.GetMarchStatus(t2_byStatus);
        this.biaoTiStatus.text = mb.GetLangByTag(t2_status_s);
        // The status text is looked up even for status 0, but the label is shown only for a
        // positive status.
        M3CC_LABEL.SetTeLabelInst(this.biaoTiStatus, t2_byStatus > 0);
    }

    /// <summary>
    /// DestroyFrameCall is registered through SetOnTEAssistRst before the request is sent.
    /// </summary>
    private void M3UI_onBackCoverHandler(GameObject go) {
        AssistData.SetOnTEAssistRst(DestroyFrameCall);
        AssistData.ReqTEAssist(this.AutoAssistID, 2);
    }
    
    private void M3UI_onDoCoverHandler(GameObject go) {
        AssistData.SetOnTEAssistRst(DestroyFrameCall);
        // Code 4 is used when this record matches the player's qwAssistID104, and code 3
        // otherwise, in step with the button caption set in ToPutPosition.
        if (this.AutoAssistID == ChaID.sData.qwAssistID104) {
            AssistData.ReqTEAssist(this.AutoAssistID, 4);
        }
        else {
            AssistData.ReqTEAssist(this.AutoAssistID, 3);
        }
    }
    
    /// <summary>
    /// Static so it can be registered with AssistData; it destroys this dialog type through
    /// M3UI2DParent.
    /// </summary>
    public static void DestroyFrameCall() {
        M3UI2DParent.DestroyDialogFrame<M3UIScoutAssist>();
    }
    
    /// <summary>
    /// Opens the hero intro at DEPTH_TOP4 for the clicked icon; clicks on objects without
    /// M3HeroIcon are ignored.
    /// </summary>
    private static void M3UI_onHeroIntroHandler(GameObject go) {
        M3HeroIcon tc_ctrl = go.GetComponent<M3HeroIcon>();
        if (tc_ctrl == null) {
            return;
        }
        float t2_depth = M3UI2DParent.DEPTH_TOP4;
        tc_ctrl.M3UI_X1_DOIntro(t2_depth);
    }
}

/// <summary>
/// Shows one combat march from CombatData.s_TeCombatAMap for CombatTEID, adding a resource section
/// for collecting marches and a load line with a hero bonus.
/// </summary>
public class M3UIScoutTe : M3UIDialogFrame
{
    public GrabTeList TeGrab;
    public ScoutFleetList TeRoot;
    
    public Transform tabGrab;
    public Transform tabFleet;
    public Transform tabHero;
    public GameObject heroGE;
    
    public UILabel biaoTiTab1;
    public UILabel biaoTiTab2;
    public UILabel biaoTiGrab;
    public UILabel biaoTiHero;
    public UILabel biaoTiStatus;
    public UILabel biaoTiTime;
    public UILabel biaoTiLoad;
    
    private M3UIBoard boardUI;
    public M3SV_cr TeSV;
    public M3UIScrollObjects TeScroll;

    private IconAtlasList STabAtlas;
    private M3HeroIcon mHeroIcon;
    
    /// <summary>
    /// Key into s_TeCombatAMap, set through CombatTEID before Build; a missing key leaves status 0,
    /// hides every ship and shows no hero.
    /// </summary>
    private ulong AutoTEID;
    private TabFader SFader = new TabFader();
    private Vector3 SavedFleetPos = Vector3.zero;
    private Vector3 SDepth = new Vector3(50.0f, 0.0f, 0.0f);

    
    public ulong CombatTEID {
        get {
            return this.AutoTEID;
        }
        set {
            this.AutoTEID = value;
        }
    }

    private void Awake() {
        this.Init();
    }
    
    /// <summary>
    /// TeGrab is initialised before Build can fill it in ToSetGrabDesc. The board, atlas and icon
    /// order follows the same dependencies as the assist dialog.
    /// </summary>
    private void Init() {
        this.InitTabBoard();
        this.InitTabAtlas();
        this.InitTabHeroIcon();
        this.SFader.Init(this.gameObject);
        this.TeSV.Init(19);
        this.TeScroll.Init();
        this.InitTabBiaoTi();
        this.TeGrab.Init();
        this.FleetInit_now();
    }
    
    private void InitTabAtlas()
    {
        GameObject resGO = M3CC_LABEL.LoadUI("Icon/HeroIconAtlas");
        if (resGO == null) {
            return;
        }
        GameObject imgGO = NGUITools.AddChild(this.tabHero.gameObject, resGO);
        imgGO.name = "IconAtlas";
        this.STabAtlas = imgGO.GetComponent<IconAtlasList>();
    }
    
    private void InitTabHeroIcon()
    {
        GameObject resGO = M3CC_LABEL.LoadUI("preload/M3HeroIcon");
        if (resGO == null) {
            return;
        }
        GameObject imgGO = NGUITools.AddChild(this.heroGE, resGO);
        imgGO.name = "HeroIcon";
        UIEventListener.Get(imgGO).onClick = M3UI_onHeroIntroHandler;
        Transform imgTs = imgGO.transform;
        imgTs.localPosition = new Vector3(30.0f, 0.0f, 0.0f);
        this.mHeroIcon = imgGO.GetComponent<M3HeroIcon>();
        this.mHeroIcon.BindAtlas(this.STabAtlas);
        this.mHeroIcon.Init();
    }
    
    private void InitTabBoard() {
        GameObject resGO = M3CC_LABEL.LoadUI("board/M3UIBoard");
        if (resGO == null) {
            return;
        }
        GameObject boardGO = NGUITools.AddChild(this.gameObject, resGO);
        boardGO.name = "M3UIBoard";
        this.boardUI = boardGO.GetComponent<M3UIBoard>();
        UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
    }
    
    private void InitTabBiaoTi() {
        if (this.boardUI == null) {
            return;
        }
        M3CC_LABEL.SetTeLabelScale(this.boardUI.biaoTi, M3CC_LABEL.FONT_TABLABEL);
        this.boardUI.biaoTi.text = mb.GetLangByTag("fleetInfoTitle1");
        //
        M3CC_LABEL.SetTeLabelScale(this.biaoTiTab1, M3CC_LABEL.FONT_HEAD_002);
        this.biaoTiTab1.text = mb.GetLangByTag("fleetInfoTitle2");
        this.biaoTiGrab.text = mb.GetLangByTag("fight_content_resource_info");
        M3CC_LABEL.SetTeLabelScale(this.biaoTiGrab, M3CC_LABEL.FONT_TABLABEL);
        this.biaoTiTab2.text = mb.GetLangByTag("fleetInfoTitle1");
        M3CC_LABEL.SetTeLabelScale(this.biaoTiTab2, M3CC_LABEL.FONT_TABLABEL);
        this.biaoTiHero.text = mb.GetLangByTag("mainHero2");
        M3CC_LABEL.SetTeLabelScale(this.biaoTiHero, M3CC_LABEL.FONT_TABLABEL);
        //
        M3CC_LABEL.SetTeLabelScale(this.biaoTiStatus, M3CC_LABEL.FONT_STATUS);
        M3CC_LABEL.SetTeLabelScale(this.biaoTiTime, M3CC_LABEL.FONT_STATUS);
        M3CC_LABEL.SetTeLabelScale(this.biaoTiLoad, M3CC_LABEL.FONT_STATUS);
    }
    
    /// <summary>
    /// Captures tabFleet's prefab position, later used as the default anchor for the hero section
    /// and fleet.
    /// </summary>
    private void FleetInit_now() {
        float[] t2_cols = new float[] {80.0f, -80.0f};
        float t2_row = -120.0f;
        
        this.TeRoot.Init();
        this.TeRoot.ToSetCols(ref t2_cols, t2_row);
        this.SavedFleetPos = this.tabFleet.localPosition;
    }
    
    private void M3UI_onCloseGUI(GameObject go) {
        M3CC_LABEL.PlayCloseSound();
        M3GameTe.TouchProtect(true);
        this.SFader.SetOnFinished(this.DismissPanel, true);
        this.SFader.AddOnFinished(M3GameTe.TouchProtect_dis, true);
        M3CC_LABEL.ForceFadeOut(ref this.SFader);
    }
    
    private static void M3UI_onHeroIntroHandler(GameObject go) {
        M3HeroIcon tc_ctrl = go.GetComponent<M3HeroIcon>();
        if (tc_ctrl == null) {
            return;
        }
        float t2_depth = M3UI2DParent.DEPTH_TOP4;
        tc_ctrl.M3UI_X1_DOIntro(t2_depth);
    }
    
    /// <summary>
    /// ToSetGrabDesc and ToUpdateFleet_now run before ToPutPosition because that method relies on
    /// tabHero having been placed under the grab list for collecting marches.
    /// </summary>
    public void Build() {
        this.TeScroll.ResetPosition(false);
        this.ToBuildHeroIcon();
        this.ToSetGrabDesc();
        this.ToUpdateFleet_now();
        this.ToPutPosition();
    }
    
    public void M3UI_DOUpdateFader() {
        M3CC_LABEL.ForceFadeTo(ref this.SFader);
    }
    
    /// <summary>
    /// Shows the grab section only for collect status. It fills grab items from index 1 up to the
    /// RobsGold length, so RobsGold must not be longer than the grab list.
    /// </summary>
    private void ToSetGrabDesc() {
        Dictionary<ulong, TECombatASCard> t2_map = CombatData.s_TeCombatAMap;
        if (!t2_map.ContainsKey(this.AutoTEID)) {
            return;
        }
        TECombatASCard t2_te = CombatData.s_TeCombatAMap[this.AutoTEID];
        if (t2_te.byStatus6 == (int)E_MARCH_STATUS.collect) {
            M3CC_LABEL.SetButtonIcon(this.tabGrab.gameObject, true);
            int[] RobsGold = t2_te.RobsGold;
            M3GrabItem[] t2_list = this.TeGrab.GetTab();
            int t2_len = RobsGold.Length;
            for (int t2_row = 1; t2_row < t2_len; t2_row++) {
                // Each item gets its row index and the whole RobsGold array.
                t2_list[t2_row].ToBuild_fight_te(t2_row, ref RobsGold);
            }
        }
        else {
            M3CC_LABEL.SetButtonIcon(this.tabGrab.gameObject, false);
        }
    }
    
    /// <summary>
    /// Same placement as the assist dialog: 40 units below the hero title and 50 to the right, with
    /// a hero only if heroData[0] is in explore_hero_map.
    /// </summary>
    private void ToBuildHeroIcon() {
        float t2_offsetX = -30f;
        float t2_offsetH = -20.0f;
        float t2_sectX = t2_offsetX + t2_offsetH*0.5f;
        Transform tab3Ts = this.biaoTiHero.transform;
        Vector3 tab3Pos = tab3Ts.localPosition;
        tab3Pos += new Vector3(0.0f, t2_sectX, 0.0f);
        
        Dictionary<ulong, TECombatASCard> t2_map = CombatData.s_TeCombatAMap;
        Transform tab3HeroIconTs = this.heroGE.transform;
        this.mHeroIcon.HeroID = 0;
        bool has_hero = false;
        if (t2_map.ContainsKey(this.AutoTEID)) {
            TECombatASCard t2_te = t2_map[this.AutoTEID];
            int t2_len = t2_te.heroData.Length;
            if (t2_len > 0) {
                has_hero = mb_explore_sp.explore_hero_map.ContainsKey(t2_te.heroData[0]);
                if (has_hero) {
                    tab3HeroIconTs.localPosition = tab3Pos + SDepth;
                    this.mHeroIcon.HeroID = t2_te.heroData[0];
                    this.mHeroIcon.heroData = t2_te.heroData;
                    this.mHeroIcon.ToBuild();
                }
            }
            M3CC_LABEL.SetButtonIcon(this.heroGE, t2_len == 7);
        }
        if (!has_hero) {
            tab3HeroIconTs.localPosition = Vector3.zero;
            M3CC_LABEL.SetButtonIcon(this.heroGE, false);
            string t2_str1 = mb.GetLangByTag("mainHero2");
            string t2_str2 = mb.GetLangByTag("fight_content_null");
            this.biaoTiHero.text = string.Format("{0}{1}", t2_str1, t2_str2);
        }
    }
    
    /// <summary>
    /// Besides ships and status, it computes the load label from nTruckNum and the first hero's
    /// overload bonus, and places tabHero below the grab list when collecting.
    /// </summary>
    private void ToUpdateFleet_now()
    {
        M3FleetScout[] t2_list = this.TeRoot.GetTab();
        int t2_row = 0;
        int t2_len = t2_list.Length;
        for (t2_row = 1; t2_row < t2_len; t2_row++) {
            ScoutFleetList.SetScoutCtrl(t2_list[t2_row], false);
        }

        int t2_mtimeLocal = 0;
        int t2_mtimeRem = 0;
        int t2_load = 0;
        int t2_totalLoad = 0;
        int t2_byStatus = 0;
        int t2_now = xd_gameware.GetCurTime();
        Dictionary<ulong, TECombatASCard> t2_map = CombatData.s_TeCombatAMap;
        if (t2_map.ContainsKey(this.AutoTEID)) {
            TECombatASCard t2_te = t2_map[this.AutoTEID];
            t2_byStatus = t2_te.byStatus6;
            // Elapsed time is cost minus remaining, e.g. cost 300, timeout 900 and now 700 give
            // 300 + 700 - 900 = 100 seconds.
            t2_mtimeLocal = t2_te.nCostTime8 + t2_now - t2_te.nTimeout7;
            t2_mtimeRem = t2_te.nTimeout7 - t2_now;
            // The bonus is treated as a percentage of nTruckNum and rounded up: an overload of 15
            // on 1000 trucks gives ceil(0.15 * 1000) = 150. Without a hero it is 0.
            int t2_overLoad = t2_te.heroData.Length > 0 ? HeroSData.GetHeroOverload_UpVal(t2_te.heroData[0]) : 0;
            float t2_overLoad2 = t2_overLoad * 0.01f;
            t2_totalLoad = Mathf.CeilToInt(t2_overLoad2*t2_te.nTruckNum);
            t2_load = t2_te.nTruckNum;
            t2_len = t2_te.TEShip.Length;
            for (t2_row = 0; t2_row < t2_len; t2_row++) {
                TECombatAShip t2_TEShip = t2_te.TEShip[t2_row];
                if (t2_TEShip.wShipID1 == 0) {
                    continue;
                }
                M3FleetScout t2_fleet = t2_list[t2_row+1];
                ScoutFleetList.SetScoutCtrl(t2_fleet, true);
                t2_fleet.ToBuild_te(t2_TEShip);
            }
        }
        
        // A collecting march puts the hero section under the grab list's measured offset, 7 units
        // lower; other statuses use the saved fleet position.
        if (t2_byStatus == (int)E_MARCH_STATUS.collect) {
            Vector3 t2_pos = this.tabGrab.localPosition;
            t2_pos += this.TeGrab.GetBasedOnPos();
            t2_pos += new Vector3(0.0f, -7f, 0.0f);
            this.tabHero.localPosition = t2_pos;
        }
        else {
            this.tabHero.localPosition = this.SavedFleetPos;
        }
        
        if (t2_byStatus == (int)E_MARCH_STATUS.move || t2_byStatus == (int)E_MARCH_STATUS.collect || t2_byStatus == (int)E_MARCH_STATUS.garrison) {
            string t2_str1 = mb.GetLangByTag("costTime2");
            string t2_str2 = StringTime.getStringFromSecs(t2_mtimeLocal);
            this.biaoTiTime.text = string.Format(t2_str1, t2_str2);
        }
        else if (t2_byStatus == (int)E_MARCH_STATUS.attack) {
            string t2_str1 = mb.GetLangByTag("costTime1");
            string t2_str2 = StringTime.getStringFromSecs(t2_mtimeRem);
            this.biaoTiTime.text = string.Format(t2_str1, t2_str2);
        }
        else if (t2_byStatus == (int)E_MARCH_STATUS.auxiliary) {
            this.biaoTiTime.text = mb.GetLangByTag("coverFleet");
        }

        string t2_str1_1 = mb.GetLangByTag("limitLoad");
        string t2_str2_1 = Currency.getCurrencyFormat(t2_load);
        // With a zero bonus, only the base load is formatted; otherwise a second NGUI
        // colour-tagged placeholder {1} is appended to the same template for the bonus.
        if (t2_totalLoad == 0) {
            this.biaoTiLoad.text = string.Format(t2_str1_1, t2_str2_1);
        }
        else {
            string t2_str1_2 = t2_str1_1 + "+[00DD00]{1}[-]";
            string t2_str2_2 = Currency.getCurrencyFormat(t2_totalLoad);
            this.biaoTiLoad.text = string.Format(t2_str1_2, t2_str2_1, t2_str2_2);
        }

        string t2_status_s = MarchTeStatus.GetMarchStatus(t2_byStatus);
        this.biaoTiStatus.text = mb.GetLangByTag(t2_status_s);
        M3CC_LABEL.SetTeLabelInst(this.biaoTiStatus, t2_byStatus > 0);
    }

    private Vector3 GetSectTailPos(Transform Ts) {
        Vector3 localPos = Ts.localPosition;
        Bounds t2_bounds = NGUIMath.CalculateRelativeWidgetBounds(Ts);
        Vector3 t2_scale = Ts.localScale;
        t2_bounds.min = Vector3.Scale(t2_bounds.min, t2_scale);
        t2_bounds.max = Vector3.Scale(t2_bounds.max, t2_scale);
        localPos += new Vector3(0.0f, -t2_bounds.size.y-10.0f, 0.0f);
        return localPos;
    }
    
    /// <summary>
    /// Anchors the fleet under the hero section. It keeps tabHero's collect position set earlier,
    /// and otherwise resets tabHero to the saved fleet position when the record exists.
    /// </summary>
    private void ToPutPosition() {
        Vector3 tabRec = this.SavedFleetPos;
        Dictionary<ulong, TECombatASCard> t2_map = CombatData.s_TeCombatAMap;
        if (t2_map.ContainsKey(this.AutoTEID)) {
            TECombatASCard t2_te = t2_map[this.AutoTEID];
            if (t2_te.byStatus6 == (int)E_MARCH_STATUS.collect) {
                tabRec = this.tabHero.localPosition;
            }
            else {
                this.tabHero.localPosition = this.SavedFleetPos;
            }
        }
        // With no hero, the fleet sits 30 units below the anchor; with a hero, it goes under
        // tabHero's measured tail.
        if (this.mHeroIcon.HeroID == 0) {
            tabRec += new Vector3(0.0f, -30.0f, 0.0f);
        }
        else {
            tabRec = GetSectTailPos(this.tabHero);
        }
        
        this.tabFleet.localPosition = tabRec;
    }
}

/// <summary>
/// Pop-up listing a level's defense ships. It scales in GE and fades MaskGE, and Build_gamelvl
/// fills slots straight from M3CC_CHECKPOINT.s_Scout.
/// </summary>
public class M3UIScoutlvl : M3UIDialogFrame
{
    public ScoutFleetList tabRoot;

    public GameObject closeButton;
    public UILabel biaoTi;
    public GameObject GE;
    public GameObject MaskGE;
    /// <summary>
    /// The scaler drives the panel GE while the fader drives MaskGE. Both are started together on
    /// close, and only the scaler carries the finish callbacks.
    /// </summary>
    private TabScaler SScaler = new TabScaler();
    private TabFader SFader = new TabFader();
    
    private void Awake() {
        this.Init();
    }
    
    /// <summary>
    /// Slot columns here are -110 and 50 with row -110. The close button is wired last.
    /// </summary>
    private void Init() {
        this.SScaler.Init(GE);
        SFader.Init(this.MaskGE);
        this.InitTabBiaoTi();
        
        float[] t2_cols = new float[] {-110f, 50f};
        float t2_row = -110.0f;
        this.tabRoot.Init();
        this.tabRoot.ToSetCols(ref t2_cols, t2_row);
        UIEventListener.Get(this.closeButton).onClick = M3UI_onCloseHandler;
    }
    
    private void InitTabBiaoTi() {
        M3CC_LABEL.SetTeLabelScale(this.biaoTi, M3CC_LABEL.FONT_HEAD_002);
        this.biaoTi.text = mb.GetLangByTag("alliance_challenge_enemy_info");
    }
    
    /// <summary>
    /// Touch is released and the panel dismissed when the scale-out finishes; the mask fade-out
    /// runs alongside it.
    /// </summary>
    private void M3UI_onCloseHandler(GameObject go) {
        M3CC_LABEL.PlayCloseSound();
        M3GameTe.TouchProtect(true);
        this.SScaler.AddOnFinished(M3GameTe.TouchProtect_dis, true);
        this.SScaler.AddOnFinished(this.DismissPanel, true);
        M3CC_LABEL.ForceScaleOut(this.SScaler);
        M3CC_LABEL.ForceFadeOut(ref this.SFader);
    }
    
    public void M3UI_DOUpdateScaleTo() {
        M3CC_LABEL.ForceScaleTo(this.SScaler);
    }
    
    public void M3UI_DOUpdateFadeTo() {
        M3CC_LABEL.ForceFadeTo(ref this.SFader);
    }
    
    /// <summary>
    /// Reads M3CC_CHECKPOINT.s_Scout right after CHECKPOINT_Scout(sID), hiding slots from index 1
    /// first.
    /// </summary>
    public void Build_gamelvl(int sID) {
        M3CC_CHECKPOINT.CHECKPOINT_Scout(sID);
        
        M3FleetScout[] t2_list = this.tabRoot.GetTab();
        int t2_row = 0;
        int t2_len = t2_list.Length;
        for (t2_row = 1; t2_row < t2_len; t2_row++) {
            ScoutFleetList.SetScoutCtrl(t2_list[t2_row], false);
        }
        
        SetDefense_gamelvl[] t2_map = M3CC_CHECKPOINT.s_Scout;
        t2_len = t2_map.Length;
        for (t2_row = 0; t2_row < t2_len; t2_row++) {
            SetDefense_gamelvl t2_se = t2_map[t2_row];
            // byPos indexes the slot list directly, with no +1 offset, so it must fall within the
            // slot list's bounds.
            M3FleetScout t2_fleet = t2_list[t2_se.byPos];
            ScoutFleetList.SetScoutCtrl(t2_fleet, true);
            t2_fleet.ToBuild_gamelvl(t2_se);
        }
    }
}

/// <summary>
/// Plain record of four integer fields with no behaviour of its own.
/// </summary>
public class ScoutDefense_pvp
{
    public int byPos;
    public int wShipID;
    public int byAnti;
    public int num;
}

/// <summary>
/// Holds a seven-entry hero array, the same length the hero icon code checks before enabling the
/// hero button.
/// </summary>
public class ScoutDefense_hero
{
    public int[] heroData = new int[7];
}
