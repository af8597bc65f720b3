/*
 * Builds the in-game NGUI panels under this object and keeps the player's shared counters in
 * ChaID.sData moving over time. Awake creates one xd_timer and instantiates each panel prefab from
 * Resources, storing the components in static fields that the helpers below read. Start then arms
 * self-renewing timer entries for resource growth, energy, deck and server time, whose handles sit
 * in the static te_t fields so each restart can cancel the previous entry first, and FixedUpdate
 * ticks that timer. The Deduct, Withdraw and SafeAdd methods change resources, gems, props and
 * ships from the config maps on mb, then usually call ForceUpdateData_now so the visible panels
 * catch up. The DOIdle and ToWorldMap methods move panels between foreground and background when
 * the scene or server changes.
 */
using System;
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using ArabicSupport ;

public class M3GameTe : MonoBehaviour
{
    /// <summary>
    /// Handles for the timer jobs below. Before a job is re-added, the old handle is cancelled with
    /// DelTe and the field is set to null here, because DelTe cannot clear the caller's field.
    /// </summary>
    private static te_t mEnergyTe = null;
    private static te_t mGoldGrowTe = null;
    private static te_t mGC = null;
    private static te_t mServerTe = null;
    private static te_t mDeckTe = null;

    /// <summary>
    /// Sound channel id used by both InitMusic and StopMusic_now, so stopping targets the same
    /// sound that was faded in.
    /// </summary>
    static public int S_MusicID = 0;
    /// <summary>
    /// Absolute deadlines, in GetCurTime units, for the next energy or deck point.
    /// StatsEnergyRT_now and StatsDeckRT_now set them from the stored remaining ticks, and the
    /// timer callbacks move them forward.
    /// </summary>
    static public int EnergyEndTimeSecs = 0;
    static public int DeckEndTimeSecs = 0;

    /// <summary>
    /// Prefab names under Resources/Ui, read by index in LoadUI. Each Init* method passes a fixed
    /// index, so reordering this array changes which prefab each panel loads.
    /// </summary>
    private static string[] UIStrs =
    {
        "M3UIGame", "M3InfoBar", "M3UISearch", "M3UIMicro", "M3Dummy","M3GiftShake"
    };

    /// <summary>
    /// Panel components created in Init. They stay null until Awake has run and become null again
    /// after M3UI_DOSetMainUI_clear, which is why many helpers test them before use.
    /// </summary>
    static public M3UIGame gameUI;
    static public M3InfoBar infoUI;
    static public M3UIMicro microUI;
    static public M3Dummy dummyUI;
    static public M3UISearch locaUI;
    static public M3UIGuide guideUI;
    static public M3GiftShake shakeUI;
    /// <summary>
    /// The single timer behind every AddTe; while it is null, AddTe schedules nothing and ticks do
    /// nothing.
    /// </summary>
    static private xd_timer m_timer;

    void Awake()
    {
        Init();
    }

    void Init()
    {
        // The timer is created before anything else, because AddTe returns without scheduling
        // while m_timer is null.
        InitTimer();

        // Panels are created in this fixed order as children of this object. Guide setup runs last
        // because it reads guide state and may add its own panel after the main ones.
        InitSearchUI();
        InitBantorUI();
        InitGameUI();
        InitMicroUI();
        InitShakeUI();
        InitDummyUI();

        InitEffect();

        InitGuideUI();
    }

    static GameObject LoadUI(int id)
    {
        // For id 0 this builds the path "Ui/M3UIGame". An id outside 0..5 throws, and a missing
        // prefab gives null from the as cast.
        string szPath = "Ui/" + UIStrs[id];
        return Resources.Load(szPath) as GameObject;
    }

    void InitGameUI()
    {
        GameObject obj = LoadUI(0);
        // NGUITools.AddChild instantiates the prefab under this GameObject, and the clone is then
        // renamed to the fixed panel name.
        GameObject gui = NGUITools.AddChild(gameObject, obj);
        gui.name = "M3UIGame";

        gameUI = GCBetter.X_GetComponent<M3UIGame>(gui);
    }

    void InitBantorUI()
    {
        GameObject obj = LoadUI(1);
        GameObject gui = NGUITools.AddChild(gameObject, obj);
        gui.name = "M3InfoBar";

        infoUI = GCBetter.X_GetComponent<M3InfoBar>(gui);
    }

    void InitSearchUI()
    {
        GameObject obj = LoadUI(2);
        GameObject gui = NGUITools.AddChild(gameObject, obj);
        gui.name = "M3UISearch";

        locaUI = GCBetter.X_GetComponent<M3UISearch>(gui);
        // The search panel starts in the background; ToWorldMap, DOIdleDone and DOIdleFromState
        // raise it later.
        locaUI.FadeInBackground();
    }

    void InitMicroUI()
    {
        GameObject obj = LoadUI(3);
        GameObject gui = NGUITools.AddChild(gameObject, obj);
        gui.name = "M3UIMicro";

        microUI = GCBetter.X_GetComponent<M3UIMicro>(gui);
        microUI.Init() ;
    }
    void InitDummyUI()
    {
        GameObject obj = LoadUI(4);
        GameObject gui = NGUITools.AddChild(gameObject, obj);
        gui.name = "M3Dummy";

        dummyUI = GCBetter.X_GetComponent<M3Dummy>(gui);
        // The dummy panel also starts in the background; TouchProtect(true) raises it to
        // DEPTH_TOP7.
        dummyUI.FadeInBackground();
    }

    void InitShakeUI()
    {
        GameObject obj = LoadUI(5);
        GameObject gui = NGUITools.AddChild(gameObject, obj);
        gui.name = "M3GiftShake";

        shakeUI = GCBetter.X_GetComponent<M3GiftShake>(gui);
    }

    void CanBeOpenGuideUI()
    {
		// With no saved guide point there is nothing to resume, so no guide panel is made on this
		// path.
		string guide_point = GuideData.GetGuidePoint ();
		if (string.IsNullOrEmpty(guide_point)) 
		{
            return;
		} 

		// Guide state is reset and pointed at the saved point with hint 0 before DOGotcur is asked
		// for the current step. A null step leaves guideUI unset for the newbie path to handle.
		GuideData.mb_guide_app_init ();
		GuideData.k_GUIDE_POINT = guide_point ;
		GuideData.k_GUIDE_HINT = 0 ;
		
		if (GuideData.DOGotcur () == null) 
		{
            return;
		}

        GameObject GuideObj = M3CC_LABEL.LoadUI("M3UIGuide");
        GameObject GuideObj_add = NGUITools.AddChild(gameObject, GuideObj);
        GuideObj_add.name = "M3UIGuide";

        guideUI = GCBetter.X_GetComponent<M3UIGuide>(GuideObj_add);
        // Border highlights are cleared before DOGuideGotPoint shows the step on the newly created
        // panel.
        GuideSeries.GotoBorderCancel();
        GuideSeries.GotoGuideClickBorderFalse();
        GuideData.DOGuideGotPoint ();
    }

    void InitGuideUI()
    {
        // Config value 86 (default 0) equal to 1 enables resuming the saved guide. The newbie
        // setup below runs in every case and creates the panel only if this branch did not.
        int k64 = (int)xd_gameware.GetCmndef(86, 0f) ;
        if (k64 == 1) 
		{
            CanBeOpenGuideUI();
        }

        CanBeOpenNewbieGUI();
    }

