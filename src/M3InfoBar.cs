/*
 * Wires clicks on the bar's widgets to handlers that each open a UI frame, with touch input
 * blocked until that frame has slid in. It also shows player stats read from the shared
 * ChaID.sData record: gems, energy, level, name, VIP text, power and experience. RefreshData
 * redraws all of them and may raise the stored level, while UpdateEnergy_now, StatsUpdatePowerAP
 * and StatsSetIconUpdate redraw single parts. The static GameTe_callback refreshes bonus tables,
 * then adds one tick of growth to five stored resources through the Funcs delegate table, each
 * clamped to its capacity. Static GUIDE_ methods reach the live bar through M3GameTe.infoUI to
 * open its frames or report widget positions.
 */
using UnityEngine;

public class M3InfoBar : M3UI2DFrame
{
    public UILabel gemLabel;
    public UILabel VIP;
    public UILabel poweLabel;
    public UISprite chaIcon;
    public GameObject islandCenter, playerGUI;
    public GameObject payButton, vipButton;
    public GameObject powerBoxCol;
    public UISlider powerStatus, energy;
    public UILabel playerLevelLabel, playerNamed;
    public M3TabMoney MoneyUI;

    /// <summary>
    /// Indexed by the character icon ID; Init and StatsSetIconUpdate read only entries 1 and 2 from
    /// it, so entry 0 is not reached from this class.
    /// </summary>
    public static string[] byChaIconNames = { "ty_42_dis", "photo1", "photo2" };

    private delegate void F_MineGrowPerSecond(int gID);

    /// <summary>
    /// Indexed by resource ID: 1 metal, 2 oil, 3 silicon, 4 uranium, 5 gold. Slot 0 is null, and
    /// GameTe_callback skips ID 0 so that entry is never invoked.
    /// </summary>
    private static F_MineGrowPerSecond[] Funcs =
    {
        null,
        M3IB_MineGrowOnMetal,
        M3IB_MineGrowOnOil,
        M3IB_MineGrowOnSilicon,
        M3IB_MineGrowOnUranium,
        M3IB_MineGrowOnGold
    };

    #region Unity Mono Event
    //------------------------------------
    void Awake()
    {
        this.Init();
    }

    void Start()
    {
        M3GameTe.ForceUpdateData_now();
    }

    #endregion

    #region Unity Component Method
    //------------------------------------
    void Init()
    {
        // Each line assigns onClick rather than adding to it, so any earlier click handler on
        // these objects is replaced.
        UIEventListener.Get(this.islandCenter).onClick = MP_onIslandCenterHandler;
        UIEventListener.Get(this.playerGUI).onClick = MP_onPlayerGUIHandler;

        UIEventListener.Get(this.payButton).onClick = MP_onPayButtonHandler;
        UIEventListener.Get(this.vipButton).onClick = MP_onVipButtonHandler;

        UIEventListener.Get(this.powerBoxCol).onClick = MP_onPowerBoxHandler;

        M3CC_LABEL.SetTeColDepth(this.powerBoxCol, -3.25f);
        M3CC_LABEL.SetTeLabelScale(this.playerNamed, M3CC_LABEL.FONT_HEAD_006);
        M3CC_LABEL.SetTeLabelScale(this.playerLevelLabel, M3CC_LABEL.FONT_MEMO_LABEL);
        M3CC_LABEL.SetTeLabelScale(this.poweLabel, M3CC_LABEL.FONT_MEMO_006);
        M3CC_LABEL.SetTeLabelScale(this.gemLabel, M3CC_LABEL.FONT_MEMO_007);

        // 角色图标
        int chaIconID = ChaID.sData.byIcon80;
        // IDs 1 and 2 pick names from byChaIconNames; IDs above 50 map to numbered photos, e.g. 53
        // gives "photo_icon_3". Any other ID leaves the sprite as set in the scene.
        if (chaIconID == 1 || chaIconID == 2) {
            this.chaIcon.spriteName = byChaIconNames[ChaID.sData.byIcon80];
        }
        else if (chaIconID > 50) {
            this.chaIcon.spriteName = "photo_icon_" + (chaIconID - 50);
        }

        this.MoneyUI.Init();
    }