    void CanBeOpenNewbieGUI()
    {
        // When there is no saved point, or no current step for it, the app map is emptied. The
        // point and hint are still written, and both newbie inits still run.
        string guide_point = GuideData.GetGuidePoint ();
        if (string.IsNullOrEmpty(guide_point)){
            GuideData.guide_app_map.Clear();
        }

        GuideData.k_GUIDE_POINT = guide_point ;
        GuideData.k_GUIDE_HINT = 0 ;
        
        if (GuideData.DOGotcur () == null) 
        {
            GuideData.guide_app_map.Clear();
        } 

        GuideData.mb_newbie_hint_init ();
        GuideData.mb_newbie_app_init ();

        // The panel made by CanBeOpenGuideUI is reused when present, so at most one guide panel
        // comes from these two paths. A panel created here starts in the background.
        if (guideUI == null) 
        {
            GameObject GuideObj = M3CC_LABEL.LoadUI("M3UIGuide");
            GameObject GuideObj_add = NGUITools.AddChild(gameObject, GuideObj);
            GuideObj_add.name = "M3UIGuide";
            guideUI = GCBetter.X_GetComponent<M3UIGuide>(GuideObj_add);
            guideUI.FadeInBackground();
        }
    }

    static public void InitEffect()
    {
        M3CC_zd.Init();   
    }

    static public void InitTimer()
    {
        // Replaces any earlier timer instance, so entries added to the previous one are no longer
        // ticked.
        m_timer = new xd_timer();
        m_timer.init();
    }

    static public bool isTimerNull()
    {
        return m_timer == null;
    }
    // Use this for initialization
    void Start()
    {
        // Start runs after this object's Awake, so the panels exist by now. Timers and tip data
        // are set first, then the panels fade in, and the server-time tick is armed last.
        ToStatsMineTe();
        ToStatsMicro_Tips();
        ToStatsMicro_BUFF();

        // Unloads unused assets and forces a collection once at startup; the argument is not used.
        GC_callback(0);
        StatsEnergyRT_now();
        // Arms the deck timer against the current DeckEndTimeSecs. StatsDeckRT_now is the path
        // that first rebuilds that deadline from the stored remainder.
        ToStatsDeckRT();
        
        gameUI.FadeTo();
        microUI.FadeTo();
        shakeUI.FadeTo();
        M3UIGame.ToSetGameChatLast();
        ToBeGetSmpData() ;
        InitMusic() ;
        ToStatsServerTime() ;
    }
    
    private static void ToBeGetSmpData()
    {
        // The request runs only when s_GetSmpState is 1. The flag is cleared first, so a second
        // call does not request again.
        if (M3AreaRoot.s_GetSmpState == 1) 
        {
            M3AreaRoot.s_GetSmpState = 0 ;
            UpgradeData.ReqGetSmpData_now() ;    
        }
    }
    
    #region 背景音乐
    public static void InitMusic()
    {
        // Music is skipped when the setting reads 0. Otherwise entry 1 of mb.sound_map gives the
        // file, loaded from Sound/<szPath>. That entry is read without a ContainsKey check, so it
        // must exist.
        string musicKey = "settings:music" ;
        int nOpen = SettingsData.GetSettingsOpen(musicKey) ;
        if (nOpen == 0) {
            return ;
        }
        
        mb_sound sData = (mb_sound)mb.sound_map[1] ;
        string szPath = string.Format("Sound/{0}", sData.szPath);
        SoundSpawner.FadeToSound(M3GameTe.S_MusicID,szPath);
    }

    public static void StopMusic_now()
    {
        SoundSpawner.StopSound(M3GameTe.S_MusicID);
    }
    #endregion
    
    #region 服务器时间
    static public void ToStatsServerTime()
    {
        // Cancelling the previous entry first means repeated calls keep a single pending tick
        // instead of stacking several.
        if(mServerTe != null){
            DelTe(mServerTe) ;
            mServerTe = null ;
        }

        te_pt te_tick = new te_pt(ServerTick_callback) ;
        // The float literal selects the time-based AddTe overload; an int literal would select the
        // frame-based one.
        AddTe(te_tick, 60f, ref mServerTe) ;
    }

    static private void ServerTick_callback(int d)
    {
        // Adds the same 60 the timer waited to the cached server tick, refreshes the views that
        // depend on it, and re-arms itself for the next 60.
        ChaID.sData.nServerTick81 += 60;

        M3TimeIntro.StatsTickOnTimer();
        M3UIGame.Game_SetServerTimeOnTimer();
        ToStatsServerTime();
    }

    /// <summary>
    /// Refreshes the same time displays plus the gift and ad states. It then restarts the 60 wait
    /// from this moment, so the next automatic tick comes a full period after this call.
    /// </summary>
    static public void ToStatsSvrTickConn()
    {
        M3TimeIntro.StatsTickOnTimer();
        M3GiftShake.StatsGiftShadeUpdate();
        M3GiftShake.StatsGoogleADUpdate() ;
        M3UIGame.Game_SetServerTimeOnTimer();
        ToStatsServerTime() ;
    }

    #endregion

    #region flighyDeck
    static public void StatsDeckRT_now()
    {
        // Turns the stored remaining ticks into an absolute deadline. With GetCurTime at 1000 and
        // a remainder of 250, DeckEndTimeSecs becomes 1250.
        int nTimer = xd_gameware.GetCurTime();
        int nCltTick = (int)ChaID.sData.nDeckLastTick121;
        DeckEndTimeSecs = nTimer + nCltTick;

        ToStatsDeckRT();
    }
    static private void ToStatsDeckRT()
    {
        // A check every 1 unit is armed only while the deck is below wDeck119. At or above the
        // maximum no entry is added, and the chain stays stopped until this method is called
        // again.
        if(mDeckTe != null){
            DelTe(mDeckTe) ;
            mDeckTe = null ;
        }
        
        int nDeckMax = (int)ChaID.sData.wDeck119;
        int nDeck = (int)ChaID.sData.wDeckRT120;

        bool bNeed = (nDeck < nDeckMax);
        if (bNeed) {
            te_pt te_tick = new te_pt(FlightDeckTe_callback);
            AddTe(te_tick, 1f, ref mDeckTe);
        }
    }

    static private void FlightDeckTe_callback(int d)
    {
        int nTimer = xd_gameware.GetCurTime();
        int nDeckMax = (int)ChaID.sData.wDeck119;
        int nDeck = (int)ChaID.sData.wDeckRT120;

        // One point is granted once the deadline has passed, and the lateness is charged to the
        // next period. With deadline 1000, now 1004 and interval 600, the stored remainder becomes
        // 596 and the deadline moves to 1596.
        if (DeckEndTimeSecs < nTimer)            
        {
            // The interval comes from config value 117, default 600.
            int nAddElapse = (int)xd_gameware.GetCmndef(117, 600.0f);//每次增加电量用的时间
            nDeck = Mathf.Min(nDeckMax, nDeck + 1);            
            ChaID.sData.wDeckRT120 = (ushort)nDeck;

            int nOverTime = nTimer - DeckEndTimeSecs;            
            ChaID.sData.nDeckLastTick121 = (uint)(nAddElapse - nOverTime);

            DeckEndTimeSecs += nAddElapse - nOverTime;
        }

        M3UIPlayer.StatsUpdateDeckOnTimer();
        // Re-arms only while the deck is still below its maximum; nDeck here already includes any
        // point granted above.
        if (nDeck < nDeckMax) {
            ToStatsDeckRT();
        }
    }
    #endregion

    #region Energy
    /// <summary>
    /// Same deadline conversion as the deck, using nEnergyLastTick6; it also arms the energy chain.
    /// </summary>
    static public void StatsEnergyRT_now()
    {
        int nTimer = xd_gameware.GetCurTime();
        int nCltTick = (int)ChaID.sData.nEnergyLastTick6;
        EnergyEndTimeSecs = nTimer + nCltTick;

        ToStatsEnergyRT();
    }
    static public void ToStatsEnergyRT()
    {
        if(mEnergyTe != null){
            DelTe(mEnergyTe) ;
            mEnergyTe = null ;
        }
        
        int nEnergyMax = (int)ChaID.sData.byEnergy5;
        int nEnergy = (int)ChaID.sData.byEnergyRT63;

        // The 1-unit energy check is armed only while byEnergyRT63 is below byEnergy5.
        bool bNeed = (nEnergy < nEnergyMax);
        if (bNeed) {
            te_pt te_tick = new te_pt(EnergyTe_callback);
            AddTe(te_tick, 1f, ref mEnergyTe);
        }
    }

    static private void EnergyTe_callback(int d)
    {
        int nTimer = xd_gameware.GetCurTime();
        int nEnergyMax = (int)ChaID.sData.byEnergy5;
        int nEnergy = (int)ChaID.sData.byEnergyRT63;

        if (EnergyEndTimeSecs < nTimer)            
        {
            // The interval defaults to 300 and is replaced by cmndef entry 33 when present.
            // Deduct_energy reads the same source when it restarts the countdown.
            int nAddElapse = 300;
            if (mb.cmndef_map.ContainsKey(33)) 
            {
                mb_cmndef s = (mb_cmndef)mb.cmndef_map[33];
                nAddElapse = (int)s.fVal;
            }

            nEnergy = Mathf.Min(nEnergyMax, nEnergy + 1);            
            ChaID.sData.byEnergyRT63 = (byte)nEnergy;

            // Example: with deadline 500, now 502 and interval 300, the stored remainder becomes
            // 298 and the new deadline is 798.
            int nOverTime = nTimer - EnergyEndTimeSecs;            
            ChaID.sData.nEnergyLastTick6 = (uint)(nAddElapse - nOverTime);            

            EnergyEndTimeSecs += nAddElapse - nOverTime;
            Game_UpdateEnergy_now();
        }

        // These panels refresh on every check, not only when a point is granted, so their
        // countdowns update each tick.
        M3UIPlayer.StatsUpdateEnergyOnTimer();
        M3UIChapter.StatsUpdateEnergyOnTimer();
        M3UIDefended.StatsUpdateEnergyOnTimer();
        if (nEnergy < nEnergyMax) {
            ToStatsEnergyRT();
        }        
    }
    #endregion