    private void MP_onIslandCenterHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();
        M3IslandCenter frame = M3UI2DParent.GetOrCreateFrame<M3IslandCenter>();
        // Returning before TouchProtect(true) means a frame that cannot be created leaves touch
        // input unblocked.
        if (frame == null) {
            return;
        }

        M3GameTe.TouchProtect(true);
        // Touch stays blocked from TouchProtect(true) until the frame's first slide-in callback
        // runs TouchProtect_dis.
        frame.Set1stOnSlideTo(new EventDelegate.Callback(M3GameTe.TouchProtect_dis), true);

        // DOIdleOn on slide-in and DOIdleDone on dismissal bracket the time the frame is open.
        frame.AddOnSlideTo(new EventDelegate.Callback(M3GameTe.DOIdleOn), true);
        frame.AddOnDismissed(new EventDelegate.Callback(M3GameTe.DOIdleDone), true);
        frame.AddOnSlideTo(new EventDelegate.Callback(M3UIGuide.AckOnGuideSlideToRstEvent), true);
        frame.Build();
        frame.ToSlide(M3UI2DParent.DEPTH_TOP1);
    }

    /// <summary>
    /// Public so GUIDE_DOChaGUI_Open can open the player frame exactly as a click would.
    /// </summary>
    public void MP_onPlayerGUIHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();
        M3UIPlayer frame = M3UI2DParent.GetOrCreateFrame<M3UIPlayer>();
        if (frame == null) {
            return;
        }

        M3GameTe.TouchProtect(true);
        frame.Set1stOnSlideTo(new EventDelegate.Callback(M3GameTe.TouchProtect_dis), true);

        frame.AddOnSlideTo(new EventDelegate.Callback(M3UIGuide.AckOnGuideSlideToRstEvent), true);
        frame.AddOnSlideTo(new EventDelegate.Callback(M3GameTe.DOIdleOn), true);
        frame.AddOnDismissed(new EventDelegate.Callback(M3GameTe.DOIdleDone), true);
        frame.ToSlide(M3UI2DParent.DEPTH_TOP1);
        frame.Build();
    }

    private void MP_onPayButtonHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();

        // When GetCmndef(83, 1.0f) truncates to 0, the handler shows the alliance_scene_soon text
        // and stops; any nonzero value opens the gem frame.
        int vipOverPay = (int)xd_gameware.GetCmndef(83, 1.0f);
        if (vipOverPay == 0) {
            string text = mb.GetLangByTag("alliance_scene_soon");
            M3UIAck.GO_ack(text, null);
            return;
        }

        M3UIGem frame = M3UI2DParent.GetOrCreateFrame<M3UIGem>();
        if (frame == null) {
            return;
        }

        M3GameTe.TouchProtect(true);
        frame.Set1stOnSlideTo(new EventDelegate.Callback(M3GameTe.TouchProtect_dis), true);
        // The pay button builds only the month-card view and runs DOInfeedMonthCard once it has
        // slid in.
        frame.AddOnSlideTo(new EventDelegate.Callback(frame.DOInfeedMonthCard), true);
        frame.ToBuild_month();
        frame.ToSlide(M3UI2DParent.DEPTH_TOP1);
    }

    private void MP_onVipButtonHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();

        int vipOverPay = (int)xd_gameware.GetCmndef(83, 1.0f);
        if (vipOverPay == 0) {
            string text = mb.GetLangByTag("alliance_scene_soon");
            M3UIAck.GO_ack(text, null);
            return;
        }

        M3UIGem frame = M3UI2DParent.GetOrCreateFrame<M3UIGem>();
        if (frame == null) {
            return;
        }

        M3GameTe.TouchProtect(true);
        frame.Set1stOnSlideTo(new EventDelegate.Callback(M3GameTe.TouchProtect_dis), true);
        // Unlike the pay button, this builds the full gem frame, runs DOInfeedRecovery when it
        // finishes, and slides it to DEPTH_TOP2.
        frame.AddOnFinished(new EventDelegate.Callback(frame.DOInfeedRecovery), true);
        frame.Build();
        frame.ToSlide(M3UI2DParent.DEPTH_TOP2);
    }

    private void MP_onPowerBoxHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();
        M3UIPower frame = M3UI2DParent.GetOrCreateFrame<M3UIPower>();
        if (frame == null) {
            return;
        }

        M3GameTe.TouchProtect(true);
        frame.Set1stOnSlideTo(new EventDelegate.Callback(M3GameTe.TouchProtect_dis), true);
        frame.AddOnSlideTo(new EventDelegate.Callback(M3GameTe.DOIdleOn), true);
        frame.AddOnDismissed(new EventDelegate.Callback(M3GameTe.DOIdleDone), true);

        frame.Build();
        frame.ToSlide(M3UI2DParent.DEPTH_TOP1);
    }

    #endregion

    #region Self
    //------------------------------------
    public void RefreshData()
    {
        int nGem = 0;

        M3CC_TECH.CopyToStoragePoint();
        this.MoneyUI.ToBuild_pub();

        nGem = (int)ChaID.sData.nGem13;
        this.gemLabel.text = Currency.get_dot_2(nGem);

        // Runs before the level label is written, so a level-up applied by StatsExpSlider shows in
        // this same refresh.
        this.StatsExpSlider();

        // Energy fill is current over maximum, e.g. 37 / 50 = 0.74. The value passes through
        // FixFloat with 2, and Mathf.Min caps it at 1, so 60 / 50 still shows a full bar.
        float fenmu = (float)ChaID.sData.byEnergyRT63 / ChaID.sData.byEnergy5;
        this.energy.sliderValue = Mathf.Min(1f, xd_gameware.FixFloat(fenmu, 2));
        this.energy.ForceUpdate();

        this.playerLevelLabel.text = string.Format("{0}", ChaID.sData.byLevel3);
        this.playerNamed.text = ChaID.szCharName;

        string strVIPDescY = M3MoneyPro.GetVIPDesc();
        this.VIP.text = string.Format(strVIPDescY, ChaID.sData.byVIP12);

        string sTextf = mb.GetLangByTag("city_info_power");
        int nP = M3StatusExp.CAST_onStatusMaxForces();

        this.poweLabel.text = string.Format("{0} {1}", sTextf,
            Currency.get_dot_2(nP));
        // The slider's maximum is at least the current power. For example, power 800 against a cap
        // of 1000 gives 0.8, while power 1200 gives 1.0 instead of overflowing.
        int nMaxP = Mathf.Max(nP, M3CC_SHIP_AP.GetMAX_power());
        this.powerStatus.sliderValue = (float)nP / nMaxP;
        this.powerStatus.ForceUpdate();
    }

    public void UpdateEnergy_now()
    {
        // Same energy computation as RefreshData, for redrawing the energy bar alone.
        float fenmu = (float)ChaID.sData.byEnergyRT63 / ChaID.sData.byEnergy5;
        this.energy.sliderValue = Mathf.Min(1f, xd_gameware.FixFloat(fenmu, 2));
        this.energy.ForceUpdate();
    }

    public void StatsSetIconUpdate()
    {
        int chaIconID = ChaID.sData.byIcon80;
        if (chaIconID == 1 || chaIconID == 2) {
            this.chaIcon.spriteName = byChaIconNames[(int)ChaID.sData.byIcon80];
        }
        else if (chaIconID > 50) {
            this.chaIcon.spriteName = "photo_icon_" + (chaIconID - 50);
        }
    }

    /// <summary>
    /// Same power label and slider logic as RefreshData, without the other fields.
    /// </summary>
    public void StatsUpdatePowerAP()
    {
        string sTextf = mb.GetLangByTag("city_info_power");
        int nP = M3StatusExp.CAST_onStatusMaxForces();

        this.poweLabel.text = string.Format("{0} {1}", sTextf,
            Currency.get_dot_2(nP));
        int nMaxP = Mathf.Max(nP, M3CC_SHIP_AP.GetMAX_power());
        this.powerStatus.sliderValue = (float)nP / nMaxP;
        this.powerStatus.ForceUpdate();
    }

    void StatsExpSlider()
    {
        // Raises at most one level per call. Example: level 5 needs 1000 exp and the player holds
        // 1300, so the level becomes 6 and exp 300. This happens only if level 6 exists in
        // level_map; otherwise nothing changes.
        int nPreLvl = ChaID.sData.byLevel3;
        if (mb.level_map.ContainsKey(nPreLvl)) {
            mb_lvl dp = mb.level_map[nPreLvl];
            int exp = (int)ChaID.sData.nExp4;
            if (dp.nExp <= exp) {
                int nNexLvl = nPreLvl + 1;
                if (mb.level_map.ContainsKey(nNexLvl)) {
                    mb_lvl dp2 = mb.level_map[nNexLvl];
                    // Writes into the shared ChaID.sData record, so the new level and exp persist
                    // beyond this display. The power AP sort, ship list request and task update
                    // follow from it.
                    ChaID.sData.byLevel3 = (byte)(nNexLvl);
                    exp = Mathf.Max(0, exp - dp.nExp);
                    ChaID.sData.nExp4 = (uint)exp;
                    M3CC_SHIP_AP.SortPowerAP();
                    ShipData.ReqShipList();
                    M3GiftShake.StatsUpdateTaskGoto();
                }
            }
        }
    }

    public void RefreshCapacity()
    {
        // Recomputes growth for all resources, then forces a data refresh so the bar shows the new
        // values.
        RESOURCE_GrowTe.RESOURCE_StatsGrow();
        M3GameTe.ForceUpdateData_now();
    }

    public void StatsMineCapaByID(int sResID)
    {
        // Resets this resource's growth point and capacity to 0, then rebuilds them from every
        // building slot whose resource type matches. The slot index i is passed along, and empty
        // slots (type 0) are skipped.
        RESOURCE_GrowTe.RESOURCE_GrowPoint[sResID] = 0;
        RESOURCE_GrowTe.RESOURCE_Capacity[sResID] = 0;

        int[] s_BuildRes = BuildData.s_BuildRes;
        for (int i = 0, imax = s_BuildRes.Length; i < imax; ++i) {
            int p = s_BuildRes[i];
            if (p == 0) {
                continue;
            }
            if (p == sResID) {
                RESOURCE_GrowTe.M3IB_StatsGrowPoint(p, i);
                RESOURCE_GrowTe.M3IB_StatsCapacity(p, i);
            }
        }
        M3GameTe.ForceUpdateData_now();
    }

    public static void GameTe_callback(int d)
    {
        // Bonus and tech tables are refreshed before the growth loop, which reads TECH_GrowPoint
        // and the BUFF fields.
        RESOURCE_GrowTe.RefreshBuffGrow();
        M3CC_TECH.CopyToMineGrow();
        M3CC_TECH.CopyToStoragePoint();
        M3CC_BUFF_gamelvl.CopyToBUFF();

        // IDs 1 to 5 select the matching grow function in Funcs; 0 is skipped because its slot is
        // null.
        int[] minPcs = { 0, 1, 2, 3, 4, 5 };
        for (int i = 0, imax = minPcs.Length; i < imax; ++i) {
            if (minPcs[i] == 0) {
                continue;
            }
            F_MineGrowPerSecond f2 = Funcs[minPcs[i]];
            f2(minPcs[i]);
        }
        // After all five resources have grown, the game data is pushed, the game timer state is
        // updated and the micro view is refreshed with 1.
        M3GameTe.ForceUpdateData_now();
        M3GameTe.UpdateTe();
        int nMega = 1;
        M3UIMicro.StatsUpdateMicro_now(nMega);
    }

    private static void M3IB_MineGrowOnGold(int gID)
    {
        int levelupid = RESOURCE_GrowTe.BUFF_Capacity(gID);
        // No growth when stock is already at or above capacity. Stock above capacity is left as it
        // is, not cut down to the cap.
        if (levelupid <= (int)ChaID.sData.nGold14) {
            return;
        }
        // Sums bonus percentages from tech, level buffs, gold buff, VIP, post and fortress;
        // multiplying by 0.01f turns the sum into a fraction.
        int totlvId = M3CC_TECH.TECH_GrowPoint[gID]
            + M3CC_BUFF_gamelvl.BUFF_wGold85
            + RESOURCE_GrowTe.BUFF_GoldGrow
            + M3CC_vip.vip_ResGrowUp
            + M3CC_BUFF_post.BUFF_wResGrow
            + M3CC_FORTRESS.BUFF_ResGrow_UpVal;
        float totl = totlvId * 0.01f;
        int pt1 = RESOURCE_GrowTe.RESOURCE_GrowPoint[gID]
            + RESOURCE_GrowTe.ccResAddition;
        // Base growth plus the floored bonus. Example: growth 100 with bonus 25 gives 125. With
        // stock 900 and capacity 1000, the clamp below stores 1000, not 1025.
        int gained = pt1
            + Mathf.FloorToInt(pt1 * totl);
        int gainedMax = (int)ChaID.sData.nGold14 + gained;
        ChaID.sData.nGold14 = (uint)Mathf.Min(levelupid, gainedMax);
    }

    /// <summary>
    /// Same formula as gold, with metal's own buff fields in the bonus sum.
    /// </summary>
    private static void M3IB_MineGrowOnMetal(int gID)
    {
        int levelupid = RESOURCE_GrowTe.BUFF_Capacity(gID);
        if (levelupid <= (int)ChaID.sData.nMetal15) {
            return;
        }
        int totlvId = RESOURCE_GrowTe.BUFF_MetalGrow
            + M3CC_BUFF_gamelvl.BUFF_wMetalGrow81
            + M3CC_TECH.TECH_GrowPoint[gID]
            + M3CC_vip.vip_ResGrowUp
            + M3CC_BUFF_post.BUFF_wResGrow
            + M3CC_FORTRESS.BUFF_ResGrow_UpVal;
        float totl = totlvId * 0.01f;
        int pt1 = RESOURCE_GrowTe.RESOURCE_GrowPoint[gID]
            + RESOURCE_GrowTe.ccResAddition;
        int gained = pt1
            + Mathf.FloorToInt(pt1 * totl);
        int gainedMax = (int)ChaID.sData.nMetal15 + gained;
        ChaID.sData.nMetal15 = (uint)Mathf.Min(levelupid, gainedMax);
    }

    /// <summary>
    /// Same formula as gold, with oil's own buff fields in the bonus sum.
    /// </summary>
    private static void M3IB_MineGrowOnOil(int gID)
    {
        int levelupid = RESOURCE_GrowTe.BUFF_Capacity(gID);
        if (levelupid <= (int)ChaID.sData.nOil16) {
            return;
        }
        int totlvId = RESOURCE_GrowTe.BUFF_OilGrow
            + M3CC_BUFF_gamelvl.BUFF_wOilGrow82
            + M3CC_TECH.TECH_GrowPoint[gID]
            + M3CC_vip.vip_ResGrowUp
            + M3CC_BUFF_post.BUFF_wResGrow
            + M3CC_FORTRESS.BUFF_ResGrow_UpVal;
        float totl = totlvId * 0.01f;
        int pt1 = RESOURCE_GrowTe.RESOURCE_GrowPoint[gID]
            + RESOURCE_GrowTe.ccResAddition;
        int gained = pt1
            + Mathf.FloorToInt(pt1 * totl);
        int gainedMax = (int)ChaID.sData.nOil16 + gained;
        ChaID.sData.nOil16 = (uint)Mathf.Min(levelupid, gainedMax);
    }

    /// <summary>
    /// Same formula as gold, with silicon's own buff fields in the bonus sum.
    /// </summary>
    private static void M3IB_MineGrowOnSilicon(int gID)
    {
        int levelupid = RESOURCE_GrowTe.BUFF_Capacity(gID);
        // The stock is read once and reused as the base for gainedMax.
        int lvComAha = (int)ChaID.sData.nSilicon17;  //资源现存
        if (levelupid <= (int)ChaID.sData.nSilicon17) {
            return;
        }
        int totlvId = RESOURCE_GrowTe.BUFF_SiliconGrow
            + M3CC_BUFF_gamelvl.BUFF_wSilicon83
            + M3CC_TECH.TECH_GrowPoint[gID]
            + M3CC_vip.vip_ResGrowUp
            + M3CC_BUFF_post.BUFF_wResGrow
            + M3CC_FORTRESS.BUFF_ResGrow_UpVal;
        float totl = totlvId * 0.01f;
        int pt1 = RESOURCE_GrowTe.RESOURCE_GrowPoint[gID]
            + RESOURCE_GrowTe.ccResAddition;
        int gained = pt1
            + Mathf.FloorToInt(pt1 * totl);
        int gainedMax = lvComAha + gained;
        ChaID.sData.nSilicon17 = (uint)Mathf.Min(levelupid, gainedMax);
    }

    /// <summary>
    /// Same formula as gold, with uranium's own buff fields in the bonus sum.
    /// </summary>
    private static void M3IB_MineGrowOnUranium(int gID)
    {
        int levelupid = RESOURCE_GrowTe.BUFF_Capacity(gID);
        if (levelupid <= (int)ChaID.sData.nUranium18) {
            return;
        }
        int totlvId = RESOURCE_GrowTe.BUFF_UraniumGrow
            + M3CC_BUFF_gamelvl.BUFF_wUranium84
            + M3CC_TECH.TECH_GrowPoint[gID]
            + M3CC_vip.vip_ResGrowUp
            + M3CC_BUFF_post.BUFF_wResGrow
            + M3CC_FORTRESS.BUFF_ResGrow_UpVal;
        float totl = totlvId * 0.01f;
        int pt1 = RESOURCE_GrowTe.RESOURCE_GrowPoint[gID]
            + RESOURCE_GrowTe.ccResAddition;
        int gained = pt1
            + Mathf.FloorToInt(pt1 * totl);
        int gainedMax = (int)ChaID.sData.nUranium18 + gained;
        ChaID.sData.nUranium18 = (uint)Mathf.Min(levelupid, gainedMax);
    }
    #endregion


    #region Guide function
    public static void GUIDE_DOChaGUI_Open()
    {
        // Each GUIDE_ method returns early, or returns an empty array, when no info bar is
        // registered on M3GameTe.
        M3InfoBar infoUI = M3GameTe.infoUI;
        if (infoUI == null) {
            return;
        }
        // Reuses the click handler so the guide's opening gets the same touch blocking and
        // callbacks as a real click.
        infoUI.MP_onPlayerGUIHandler(infoUI.playerGUI);
    }

    public static void GUIDE_DOIslandCenter_Open()
    {
        M3InfoBar infoUI = M3GameTe.infoUI;
        if (infoUI == null) {
            return;
        }
        infoUI.MP_onIslandCenterHandler(infoUI.islandCenter);
    }

    public static int[] GUIDE_GotoIslandCenter_1st()
    {
        M3InfoBar infoUI = M3GameTe.infoUI;
        if (infoUI == null) {
            return new int[0];
        }

        // Returns the island centre's local position with both axes rounded up, as {x, y}.
        Vector3 lpt = GuideData.LocalInParents(infoUI.islandCenter);
        int[] rts = new int[2];
        rts[0] = Mathf.CeilToInt(lpt.x);
        rts[1] = Mathf.CeilToInt(lpt.y);

        return rts;
    }

    public static int[] GUIDE_ScaleIslandCenter()
    {
        M3InfoBar infoUI = M3GameTe.infoUI;
        if (infoUI == null) {
            return new int[0];
        }

        Transform t = infoUI.islandCenter.transform;
        Vector3 scale = t.localScale;

        int[] rts = new int[2];
        // Adds 10 and 12 to the rounded-up scale, e.g. scale 1,1 gives {11, 13}.
        rts[0] = 10 + Mathf.CeilToInt(scale.x);
        rts[1] = 12 + Mathf.CeilToInt(scale.y);

        return rts;
    }

    public static int[] GUIDE_GotoLeaderIcon_1st(int xRel, int yRel)
    {
        M3InfoBar infoUI = M3GameTe.infoUI;
        if (infoUI == null) {
            return new int[0];
        }

        Vector3 lpt = GuideData.LocalInParents(infoUI.chaIcon.gameObject);
        int[] rts = new int[2];
        // Offsets the rounded-up leader icon position by the caller's xRel and yRel, e.g. position
        // 40.2, -15.5 with offsets 5, 5 gives {46, -10}.
        rts[0] = xRel + Mathf.CeilToInt(lpt.x);
        rts[1] = yRel + Mathf.CeilToInt(lpt.y);

        return rts;
    }
    #endregion
}