    #region GC
    public static void GC_callback(int d)
    {
        // Releases assets that nothing references any more, then forces a managed collection.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
    #endregion

    #region timer
    /// <summary>
    /// Both overloads do nothing while m_timer is null and leave t unchanged, so a caller that has
    /// just nulled its handle keeps null.
    /// </summary>
    static public void AddTe(te_pt f, float expireTick, ref te_t t, int d = 0)
    {
        if (null == m_timer) {
            return;
        }

        m_timer.add(f, expireTick, ref t, d);
    }

    /// <summary>
    /// Frame-count variant. Which overload runs depends only on whether the delay argument is an
    /// int or a float.
    /// </summary>
    static public void AddTe(te_pt f, int expireFrame, ref te_t t, int d = 0)
    {
        if (null == m_timer) {
            return;
        }

        m_timer.add(f, expireFrame, ref t, d);
    }

    /// <summary>
    /// Marks the entry as deleted and drops its callback so the timer will not call it. Assigning
    /// null to t changes only the local parameter, which is why callers null their own field
    /// afterwards.
    /// </summary>
    static public void DelTe(te_t t)
    {
        if (t != null)
        {
            t.del = true;
            t.func = null;
            t = null;
        }
    }
    #endregion

    #region clear

    static public void M3UI_DOSetTimer_clear()
    {
        // After this, every AddTe and tick is a no-op until InitTimer runs again.
        m_timer = null;
    }

    static public void M3UI_DOSetMainUI_clear()
    {
        // Clears the panel references so the null checks in the helpers skip them from now on.
        microUI = null;
        infoUI = null;
        gameUI = null;
        dummyUI = null;
        locaUI = null;
        guideUI = null;

    }
    #endregion
    #region RESOURCE_CHG 开始 资源改变
    public static void ToStatsMineTe()
    {
        // Cancels the pending growth tick, recomputes buff-based growth and refreshes the panels,
        // then schedules M3InfoBar.GameTe_callback 60 units later.
        if (mGoldGrowTe != null )
        {
            DelTe(mGoldGrowTe);
            mGoldGrowTe = null;
        }

        RESOURCE_GrowTe.RefreshBuffGrow();
        ForceUpdateData_now() ;
        te_pt te_tick = new te_pt(M3InfoBar.GameTe_callback);
        AddTe(te_tick, 60.0f, ref mGoldGrowTe);
    }

    /// <summary>
    /// Same rescheduling as ToStatsMineTe, but without recomputing growth or refreshing the panels.
    /// </summary>
    public static void UpdateTe()
    {
        if (mGoldGrowTe != null)
        {
            DelTe(mGoldGrowTe);
            mGoldGrowTe = null;
        }

        te_pt te_tick = new te_pt(M3InfoBar.GameTe_callback);
        AddTe(te_tick, 60.0f, ref mGoldGrowTe);
    }
    
    void FixedUpdate()
    {        
        // Ticks the shared timer on the physics step, so timer delays follow fixed updates rather
        // than rendered frames.
        if(null != m_timer){
            m_timer.tick();
        }
    }

    /// <summary>
    /// Lets other code tick the same shared timer outside FixedUpdate; each call advances it by one
    /// more tick.
    /// </summary>
    public static void GLUE_SafeTimer_tick()
    {
        if(null != m_timer){
            m_timer.tick();
        }
    }

    /// <summary>
    /// Arrays passed to these helpers use one layout: 0 gems, 1 metal, 2 oil, 3 silicon, 4 uranium,
    /// 5 gold, with at least six entries. This method ignores index 0 and adds without any lower
    /// bound.
    /// </summary>
    public static void SafeAddTo_rob(int[] sData_add)
    {
        int[] sData_now = new int[6];
        sData_now[0] = 0;
        sData_now[1] = (int)ChaID.sData.nMetal15;
        sData_now[2] = (int)ChaID.sData.nOil16;
        sData_now[3] = (int)ChaID.sData.nSilicon17;
        sData_now[4] = (int)ChaID.sData.nUranium18;
        sData_now[5] = (int)ChaID.sData.nGold14;
        
        for (int i = 1; i < 6; i++)
        {
            int nShow = sData_now[i] + sData_add[i];
            sData_now[i]= nShow;
        }
        
        ChaID.sData.nGold14 = (uint)sData_now[5];
        ChaID.sData.nMetal15 = (uint)sData_now[1];
        ChaID.sData.nOil16 = (uint)sData_now[2];
        ChaID.sData.nSilicon17 = (uint)sData_now[3];
        ChaID.sData.nUranium18 = (uint)sData_now[4];
    }

    /// <summary>
    /// Subtracts indices 1 to 5 and floors each result at 0, so gems are never touched and an
    /// overdraft only empties that resource. For example, metal 100 minus 150 leaves 0. The ref
    /// array is read but not changed.
    /// </summary>
    public static void SafeDeduct_mine(ref int[] sData_minus)
    {
        int[] sData_now = new int[6];
        sData_now[0] = 0;                
        sData_now[1] = (int)ChaID.sData.nMetal15;
        sData_now[2] = (int)ChaID.sData.nOil16;
        sData_now[3] = (int)ChaID.sData.nSilicon17;
        sData_now[4] = (int)ChaID.sData.nUranium18;
        sData_now[5] = (int)ChaID.sData.nGold14;
        for (int i = 1; i < 6; i++)
        {
            int nShow = sData_now[i] - sData_minus[i];
            sData_now[i] = Mathf.Max(0, nShow);
        }
        ChaID.sData.nGold14 = (uint)sData_now[5];
        ChaID.sData.nMetal15 = (uint)sData_now[1];
        ChaID.sData.nOil16 = (uint)sData_now[2];
        ChaID.sData.nSilicon17 = (uint)sData_now[3];
        ChaID.sData.nUranium18 = (uint)sData_now[4];
    }

    public static void Deduct(int gID, int level)
    {
        // Build cost is keyed by PosAndIDToU16 of the id and level. An unknown pair leaves both
        // resources and panels untouched.
        int u16 = mb.PosAndIDToU16(gID, level);
        if (mb.build_map.ContainsKey(u16)) 
        {
            mb_build build = (mb_build)mb.build_map[u16];
            int[] resArr = new int[6];
            resArr[0] = 0;
            resArr[1] = build.priceMetal;
            resArr[2] = build.priceOil;
            resArr[3] = build.priceSilicon;
            resArr[4] = build.priceUranium;
            resArr[5] = build.priceGold;

            M3GameTe.SafeDeduct_mine(ref resArr);
            ForceUpdateData_now() ;
        }
    }

    /// <summary>
    /// Adds all six entries, gems at index 0 included, with no floor at zero.
    /// </summary>
    static private void SafeAddTo_bundle(ref int[] sData_add)
    {
        int[] sData_now = new int[6];
        sData_now[0] = (int)ChaID.sData.nGem13;
        sData_now[1] = (int)ChaID.sData.nMetal15;
        sData_now[2] = (int)ChaID.sData.nOil16;
        sData_now[3] = (int)ChaID.sData.nSilicon17;
        sData_now[4] = (int)ChaID.sData.nUranium18;
        sData_now[5] = (int)ChaID.sData.nGold14;

        for (int i = 0; i < 6; i++)
        {
            int nShow = sData_now[i] + sData_add[i];
            sData_now[i] = nShow;
        }

        ChaID.sData.nGem13 = (uint)sData_now[0];
        ChaID.sData.nGold14 = (uint)sData_now[5];
        ChaID.sData.nMetal15 = (uint)sData_now[1];
        ChaID.sData.nOil16 = (uint)sData_now[2];
        ChaID.sData.nSilicon17 = (uint)sData_now[3];
        ChaID.sData.nUranium18 = (uint)sData_now[4];
    }

    public static void Deduct_buygem(int propID, int num)
    {
        if (mb.item_map.ContainsKey(propID))
        {
            mb_item item = (mb_item)mb.item_map[propID];
            int propGem = item.priceDiamond;
            // While the sale activity is open, items listed in PropData.s_DiscountMap cost (100 -
            // zhe) percent of the price, rounded up. For example, price 47 with zhe 20 gives
            // ceil(37.6) = 38. zhe is 20 unless the activity table supplies byData.
            bool bo = ArenaData.IsOpen(M3CC_ACTId.k_sale_discount);
            if (bo)
            {
                int zhe = 20;
                if (mb.activity_map.ContainsKey(M3CC_ACTId.k_sale_discount))
                {
                    mb_activity act = (mb_activity)mb.activity_map[M3CC_ACTId.k_sale_discount];
                    zhe = act.byData;
                }
                if (PropData.s_DiscountMap.ContainsKey(propID))
                {
                    float z = (100 - zhe) * 0.01f;
                    propGem = Mathf.CeilToInt(item.priceDiamond * z);
                }
            }
            // The total of num times the unit price is removed, and the gem balance is floored at
            // 0.
            int nGems = (int)ChaID.sData.nGem13;
            nGems -= (num * propGem);
            ChaID.sData.nGem13 = (uint)Mathf.Max(0, nGems);
            ForceUpdateData_now() ;
        }
    }

    public static void Deduct_gold(int nGold)
    {
        int nGold_i = (int)ChaID.sData.nGold14;
        nGold_i -= nGold;
        ChaID.sData.nGold14 = (uint)Mathf.Max(0, nGold_i);
        ForceUpdateData_now() ;
    }

    /// <summary>
    /// Removes gems with a floor at 0. Daily gem use is reported only for a positive amount.
    /// </summary>
    public static void Deduct_buyxx(int nGems)
    {
        int nGems_i = (int)ChaID.sData.nGem13;
        nGems_i -= nGems;
        ChaID.sData.nGem13 = (uint)Mathf.Max(0, nGems_i);

        if (nGems > 0) 
        {
            PropData.AckTryUseGemDaily_now();
        }

        ForceUpdateData_now() ;
    }

    /// <summary>
    /// Adds gems. A negative amount lowers the balance, but never below 0.
    /// </summary>
    public static void SafeAdd_gemxx(int nGems)
    {
        int nGems_i = (int)ChaID.sData.nGem13;
        nGems_i += nGems;
        ChaID.sData.nGem13 = (uint)Mathf.Max(0, nGems_i);
        ForceUpdateData_now() ;
    }

    /// <summary>
    /// Refunds a fixed gold amount, 5000 unless cmndef entry 52 overrides it. The localized message
    /// is shown with that amount substituted for {0}.
    /// </summary>
    public static void SafeAddGold_cmdfail()
    {
        int dwValue = 5000;
        if (mb.cmndef_map.ContainsKey(52))
        {
            mb_cmndef s = (mb_cmndef)mb.cmndef_map[52];
            dwValue = (int)s.fVal;
        }

        int nGold_i = (int)ChaID.sData.nGold14;
        ChaID.sData.nGold14 = (uint)(nGold_i + dwValue);
        string tmp = mb.GetLangByTag("player_info_leader_prompt_fail"); //申请失败，系统已归还您{0}金币
        tmp = string.Format(tmp, dwValue);
        M3UIAck.GO_ack(tmp) ;
        ForceUpdateData_now() ;
    }

    /// <summary>
    /// Charges the gold listed for the rank; an unknown rank charges nothing and skips the refresh.
    /// </summary>
    public static void Deduct_officer(int byRank)
    {
        int nRank_i = (int)byRank;
        if (mb.rank_map.ContainsKey(nRank_i))
        {
            mb_rank info = (mb_rank)mb.rank_map[nRank_i];

            int nGold_i = (int)ChaID.sData.nGold14;
            nGold_i -= info.nGold;
            ChaID.sData.nGold14 = (uint)Mathf.Max(0, nGold_i);
            ForceUpdateData_now() ;
        }
    }

    /// <summary>
    /// Works like SafeDeduct_mine, but index 0 deducts gems as well; all six balances are floored
    /// at 0.
    /// </summary>
    static public void SafeDeduct_bygem(ref int[] sData_minus)
    {
        int[] sData_now = new int[6];
        sData_now[0] = (int)ChaID.sData.nGem13;
        sData_now[1] = (int)ChaID.sData.nMetal15;
        sData_now[2] = (int)ChaID.sData.nOil16;
        sData_now[3] = (int)ChaID.sData.nSilicon17;
        sData_now[4] = (int)ChaID.sData.nUranium18;
        sData_now[5] = (int)ChaID.sData.nGold14;

        for (int i = 0; i < 6; i++)
        {
            int nShow = sData_now[i] - sData_minus[i];
            sData_now[i] = Mathf.Max(0, nShow);
        }
        ChaID.sData.nGold14 = (uint)sData_now[5];
        ChaID.sData.nGem13 = (uint)sData_now[0];
        ChaID.sData.nMetal15 = (uint)sData_now[1];
        ChaID.sData.nOil16 = (uint)sData_now[2];
        ChaID.sData.nSilicon17 = (uint)sData_now[3];
        ChaID.sData.nUranium18 = (uint)sData_now[4];
    }

    public static void Game_UpdateEnergy_now()
    {
        if (infoUI == null) 
        {
            return;
        }

        infoUI.UpdateEnergy_now();
    }
    
    public static void Game_UpdatePowerAP_now()
    {
        if (infoUI == null)
        {
            return;
        }

        infoUI.StatsUpdatePowerAP() ;
        
    }

    public static void Game_StatsBrokens_now()
    {   
        // Shows the broken mark whenever at least one unit is broken and hides it otherwise.
        bool bolean = (M3CC_SHIP_AP.GetBrokenNum() > 0);
        BeUpdateMark(M3UIPrefs.k_mark_broken, bolean);
    }

    public static void Game_UpdateHonor_now()
    {
        // Raises the honor level by at most one per call, and only if the next level exists in
        // mb.honor_map. The current level's cost is subtracted and the excess kept, so level 3
        // costing 100 with 130 honor becomes level 4 with 30.
        int byLevel = (int)ChaID.sData.byHonorLevel10;
        if (mb.honor_map.ContainsKey(byLevel))
        {
            mb_honor info = (mb_honor)mb.honor_map[byLevel];
            int nHonor = (int)ChaID.sData.wHonor11;
            bool bCan = (info.nHonor <= nHonor);
            if (bCan)
            {
                int byLevelNext = 1 + byLevel;
                if (mb.honor_map.ContainsKey(byLevelNext))
                {
                    ChaID.sData.byHonorLevel10 = (byte)byLevelNext;

                    nHonor = Mathf.Max(0,nHonor - info.nHonor);
                    ChaID.sData.wHonor11 = (ushort)nHonor;

                    MissionData.StatsMissionHadDone_now() ;   
                }
            }
        }

    }

    public static void Game_StatsCapacity_now()
    {
        if (infoUI == null) 
        {
            return;
        }

        infoUI.RefreshCapacity();
    }

    public static void ForceUpdateData_now() 
    {
        // Common refresh after a balance change. The info bar and search panel update only when
        // present; the two static views update every time.
        if (infoUI != null) 
        {
            infoUI.RefreshData();    
        }

        if (locaUI != null) 
        {
            locaUI.UpdateMineralNum_now() ;
        }

        M3IslandCenter.StatsUpgradeMineGrowing() ;
        M3HordeStorage.StateHordeStoragePaging() ;
    }

    #endregion
    #region 点击discover
    public static void ToBuildLocation(int byPosX, int byPosY)
    {
        // locaUI is used without a null check, so the search panel must already exist.
        locaUI.X.text = GCBetter.X_IntToString(byPosX);
        locaUI.Y.text = GCBetter.X_IntToString(byPosY);
    }
    #endregion

    /// <summary>
    /// Be Update Mark
    /// </summary>
    public static void BeUpdateMark(int byMark, bool inst)
    {
        // Does nothing before the game panel exists; an unrecognised mark id is ignored.
        if (gameUI == null) 
        {
            return;
        }

        if (byMark == M3UIPrefs.k_mark_mail) {
            gameUI.BeSetMarkMail(inst) ;
        }
        else if (byMark == M3UIPrefs.k_mark_task) {
            gameUI.BeSetMarkTask(inst) ;
        }
        else if (byMark == M3UIPrefs.k_mark_broken) {
            gameUI.BeSetMarkBroken(inst) ;
        }
        else if (byMark == M3UIPrefs.k_mark_handon)
        {
            gameUI.BeSetMarkHordeHelp(inst);
        }
        else if (byMark == M3UIPrefs.k_mark_guest) 
        {
            gameUI.BeSetMarkGuest(inst) ;
        }
        else if (byMark == M3UIPrefs.k_mark_hero) 
        {
            gameUI.BeSetMarkHero(inst) ;
        }
    }

    public static void TouchProtect(bool b = true)
    {
        if (dummyUI == null) {
            return ;
        }

        // true raises the dummy panel to DEPTH_TOP7 above the others; false sends it back, which
        // is the same as TouchProtect_dis.
        if (b)  dummyUI.Popup(M3UI2DParent.DEPTH_TOP7);
        else    dummyUI.FadeInBackground();
    }

    public static void TouchProtect_dis()
    {
        if (dummyUI == null) {
            return ;
        }

        dummyUI.FadeInBackground();
    }

	//-----DOIdle

	public static void DOIdleOn()
	{
        // The ground idle state is set in every case. Mode 1 hides every panel, while mode 2 hides
        // only the search panel.
        M3AreaRoot.DOIdleStateGround(true) ;
        if (net.m_mode == 1) {
            DOIdleFromState(true) ;
        }
        else if (net.m_mode == 2) {
            locaUI.FadeInBackground() ;
        }
	}

	public static void DOIdleDone()
	{
        M3AreaRoot.DOIdleStateGround(false) ;
        // On the home server the full panel set returns through DOIdleFromState. Elsewhere, in
        // mode 1 or 2 alike, only the search panel returns, and only in scene state 2.
        if (ChaID.sGuestServerId == ChaID.sServerId) {
            DOIdleFromState(false) ;
        }
        else if ( net.m_mode == 2)
        {
            float depth = M3UI2DParent.DEPTH_TOP0;
            int byState = M3UIGame.s_SceneState ;
            if (byState == 2) {
                locaUI.Popup(depth);
            }
        }
        else if (net.m_mode == 1)
        {            
            float depth = M3UI2DParent.DEPTH_TOP0;
            int byState = M3UIGame.s_SceneState ;
            if (byState == 2) {
                locaUI.Popup(depth);
            }
        }
    }

    public static bool CheckGameUI_shown()
    {
        // ReferenceEquals bypasses Unity's overloaded null test, so only an unassigned field
        // counts as absent here. The panel counts as shown when it is not in the background.
        if( object.ReferenceEquals(gameUI,null) ){
            return false ;
        }

        M3UIGame lhs = gameUI ;
        return !(lhs.DepthInBackground) ;
    }

    public static void DOIdleGuestState(bool inst)
    {
        // true hides the game, micro and gift panels when viewing another server. On return the
        // gift panel stays hidden in scene state 2 and is raised otherwise.
        if (inst)
        {
            gameUI.FadeInBackground();
            microUI.FadeInBackground();
            shakeUI.FadeInBackground() ;
        }
        else
        {
            float depth = M3UI2DParent.DEPTH_TOP0;
            gameUI.Popup(depth);
            microUI.Popup(depth);
            int byState = M3UIGame.s_SceneState ;
            if (byState == 2) {
                shakeUI.FadeInBackground() ;
            }
            else {
                shakeUI.Popup(depth) ;
            }   
        }
    }

    private static void DOIdleFromState(bool inst)
    {
        // true sends all six panels back. false raises the game and micro panels, then either the
        // search panel in scene state 2 or the info and gift panels otherwise.
        if (inst)
        {
            infoUI.FadeInBackground();
            gameUI.FadeInBackground();
            locaUI.FadeInBackground();
            microUI.FadeInBackground();
            dummyUI.FadeInBackground();
            shakeUI.FadeInBackground();
        }
        else
        {
            float depth = M3UI2DParent.DEPTH_TOP0;
            gameUI.Popup(depth);
            
            microUI.Popup(depth);
            
            int byState = M3UIGame.s_SceneState ;
            if (byState == 2) {
                locaUI.Popup(depth);
            }
            else {
                infoUI.Popup(depth);
                shakeUI.Popup(depth);
            }  
        }
    }

    #region StatsMicro_Tips

    public static void ToStatsMicro_Tips()
    {
        if (microUI == null) {
            return;
        }

        // Eight slots are built: 11 and 12 always come first, slot 2 takes the highest-priority
        // active tip, slots 3 and 4 are filled only when their maps are non-empty, and unused
        // slots stay 0.
        int[] down_nums = new int[8] ;
        System.Array.Clear(down_nums, 0, 8);

        down_nums[0] = 11;
        down_nums[1] = 12;

        int nCounts = CombatData.s_TeCombatAMap.Count;    //反抗
        int nHordeCounts= KingsData.GetKingwarCount();   //国王战
        int nAlliesWarCounts = FortressData.GetAlliesWarCount();  //要塞战
        int nAssistCounts = AssistData.s_TEAssistAMap.Count;  //求援
        int nHordeAssistCounts = KingsData.GetKingWarAssistCount();
        int nAlliesAssistCounts = FortressData.GetAlliesWarAssistCount();

        // Priority for slot 2 is king-war assist (15), then alliance-war assist (16), then any
        // counter, king-war or alliance-war (9), then assist requests (14). With a king-war assist
        // and an assist request both pending, only 15 is shown.
        if (nHordeAssistCounts > 0) {
            down_nums[2] = 15;
        }
        else if (nAlliesAssistCounts > 0) {
            down_nums[2] = 16;
        }
        else if (nCounts > 0 || nHordeCounts > 0 || nAlliesWarCounts > 0) {
            down_nums[2] = 9;
        }
        else if (nAssistCounts > 0) {
            down_nums[2] = 14;
        }

        nCounts = CombatData.s_TeCombatDMap.Count;     //被攻击反击
        if (nCounts > 0) {
            down_nums[3] = 10;
        }

        nCounts = AssistData.s_TEAssistDMap.Count;    //被求助
        if (nCounts > 0) {
            down_nums[4] = 13;
        }

        microUI.Build_Tip(down_nums) ;
    }

    #endregion

    #region ToStatsMicro_BUFF

    public static void ToStatsMicro_BUFF()
    {
        // Fills the seven slots left to right with no gaps: 1 and 2, then 3, 4 or 5 for each
        // GetBuildLevel check (9, 8, 6) that returns above 0, then 6. If only the second check
        // passes, the result is [1,2,4,6,0,0,0].
        int[] down_nums = new int[7] ;
        down_nums[0] = 1;
        down_nums[1] = 2;

        int index = 2;

        int level = BuildData.GetBuildLevel(9, 1);
        if (level > 0)
        {
            down_nums[index++] = 3;
        }

        level = BuildData.GetBuildLevel(8, 1);
        if (level > 0)
        {
            down_nums[index++] = 4;
        }

        level = BuildData.GetBuildLevel(6, 1);
        if (level > 0)
        {
            down_nums[index++] = 5;
        }

        down_nums[index++] = 6;
        M3UIMicro.s_IDsToDown = down_nums ;
    }

    #endregion

    #region 到世界地图 世界地图

    public static void ToWorldMap(bool inst) {
		if (inst == true) 
		{
			// true enters the world map: the gift and info panels go back, and the search panel is
			// rebuilt and raised; false reverses this. The tiled cache is cleared both ways, and
			// bounds are enlarged only when leaving.
			TiledStorge.ToDeleteGC_now() ;
            shakeUI.FadeInBackground() ;
			infoUI.FadeInBackground();			
			locaUI.Build();
            locaUI.Popup(M3UI2DParent.DEPTH_TOP0) ;
		} 
		else 
		{
			TiledStorge.ToDeleteGC_now() ;
			locaUI.FadeInBackground();			
			infoUI.Popup(M3UI2DParent.DEPTH_TOP0);
            shakeUI.Popup(M3UI2DParent.DEPTH_TOP0) ;
		}

		Gestures.ResetKeepWithinBounds();
        Gestures.EnlargeBounds(!inst);
    }

    public static void DOGotoCityMap() 
    {
        if (gameUI == null) {
            return ;
        }

        gameUI.Game_onMineToCityland() ;
        GuideBuildres.AckOnGuideBuildresEvent() ;
    }
    //星石
    #region 星石
    public static void Deduct_starstone(int nStoneID, int level)
    {
        // Stone cost is keyed like build costs and charged as a count of prop 2009 through
        // PropData.
        int u16 = mb.PosAndIDToU16(nStoneID, level);
        if (mb.stone_map.ContainsKey(u16))
        {
            mb_stone info = (mb_stone)mb.stone_map[u16];
            PropData.SetPropCount_deduct(2009, info.priceStone, true);
        }
    }
    #endregion
    #endregion
    #region 星卡升级
    public static void Deduct_repair(int nGold,int nGem)
    {
        // Assigns gold and gems directly rather than subtracting, so the arguments are the final
        // balances.
        ChaID.sData.nGold14 = (uint)nGold;
        ChaID.sData.nGem13 = (uint)nGem;
        ForceUpdateData_now() ;
    }

    #region 道具建筑
    public static void CanUseProp_now(int gID)
    {
        if (mb.item_map.ContainsKey(gID))
        {
            mb_item item = (mb_item)mb.item_map[gID];
            // Grants the item's resource bundle, gems included, and then every pair in its
            // giveProps list.
            int[] resArr = new int[6];
            resArr[0] = item.giveDiamond;
            resArr[1] = item.giveMetal;
            resArr[2] = item.giveOil;
            resArr[3] = item.giveSilicon;
            resArr[4] = item.giveUnranium;
            resArr[5] = item.giveGold;
            M3GameTe.SafeAddTo_bundle(ref resArr);

            Dictionary<int, Item> propsMap = PropData.s_ItemMap;
            // giveProps is a flat list of id, count pairs, so an odd trailing value is ignored.
            // Item is a struct, so each changed copy is written back into the map.
            int nLen = item.giveProps.Length;
            int nTimes = nLen / 2;
            for (int i = 0; i < nTimes; i++)
            {
                int nPropID = item.giveProps[i * 2];
                int nPropCount = item.giveProps[i * 2 + 1];
                if (propsMap.ContainsKey(nPropID))
                {
                    Item a = propsMap[nPropID];
                    a.wNum2 += (ushort)nPropCount;
                    PropData.s_ItemMap[nPropID] = a;
                }
                else if (nPropCount > 0)
                {
                    // A prop the player does not yet own is added only when its count is positive.
                    Item a;
                    a.wNum2 = (ushort)nPropCount;
                    a.nItemID1 = nPropID;
                    PropData.s_ItemMap.Add(nPropID, a);
                }
            }

            ForceUpdateData_now() ;
        }
    }
    #endregion
    #endregion
    #region 荣誉开始 解析BUFF
    public static void Deduct_buyhonor(int byMode)
    {
        // Mode numbers start at 101, so mode 101 reads level 1 and 102 reads level 2. Gems and
        // gold are charged with a floor at 0, and the message shows honorNum; the honor itself is
        // not added here.
        int byMode_s = 101;
        int byLevel_i = 1 + byMode - byMode_s;
        if (mb.daily_honor_map.ContainsKey(byLevel_i))
        {
            mb_daily_honor info = (mb_daily_honor)mb.daily_honor_map[byLevel_i];

            int nGem = (int)ChaID.sData.nGem13;
            nGem -= info.priceGems;
            ChaID.sData.nGem13 = (uint)Mathf.Max(0, nGem);

            int nGold_i = (int)ChaID.sData.nGold14;
            nGold_i -= info.priceGold;
            ChaID.sData.nGold14 = (uint)Mathf.Max(0, nGold_i);

            string tmp = mb.GetLangByTag("reputation_prompt_success"); //兑换成功，获得{0}荣誉
            tmp = string.Format(tmp, info.honorNum);
            M3UIAck.GO_ack(tmp) ;

            if (info.priceGems > 0) {
                PropData.AckTryUseGemDaily_now() ;
            }
        }
    }
    #endregion
    #region 荣誉币

    public static void Deduct_hero_buycup(int heroID)
    {
        Dictionary<int, mb_horde_hero_limit> herosMap = mb_horde_shop_sp.horde_hero_map;
        if (herosMap.ContainsKey(heroID))
        {
            mb_horde_hero_limit info = (mb_horde_hero_limit)herosMap[heroID];
            int nCups = info.nCostCups;
            // nHordeHonor105 is already an int, so the floor at 0 is applied without a cast.
            int nHordeCup = ChaID.sData.nHordeHonor105;
            nHordeCup -= nCups;
            ChaID.sData.nHordeHonor105 = Mathf.Max(0, nHordeCup);
            M3UIBoss.StatsHordeCupNum();
            M3HordeShop.StatsHordeCupNum();

        }
    }

    public static void Deduct_buycup(int propID, int num)
    {
        if (mb.item_map.ContainsKey(propID))
        {
            mb_item item = (mb_item)mb.item_map[propID];
            int propCup = item.priceCup;
            // Applies the same sale discount as Deduct_buygem, to the cup price instead of the
            // diamond price.
            bool bo = ArenaData.IsOpen(M3CC_ACTId.k_sale_discount);
            if (bo)
            {
                int zhe = 20;
                if (mb.activity_map.ContainsKey(M3CC_ACTId.k_sale_discount))
                {
                    mb_activity act = (mb_activity)mb.activity_map[M3CC_ACTId.k_sale_discount];
                    zhe = act.byData;
                }
                if (PropData.s_DiscountMap.ContainsKey(propID))
                {
                    float z = (100 - zhe) * 0.01f;
                    propCup = Mathf.CeilToInt(item.priceCup * z);
                }
            }
            int nCups = ChaID.sData.nHordeHonor105;
            nCups -= (num * propCup);
            ChaID.sData.nHordeHonor105 = Mathf.Max(0, nCups);
            M3UIBoss.StatsHordeCupNum();
            M3HordeShop.StatsHordeCupNum();
        }
    }

    #endregion
    #region 船舰
    /// <summary>
    /// Each ship price is multiplied by madeCount before the clamped deduction.
    /// </summary>
    public static void Deduct_ship(int gID, int madeCount)
    {
        if (mb.ship_made_map.ContainsKey(gID))
        {
            mb_ship_made info = (mb_ship_made)mb.ship_made_map[gID];
            int[] resArr = new int[6];
            resArr[0] = 0;
            resArr[1] = info.priceMetal * madeCount;
            resArr[2] = info.priceOil * madeCount;
            resArr[3] = info.priceSilicon * madeCount;
            resArr[4] = info.priceUnrauim * madeCount;
            resArr[5] = info.priceGold * madeCount;

            M3GameTe.SafeDeduct_mine(ref resArr);
            ForceUpdateData_now() ;
        }
    }
    #endregion
    #region 科技
    /// <summary>
    /// Tech cost is keyed by PosAndIDToU16 of the id and level, like build cost.
    /// </summary>
    public static void Deduct_tech(int gID, int level)
    {
        int u16 = mb.PosAndIDToU16(gID, level);
        if (mb.tech_map.ContainsKey(u16))
        {
            mb_tech info = (mb_tech)mb.tech_map[u16];

            int[] resArr = new int[6];
            resArr[0] = 0;
            resArr[1] = info.priceMetal;
            resArr[2] = info.priceOil;
            resArr[3] = info.priceSilicon;
            resArr[4] = info.priceUnranium;
            resArr[5] = info.priceGold;
            M3GameTe.SafeDeduct_mine(ref resArr);
            ForceUpdateData_now() ;
        }
    }
    #endregion
    #region 改帧
    public static void Withdraw_Refit(int gID, int madeCount)
    {
        if (mb.ship_lvlup_map.ContainsKey(gID))
        {
            mb_ship_lvlup build = (mb_ship_lvlup)mb.ship_lvlup_map[gID];

            // Returns the priceItem pairs times madeCount. Ids found in mb.ship_map go to
            // ShipData, other ids found in mb.item_map go to PropData, and ids in neither are
            // skipped. Ship and Item are structs, so changed copies are written back.
            Dictionary<int, Item> propsMap = PropData.s_ItemMap;
            Dictionary<int, Ship> shipsMap = ShipData.s_ShipMap;
            int nLen = build.priceItem.Length;
            int nTimes = nLen / 2;
            for (int i = 0; i < nTimes; i++)
            {
                int nPropID = build.priceItem[i * 2];
                int nPropCount = build.priceItem[i * 2 + 1];

                if (mb.ship_map.ContainsKey(nPropID)) 
                {
                    if (shipsMap.ContainsKey(nPropID))
                    {
                        Ship a = shipsMap[nPropID];
                        int bt = a.wNum2;
                        a.wNum2 = (ushort)(bt + nPropCount * madeCount);
                        ShipData.s_ShipMap[nPropID] = a;
                    }
                    else 
                    {
                        // A newly added ship starts with no broken units and zero power.
                        Ship a;
                        a.wNumBroken3 = 0;
                        a.wNum2 = (ushort)(nPropCount * madeCount);
                        a.wShipID1 = (ushort)nPropID;
                        a.wPower4 = 0 ;
                        ShipData.s_ShipMap.Add(nPropID, a);
                    }

                    M3Cityland.UpdateShipCount_now(nPropID) ;
                }
                else if (mb.item_map.ContainsKey(nPropID))
                {
                    if (propsMap.ContainsKey(nPropID))
                    {
                        Item a = propsMap[nPropID];
                        int bt = a.wNum2;
                        a.wNum2 = (ushort)(bt + nPropCount * madeCount);
                        PropData.s_ItemMap[nPropID] = a;
                    }
                    else
                    {
                        Item a;
                        a.wNum2 = (ushort)(nPropCount * madeCount);
                        a.nItemID1 = nPropID;
                        PropData.s_ItemMap.Add(a.nItemID1, a);
                    }
                }
            }
        }
    }

    public static void Deduct_Refit(int gID, int madeCount)
    {
        if (mb.ship_lvlup_map.ContainsKey(gID))
        {
            mb_ship_lvlup info = (mb_ship_lvlup)mb.ship_lvlup_map[gID];

            // Resources are charged first. Then each priceItem pair is taken from owned ships, or
            // failing that from owned props, floored at 0; ids the player owns in neither map are
            // skipped. These checks use the player's maps, not the config maps used by
            // Withdraw_Refit.
            int[] resArr = new int[6];
            resArr[0] = 0;
            resArr[1] = info.priceMetal * madeCount;
            resArr[2] = info.priceOil * madeCount;
            resArr[3] = info.priceSilicon * madeCount;
            resArr[4] = info.priceUranium * madeCount;
            resArr[5] = info.priceGold * madeCount;

            M3GameTe.SafeDeduct_mine(ref resArr);
            ForceUpdateData_now();

            //扣道具/物品
            Dictionary<int, Item> propsMap = PropData.s_ItemMap;
            Dictionary<int, Ship> shipsMap = ShipData.s_ShipMap;
            int nLen = info.priceItem.Length;
            int nTimes = nLen / 2;
            for (int i = 0; i < nTimes; i++)
            {
                int nPropID = info.priceItem[i * 2];
                int nPropCount = info.priceItem[i * 2 + 1];                
                if (shipsMap.ContainsKey(nPropID))
                {
                    Ship a = shipsMap[nPropID];
                    int bt = a.wNum2;
                    // For example, owning 5 with a cost of 2 each and madeCount 3 leaves max(0, 5
                    // - 6) = 0.
                    a.wNum2 = (ushort)Mathf.Max(0, bt - nPropCount * madeCount);                    
                    ShipData.s_ShipMap[nPropID] = a;

                    M3Cityland.UpdateShipCount_now(nPropID) ;
                }
                else if (propsMap.ContainsKey(nPropID))
                {
                    Item a = propsMap[nPropID];
                    int bt = a.wNum2;
                    a.wNum2 = (ushort)Mathf.Max(0, bt - nPropCount * madeCount);
                    PropData.s_ItemMap[nPropID] = a;
                }
            }
        }
    }
    #endregion
    #region 道具
    /// <summary>
    /// Charges resources times madeCount, then only props from priceProps; ships are not consulted
    /// here.
    /// </summary>
    public static void Deduct_prop(int gID, int madeCount)
    {
        if (mb.item_map.ContainsKey(gID)) {
            mb_item build = (mb_item)mb.item_map[gID] ;

            int[] resArr = new int[6] ;
            resArr[0] = 0 ;
            resArr[1] = build.priceMetal * madeCount ;
            resArr[2] = build.priceOil * madeCount;
            resArr[3] = build.priceSilicon * madeCount;
            resArr[4] = build.priceUnranium * madeCount;
            resArr[5] = build.priceGold * madeCount;
            M3GameTe.SafeDeduct_mine(ref resArr) ;

            ForceUpdateData_now() ;

            //扣道具
            Dictionary<int, Item> propsMap = PropData.s_ItemMap ;
            int nLen = build.priceProps.Length ;
            int nTimes = nLen/2;
            for (int i = 0; i < nTimes; i++)
            {
                int nPropID = build.priceProps[i*2];
                int nPropCount = build.priceProps[i*2+1];
                if (propsMap.ContainsKey(nPropID)) {
                    Item a = propsMap[nPropID];
                    int bt = a.wNum2;
                    a.wNum2 = (ushort)Mathf.Max(0,bt - nPropCount * madeCount);
                    PropData.s_ItemMap[nPropID] = a;
                }
            } 
        }
    }
    #endregion
    #region 机甲
    /// <summary>
    /// Uses the same charging order as Deduct_Refit, with the mech recipe from mb_mech_sp.
    /// </summary>
    public static void Deduct_Mech(int gID, int madeCount)
    {
        if (mb_mech_sp.mech_made_map.ContainsKey(gID))
        {
            mb_mech_made build = (mb_mech_made)mb_mech_sp.mech_made_map[gID];

            //扣资源
            int[] resArr = new int[6];
            resArr[0] = 0;
            resArr[1] = build.priceMetal * madeCount;
            resArr[2] = build.priceOil * madeCount;
            resArr[3] = build.priceSilicon * madeCount;
            resArr[4] = build.priceUnrauim * madeCount;
            resArr[5] = build.priceGold * madeCount;
            M3GameTe.SafeDeduct_mine(ref resArr) ;
            ForceUpdateData_now();

            //扣道具/物品
            Dictionary<int, Item> propsMap = PropData.s_ItemMap;
            Dictionary<int, Ship> shipsMap = ShipData.s_ShipMap;
            int nLen = build.priceItem.Length;
            int nTimes = nLen / 2;
            for (int i = 0; i < nTimes; i++)
            {
                int nPropID = build.priceItem[i * 2];
                int nPropCount = build.priceItem[i * 2 + 1];

                if (shipsMap.ContainsKey(nPropID))
                {
                    Ship a = shipsMap[nPropID];
                    int bt = a.wNum2;
                    a.wNum2 = (ushort)Mathf.Max(0, bt - nPropCount * madeCount);
                    ShipData.s_ShipMap[nPropID] = a;
                    M3Cityland.UpdateShipCount_now(nPropID) ;
                }
                else if (propsMap.ContainsKey(nPropID))
                {
                    Item a = propsMap[nPropID];
                    int bt = a.wNum2;
                    a.wNum2 = (ushort)Mathf.Max(0, bt - nPropCount * madeCount);
                    PropData.s_ItemMap[nPropID] = a;
                }
            } 
        }
    }

    /// <summary>
    /// Mirrors Withdraw_Refit for mech recipes, returning each priceItem pair times madeCount.
    /// </summary>
    public static void Withdraw_Mech(int gID, int madeCount)
    {
        if (mb_mech_sp.mech_made_map.ContainsKey(gID))
        {
            mb_mech_made build = (mb_mech_made)mb_mech_sp.mech_made_map[gID];

            Dictionary<int, Item> propsMap = PropData.s_ItemMap;
            Dictionary<int, Ship> shipsMap = ShipData.s_ShipMap;
            int nLen = build.priceItem.Length;
            int nTimes = nLen / 2;
            for (int i = 0; i < nTimes; i++)
            {
                int nPropID = build.priceItem[i * 2];
                int nPropCount = build.priceItem[i * 2 + 1];
                if (mb.ship_map.ContainsKey(nPropID)) 
                {
                    if (shipsMap.ContainsKey(nPropID))
                    {
                        Ship a = shipsMap[nPropID];
                        int bt = a.wNum2;
                        a.wNum2 = (ushort)(bt + nPropCount * madeCount);
                        ShipData.s_ShipMap[nPropID] = a;
                    }
                    else 
                    {
                        Ship a;
                        a.wNumBroken3 = 0;
                        a.wNum2 = (ushort)(nPropCount * madeCount);
                        a.wShipID1 = (ushort)nPropID;
                        a.wPower4 = 0 ;
                        ShipData.s_ShipMap.Add(nPropID, a);
                    }

                    M3Cityland.UpdateShipCount_now(nPropID) ;
                }
                else if (mb.item_map.ContainsKey(nPropID))
                {
                    if (propsMap.ContainsKey(nPropID))
                    {
                        Item a = propsMap[nPropID];
                        int bt = a.wNum2;
                        a.wNum2 = (ushort)(bt + nPropCount * madeCount);
                        PropData.s_ItemMap[nPropID] = a;
                    }
                    else
                    {
                        Item a;
                        a.wNum2 = (ushort)(nPropCount * madeCount);
                        a.nItemID1 = nPropID;
                        PropData.s_ItemMap.Add(a.nItemID1, a);
                    }
                }
            }
        }
    }
    #endregion
    #region 采集
    public static void Deduct_gather(int byMineID, int dijichi, int byGem)
    {
        int u16 = mb.PosAndIDToU16(byMineID, dijichi);
        if (mb_horde_sp.horde_gather_map.ContainsKey(u16)) 
        {
            mb_horde_gather gat = (mb_horde_gather)mb_horde_sp.horde_gather_map[u16];

            // Cost is charged either as gems (byGem 1, index 0) or as the resource whose array
            // index equals byMineID. byMineID must therefore be 1..5 in the shared layout; for
            // example, 2 charges oil.
            int[] minus = new int[6];
            if (byGem == 1) {
                minus[0] = gat.nGemCount ;
            }
            else {
                minus[byMineID] = gat.nResCount ;
            }

            M3GameTe.SafeDeduct_bygem(ref minus);
            ForceUpdateData_now() ;
        }
    }

    public static void Deduct_energy(int byEnergy)
    {
        // Removes exactly one energy, floored at 0. When energy was already 0 nothing changes and
        // no refresh runs.
        int nEnergy = ChaID.sData.byEnergyRT63;
        int nEnergyMax = ChaID.sData.byEnergy5;
        bool brt = (nEnergyMax <= nEnergy);
        int nEnergyNew = Mathf.Max(0,nEnergy - 1);
        bool bok = (nEnergyNew != nEnergy);

        ChaID.sData.byEnergyRT63 = (byte)nEnergyNew;
        if (bok) {
            M3UIPlayer.ForceUpdateExp_now();
            M3GameTe.Game_UpdateEnergy_now();            
            M3UIChapter.StatsUpdateEnergyOnTimer() ;
            // Only a drop from full or above restarts the countdown with a fresh interval; below
            // full, ToStatsEnergyRT has already armed the chain. For example, full 20 dropping to
            // 19 sets the remainder to the interval and re-arms through StatsEnergyRT_now.
            if (brt && nEnergyNew < nEnergyMax) {
                int nAddElapse = 300 ;
                if (mb.cmndef_map.ContainsKey(33)) {
                    mb_cmndef t = (mb_cmndef)mb.cmndef_map[33];
                    nAddElapse = (int)t.fVal ;
                }
                ChaID.sData.nEnergyLastTick6 = (uint)nAddElapse;
                M3GameTe.StatsEnergyRT_now() ; 
            }
        }
    }
    #endregion
}
