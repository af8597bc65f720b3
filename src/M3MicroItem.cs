/*
 * Drives one icon button on the HUD, with AutoMicroID choosing a slot in two tables of handlers
 * that line up by index: TeFuncs refreshes the icon and label when ToBuild runs, and OpenFuncs
 * opens a panel when the button is clicked. Refresh handlers either show a count such as "2/3" and
 * stop any countdown, or show the icon of the running job and start the Countdown coroutine with
 * that job's end time. The march handlers also write TeCombatCostTime and TeSavedStatus, which
 * Countdown reads to choose between a percent and a time text. Init registers the click, and
 * BindAtlas must run before ToBuild because most refresh handlers draw through mAtlas.
 */
using UnityEngine;
using System.Collections;

public class M3MicroItem : MonoBehaviour{
    /// <summary>
    /// Takes the item so the static handlers in both tables can act on the instance that was
    /// refreshed or clicked.
    /// </summary>
    public delegate void M3MI_delegate(M3MicroItem s);

    #region Publics
    /// <summary>
    /// Set only by BindAtlas and used for every sprite change, so it must be bound before the first
    /// ToBuild.
    /// </summary>
    private IconAtlasList mAtlas;

    public UILabel propLabel;
	public UISprite sIcon;
    public UISprite propBg;
    /// <summary>
    /// Shared by every item; M3MI_onActivityTe plays the edge effect only while this is above 2.
    /// </summary>
    public static int ActOpenThisUI = 0;
    /// <summary>
    /// Indexes TeFuncs and OpenFuncs, and sSpriteImgs when it is below 8; 9 also switches Countdown
    /// into percent mode.
    /// </summary>
    public int AutoMicroID;
    public GameObject GE;
    public GameObject TeCol;
    public tk2dSpriteAnimator fxEdge;

    /// <summary>
    /// Copied from the running job's status by the march handlers; Countdown shows a percent only
    /// when it is 4 on item 9.
    /// </summary>
    private int TeSavedStatus = 0;
    /// <summary>
    /// Divisor of the percent in Countdown; handlers reset it to 1 before reading a job, so a stale
    /// value is never reused.
    /// </summary>
    private int TeCombatCostTime = 1;
	#endregion

	/// <summary>
	/// Created by InitTabMarks and destroyed by ForceNoMatch, so it can be null at any time and is
	/// checked before use.
	/// </summary>
	GameObject TanIcon = null;
	Vector3 IconAlertPos = Vector3.zero;
	TabSlider TanUpdown = new TabSlider();

    /// <summary>
    /// Default sprite for AutoMicroID 0 to 7, set by ToBuild before the refresh handler may replace
    /// it.
    /// </summary>
    static string[] sSpriteImgs =
    {
        "IconDis",
        "item_buff_gold_up",
        "item_buff_damage_plus",
        "bldg_zhi_zao_che_jian",
        "bldg_ke_yan_zhong_xin",
        "bldg_chuan_wu",
        "tech_build_speed_up",
        "new_build_process"
    };
    #region Init
    /// <summary>
    /// Hooks the click to M3MI_onMicroHandler and keeps the edge effect off until a handler turns
    /// it on.
    /// </summary>
    public void Init()
    {
	    UIEventListener.Get(TeCol).onClick = M3MI_onMicroHandler;
        if (fxEdge != null)
        {
            fxEdge.playAutomatically = false;
            M3CC_LABEL.SetAnimatorFX(fxEdge, false);
        }
    }

    public void BindAtlas(IconAtlasList atlas)
    {
        mAtlas = atlas;
    }

	/// <summary>
	/// Loads the marker prefab and parents it under this item; if the load fails TanIcon stays
	/// null.
	/// </summary>
	void InitTabMarks()
	{
		GameObject p = M3CC_LABEL.LoadUI("board/SpriteMarker");
		
		if (p == null)
		{
			return;
		}
		
		TanIcon = NGUITools.AddChild(gameObject, p);
		TanIcon.name = "Marker";
		Transform marker = TanIcon.transform;
		// Offset so the marker sits on the icon's upper right.
		marker.localPosition = new Vector3(13f, 5f, 0f);
		
		// TanUpdown drives the bobbing tween that M3UIPrefs.UpdownTweener starts or stops.
		TanUpdown.Init(TanIcon);
		M3CC_LABEL.SetButtonIcon(TanIcon, false);
	}
	
    /// <summary>
    /// Puts the item back to its plain look: base label scale, no edge effect, no marker.
    /// </summary>
    void ForceNoMatch()
    {
        M3CC_LABEL.SetTeLabelScale(propLabel, M3CC_LABEL.FONT_MEMO_007);
        M3CC_LABEL.SetAnimatorFX(fxEdge, false);
		if (TanIcon != null)
		{
			NGUITools.Destroy(TanIcon);
			TanIcon = null;
		}
    }
    #endregion

    /// <summary>
    /// Refresh handlers by AutoMicroID, index 0 doing nothing; 18 entries, so ids up to 17 can be
    /// refreshed.
    /// </summary>
    M3MI_delegate[] TeFuncs = {
                             null,
                             M3MI_onGoldBuff,//入口0
                             M3MI_onFightBuff,//入口1
                             M3MI_onWorkshop,//制造车间
                             M3MI_onTechCenter,//科研中心
                             M3MI_onChuangWu,//船务
                             M3MI_onBuildSlot,//建造槽
                             M3MI_onBuySlot,//付费建造槽
                             M3MI_onMission,//任务
                             M3MI_onStatsFight, //出征
                             M3MI_onStatsDefend, //侦查
                             M3MI_onGiftTe, //礼包
                             M3MI_onActivityTe, //活动
                             M3MI_onStatsAssist, ///援助
                             M3MI_onStatsAssistOther,//援助其他玩家
                             M3MI_onStatsKingWar,//国王战
                             M3MI_onStatsAlliesWar,//部落联盟战
                             M3MI_s
                         };

    /// <summary>
    /// Click handlers for the same ids; 1, 2 and 6 share the island centre, 9 and 14 to 16 share
    /// the war panel, and 17 and 18 only reset the look.
    /// </summary>
    M3MI_delegate[] OpenFuncs = {
                               null,
                               M3MI_onIslandCenter,
                               M3MI_onIslandCenter,
                               M3MI_onOpenWorkshop,
                               M3MI_onOpenTech,
                               M3MI_onOpenShip,
                               M3MI_onIslandCenter,
                               M3MI_onOpenPaySlot,
                               M3MI_onOpenMission,
                               M3MI_onOpenWarTe ,
                               M3MI_onOpenDefendTe,
                               M3MI_onOpenLotto,//礼包
                               M3MI_onOpenActivity,//活动
                               M3MI_onOpenAssistTe,//援助
                               M3MI_onOpenWarTe,//援助其他玩家
                               M3MI_onOpenWarTe,//国王战
                               M3MI_onOpenWarTe,//部落联盟战
			                   M3MI_s,//空图标- 
			                   M3MI_s //空图标-
                           };
	/// <summary>
	/// An id whose entry is null, such as 0, ignores the click.
	/// </summary>
	void M3MI_onMicroHandler(GameObject go)
	{
		M3MI_delegate onClick = OpenFuncs[AutoMicroID];
		if (onClick != null)
		{
			onClick(this);
		}
	}

    #region To Build
    /// <summary>
    /// Sets the default sprite first so a handler that draws its own icon, like the workshop with a
    /// job, overrides it.
    /// </summary>
    public void ToBuild()
    {
        if (AutoMicroID < 8)
        {
            string img = sSpriteImgs[AutoMicroID];

            mAtlas.SetSprite(sIcon, img);
        }

        M3MI_delegate onActive = TeFuncs[AutoMicroID];
        if (onActive != null)
        {
            onActive(this);
        }
    }
    #endregion

    #region buff
    /// <summary>
    /// Recomputes the buff count, then shows it against a fixed cap of 5.
    /// </summary>
    static void M3MI_onGoldBuff(M3MicroItem s)
    {
        RESOURCE_GrowTe.StatsBUFF_n();
        SetPropBkMode(s, 30f, 14f);
        s.propLabel.text = string.Format("{0}/{1}", RESOURCE_GrowTe.BUFF_n, 5);
    }

    /// <summary>
    /// Locks touch until the slide ends, enters idle while open and leaves it on dismiss, then
    /// fills the panel by which button opened it.
    /// </summary>
    static void M3MI_onIslandCenter(M3MicroItem micro)
    {
        M3CC_LABEL.PlayButtonSound();
        M3IslandCenter frame = M3UI2DParent.GetOrCreateFrame<M3IslandCenter>();
        if (frame == null)
        {
            return;
        }
        M3GameTe.TouchProtect(true);
        frame.AddOnSlideTo(M3GameTe.TouchProtect_dis, true);
        frame.AddOnSlideTo(M3GameTe.DOIdleOn, true);
        frame.AddOnDismissed(M3GameTe.DOIdleDone, true);

        frame.ToSlide(M3UI2DParent.DEPTH_TOP1);

        // Id 1 and any unlisted id build the default page; 6 opens the build page and 2 the prop
        // page.
        if (micro.AutoMicroID == 1)
        {
            frame.Build();
        }
        else if (micro.AutoMicroID == 6)
        {
            frame.ToBuild_build();
        }
        else if (micro.AutoMicroID == 2)
        {
            frame.ToBuild_prop();
        }
        else
        {
            frame.Build();
        }
    }
    /// <summary>
    /// Same as the gold buff but against a fixed cap of 8.
    /// </summary>
    static void M3MI_onFightBuff(M3MicroItem s)
    {
        M3CC_BUFF.StatsBUFF_n();
        SetPropBkMode(s, 30f, 14f);
        s.propLabel.text =
            string.Format("{0}/{1}",
                          M3CC_BUFF.BUFF_n,
                          8);
    }

    /// <summary>
    /// Scales the label background: 30 by 14 for count text, 35 by 15 for the wider countdown text.
    /// </summary>
    static void SetPropBkMode(M3MicroItem s, float w, float h)
    {
        Transform tran = s.propBg.transform;
        tran.localScale = new Vector3(w, h, 1f);
    }
    #endregion

    #region 制造车间
    static void M3MI_onOpenWorkshop(M3MicroItem sp)
    {
        M3CC_LABEL.PlayButtonSound();
        M3UIWorkshop.DOGotoWorkshop(M3UI2DParent.DEPTH_TOP1);
    }

    /// <summary>
    /// Shows the count whenever a slot is free or nothing is working; only at the VIP cap with a
    /// job does it show the item icon and countdown. With 2 made, cap 2 and a job tag, the
    /// countdown branch runs.
    /// </summary>
    static void M3MI_onWorkshop(M3MicroItem s)
    {
        ulong tag = 0;
        PropData.GetWorking(out tag);

        int max = M3CC_vip.vip_PropMadeUp;
        int madem = PropData.GetPropMadeTE_num();
        if (madem < max || tag == 0)
        {
            SetPropBkMode(s, 30f, 14f);

            s.propLabel.text =
                            string.Format("{0}/{1}", madem, max);

            s.UpdateTECancel();
        }
        else
        {
            SetPropBkMode(s, 35f, 15f);

            TEMadeItem t = PropData.s_ItemTeMap[tag];
            // Without an app entry for the item the default workshop sprite from ToBuild remains.
            if (mb.item_app_map.ContainsKey(t.nItemID2))
            {
                mb_item_app item = mb.item_app_map[t.nItemID2];
                s.mAtlas.SetSprite(s.sIcon, item.szIconAddr);
            }

            int enTime = t.nTimeout4;
            s.Begin(enTime);
        }
    }
    #endregion

    #region 科研中心
    static void M3MI_onOpenTech(M3MicroItem sp)
    {
        M3CC_LABEL.PlayButtonSound();
        M3UITechCenter.DOGotoResearch(M3UI2DParent.DEPTH_TOP1);
    }

    /// <summary>
    /// A countdown starts only if research is queued and one is working; otherwise the label reads
    /// the literal "0/1".
    /// </summary>
    static void M3MI_onTechCenter(M3MicroItem s)
    {
        ulong tag = 0;
        int xNum = TechData.s_TechTeMap.Count;

        TechData.GetWorking(out tag);
        if (xNum == 0 || tag == 0)
        {
            SetPropBkMode(s, 30f, 14f);

            s.propLabel.text = "0/1";

            s.UpdateTECancel();
        }
        else
        {
            SetPropBkMode(s, 35f, 15f);

            TETech p = TechData.s_TechTeMap[tag];
            if (mb.tech_app_map.ContainsKey(p.nTechID2))
            {
                
                mb_tech_app tt1 = mb.tech_app_map[p.nTechID2];
                s.mAtlas.SetSprite(s.sIcon, tt1.szIconAddr);
            }

            int enTime = p.nTimeout4;
            s.Begin(enTime);
        }
    }
    #endregion

    #region 船务
    /// <summary>
    /// Opens the ship factory on whichever of the two ship types has the higher level; a tie picks
    /// 1, and levels 3 and 5 pick 2.
    /// </summary>
    static void M3MI_onOpenShip(M3MicroItem sp)
    {
		M3CC_LABEL.PlayButtonSound();
		M3UIShipFactory frame = M3UI2DParent.GetOrCreateFrame<M3UIShipFactory>();
		if (frame == null)
		{
			return;
		}
		M3GameTe.TouchProtect(true);
		frame.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
	    frame.AddOnSlideTo(M3GameTe.DOIdleOn, true);
	    frame.AddOnDismissed(M3GameTe.DOIdleDone, true);
		frame.AddOnSlideTo(frame.M3UI_DOInfeedRecovery, true);
		frame.ToSlide(M3UI2DParent.DEPTH_TOP1);

		int lv1 = ShipData.getLevel(1);
		int lv2 = ShipData.getLevel(2);	
		int pick = 1;
		if (lv2 > lv1)
		{
		    pick = 2;
		} 
		frame.ToBuild_ship(pick);
	}

    /// <summary>
    /// Refresh updates BUFF_n, which is shown as the cap, while the countdown branch needs at least
    /// 2 ships working and a tag.
    /// </summary>
    static void M3MI_onChuangWu(M3MicroItem s)
    {
        M3CC_SHIP_ACCEL.Refresh();

        ulong tag = 0;

        int madem = ShipData.GetWorking(out tag);

        int max = M3CC_SHIP_ACCEL.BUFF_n;
        if (madem < 2 || tag == 0)
        {
            SetPropBkMode(s, 30f, 14f);

            s.propLabel.text =
                            string.Format("{0}/{1}", madem, max);

            s.UpdateTECancel();
        }
        else
        {
            SetPropBkMode(s, 35f, 15f);

            TEMadeShip p = ShipData.s_ShipTeMap[tag];

            int nShip3 = p.wShipID3;
            if (mb.ship_app_map.ContainsKey(nShip3))
            {
                mb_ship_app tt1 = mb.ship_app_map[nShip3];
                s.mAtlas.SetSprite(s.sIcon, tt1.szIconAddr);
            }

            int enTime = p.nTimeout5;
            s.Begin(enTime);
        }
    }
    #endregion
    /// <summary>
    /// The string overload only stops coroutines started by name, which is how Begin starts
    /// Countdown.
    /// </summary>
    public void UpdateTECancel()
    {
        StopCoroutine("Countdown");
    }

    #region Build Te
    /// <summary>
    /// Same rule as the workshop: count while a slot is free or idle, countdown to the working
    /// build only at the cap.
    /// </summary>
    static void M3MI_onBuildSlot(M3MicroItem s)
    {
        int madem = BuildData.GetBuildTE_num();
        int maxm = M3CC_vip.vip_BuildTE;
        ulong tag2 = 0;
        BuildData.GetWorking(out tag2);

        if (madem < maxm || tag2 == 0)
        {
            SetPropBkMode(s, 30f, 14f);

            s.propLabel.text =
                            string.Format("{0}/{1}", madem, maxm);

            s.UpdateTECancel();
        }
        else
        {
            SetPropBkMode(s, 35f, 15f);

            TEBuild p = BuildData.s_BuildTeMap[tag2];
            int enTime = p.nTimeout5;

            s.Begin(enTime);
        }
    }

    /// <summary>
    /// Hides the button's GE icon; the sprite stays the default from ToBuild.
    /// </summary>
    static void M3MI_onBuySlot(M3MicroItem s)
    {
        M3CC_LABEL.SetButtonIcon(s.GE, false);
    }
	
	static void M3MI_onOpenPaySlot(M3MicroItem s)
	{
		
	}

    /// <summary>
    /// Stopping first keeps at most one Countdown running per item when a refresh restarts it.
    /// </summary>
    void Begin(int EndTimeSecs)
    {
        StopCoroutine("Countdown");
        StartCoroutine("Countdown", EndTimeSecs);
    }
    #endregion

    /// <summary>
    /// Remaining seconds come from the end time minus the current time, clamped at zero, so an
    /// already ended job skips both loops.
    /// </summary>
    IEnumerator Countdown(int EndTimeSecs)
    {
        int secs = EndTimeSecs - xd_gameware.GetCurTime();
		if (secs < 0)
		{
			secs = 0;
		}
        // Percent mode needs item 9 and a saved status of 4, and only M3MI_onStatsFight gives item
        // 9 its status.
        bool isStayPercent = (AutoMicroID == 9);	//9为出征图标
        isStayPercent &= (TeSavedStatus == 4);

        //独立显示出征倒计时
        if (isStayPercent)
        {
            while (secs > 0)
            {
                secs = EndTimeSecs - xd_gameware.GetCurTime();

                // With a cost of 600 and 150 seconds left, s is 0.75 and the label shows 75%.
                float s = 1f - (float)secs / (float)TeCombatCostTime;
                int percent = Mathf.FloorToInt(s * 100f);
                propLabel.text = string.Format("{0}%", percent);

                // Ticks every second in the last hour and every minute before it, to save updates
                // on long jobs.
                if (secs <= 3600)
                {
                    yield return CoroutineTool.waitForSeconds_1;
                }
                else
                {
                    yield return CoroutineTool.waitForSeconds_60;
                }
            }
            // The loop exits once time runs out, so the last computed percent is replaced with a
            // full bar.
            propLabel.text = "100%";
        }
        else
        {
			// The remaining time is read after the loop test, so the last label written is for the
			// first remaining time at or below zero.
			while (secs > 0)
			{
				secs = EndTimeSecs - xd_gameware.GetCurTime();
				
				propLabel.text = StringTime.getStringFromSecs(secs);
				if (secs <= 3600)//小于1小时
				{
					yield return CoroutineTool.waitForSeconds_1;
				}
				else
				{
					yield return CoroutineTool.waitForSeconds_60;
				}
			}
        }
    }
    #region 任务
    /// <summary>
    /// Fixed task icon with no count or countdown.
    /// </summary>
    public static void M3MI_onMission(M3MicroItem s)
    {
        M3CC_LABEL.SetButtonIcon(s.GE, false);
        s.ForceNoMatch();
        s.mAtlas.SetSprite(s.sIcon, "task_tubiao");
    }

    static void M3MI_onOpenMission(M3MicroItem d1)
    {
        M3CC_LABEL.PlayButtonSound();
        M3UIMission frame = M3UI2DParent.GetOrCreateFrame<M3UIMission>();
        if (frame == null)
        {
            return;
        }
        M3GameTe.TouchProtect(true);
        frame.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
        frame.AddOnSlideTo(M3GameTe.DOIdleOn, true);
        frame.AddOnDismissed(M3GameTe.DOIdleDone, true);
        frame.Build();
        frame.ToSlide(M3UI2DParent.DEPTH_TOP1);
    }
    #endregion
    #region 沙漏
	/// <summary>
	/// Used by the empty slots; it only resets the look.
	/// </summary>
	static void M3MI_s(M3MicroItem s)
	{
		s.ForceNoMatch();
	}
	/// <summary>
	/// Never reads its argument, which lets GUIDE_GotoLotto_Open pass null.
	/// </summary>
	static void M3MI_onOpenLotto(M3MicroItem sp)
	{
		M3CC_LABEL.PlayButtonSound();
		M3UILotto frame = M3UI2DParent.GetOrCreateFrame<M3UILotto>();
		if (frame == null)
		{
			return;
		}
		M3GameTe.TouchProtect(true);
		frame.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
		frame.AddOnSlideTo(M3GameTe.DOIdleOn, true);
		// The marker update and guide event run after the slide, once the panel is on screen.
		frame.AddOnSlideTo(frame.M3UI_DOUpdateMarker, true);
		frame.AddOnSlideTo(M3UIGuide.AckOnGuideSlideToRstEvent, true);
	    frame.AddOnDismissed(M3GameTe.DOIdleDone, true);
	    frame.Build();
		frame.ToSlide(M3UI2DParent.DEPTH_TOP1);
	}
    /// <summary>
    /// ForceNoMatch destroys the marker first, so it is recreated here on each refresh before its
    /// bobbing is set.
    /// </summary>
    public static void M3MI_onGiftTe(M3MicroItem s)
    {
        M3CC_LABEL.SetButtonIcon(s.GE, false);
        s.ForceNoMatch();

        s.mAtlas.SetSprite(s.sIcon, "item_baoxiang_09");
		
		if (s.TanIcon == null)
		{
			s.InitTabMarks();
		}
		
		// The marker bobs if a card can be claimed, the free draw count is zero, or more exploring
		// is possible.
		bool tabmark = SLottoSCard.CanGot() 
					   || (SLottoSCard.byLotFree3 == 0)
					   || (M3TabExplore.canExploreMore);
		
		if (s.TanIcon != null)
		{
			M3UIPrefs.UpdownTweener(s.TanIcon, ref s.TanUpdown, tabmark);
		}
    }
    #endregion

    #region 活动
    /// <summary>
    /// The edge animation restarts from frame 0 on each refresh while ActOpenThisUI is above 2.
    /// </summary>
    public static void M3MI_onActivityTe(M3MicroItem s)
    {
        M3CC_LABEL.SetButtonIcon(s.GE, false);
        s.ForceNoMatch();

        s.mAtlas.SetSprite(s.sIcon, "activite_menu_icon");
        if (M3MicroItem.ActOpenThisUI > 2)
        {
            M3CC_LABEL.SetAnimatorFX(s.fxEdge, true);
            s.fxEdge.PlayFromFrame(0);
        }
        else
        {
            s.fxEdge.Stop();
            M3CC_LABEL.SetAnimatorFX(s.fxEdge, false);
        }
    }
    /// <summary>
    /// Pops the panel up rather than sliding it, unlocking touch and updating the fader when the
    /// popup finishes; Build runs after Popup. The argument is never read, so null is accepted.
    /// </summary>
    public static void M3MI_onOpenActivity(M3MicroItem d1)
    {
        M3CC_LABEL.PlayButtonSound();
        M3UIActivity frame = M3UI2DParent.GetOrCreateFrame<M3UIActivity>();
        if (frame == null)
        {
            return;
        }

        M3GameTe.TouchProtect(true);
        frame.Set1stOnFinished(frame.M3UI_DOUpdateFader, true);
        frame.AddOnFinished(M3GameTe.TouchProtect_dis, true);
        frame.AddOnDismissed(M3GameTe.DOIdleDone, true);
        frame.SetOnFadeTo(M3GameTe.DOIdleOn);

        frame.Popup(M3UI2DParent.DEPTH_TOP1);

        frame.Build();
    }
    #endregion

    #region 联盟
    public static void M3MI_onOpenAssistTe(M3MicroItem d1)
    {
        M3CC_LABEL.PlayButtonSound();
        M3UIAssist frame = M3UI2DParent.GetOrCreateFrame<M3UIAssist>();
        if (frame == null)
        {
            return;
        }

        M3GameTe.TouchProtect(true);
        frame.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
        frame.AddOnSlideTo(M3GameTe.DOIdleOn, true);
        frame.AddOnDismissed(M3GameTe.DOIdleDone, true);
        frame.Build();

        frame.ToSlide(M3UI2DParent.DEPTH_TOP1);
    }
    #endregion

    #region 任务

    //npc 动作脚本
    public static void GUIDE_GotoLotto_Open()
    {
        M3MI_onOpenLotto(null);
    }

    public static void GUIDE_GotoAcivity_Open()
    {
        M3MI_onOpenActivity(null);
    }

    #endregion

    /////////////////////////////////////////////////援助
    static void M3MI_onStatsAssistOther(M3MicroItem s)
    {
        ulong TeA = 0;

		s.TeCombatCostTime = 1;
        s.TeSavedStatus = 0;

        s.ForceNoMatch();

        AssistData.GetAssistTeA(out TeA);
        if (TeA == 0)
        {
			M3CC_LABEL.SetButtonIcon(s.GE, false);
			s.mAtlas.SetSprite(s.sIcon, MarchTeStatus.GetAssistIconAddr(1));
            s.UpdateTECancel();
        }
        else
        {
            TEAssistSCard pack = AssistData.s_TEAssistAMap[TeA];

			s.mAtlas.SetSprite(s.sIcon, MarchTeStatus.GetAssistIconAddr(pack.byStatus7));
			
			int status = (int)pack.byStatus7;
			if (status == 1
				|| status == 6)
			{
				M3CC_LABEL.SetButtonIcon(s.GE, true);
				SetPropBkMode(s, 35f, 15f);

			    // Stored for Countdown, but as this item is not id 9 it counts down as time text.
			    s.TeCombatCostTime = pack.nTotalTime9;
				s.TeSavedStatus = (int)pack.byStatus7;
				
				int enTime = pack.nTimeout8;
				s.Begin(enTime);
			}
			else
			{
				M3CC_LABEL.SetButtonIcon(s.GE, false);
			}
        }
    }

    /// <summary>
    /// Never starts a countdown; with no war it shows the icon for status 21, else the war's own
    /// status icon.
    /// </summary>
    static void M3MI_onStatsAlliesWar(M3MicroItem s)
    {
        ulong TeA = 0;

		s.TeCombatCostTime = 1;
        s.TeSavedStatus = 0;

        s.ForceNoMatch();

        FortressData.GetTEAlliesWarA(out TeA);
        if (TeA == 0)
        {
			M3CC_LABEL.SetButtonIcon(s.GE, false);
			int status = 21;
			s.mAtlas.SetSprite(s.sIcon, MarchTeStatus.GetStatusIconAddr(status));
	        s.UpdateTECancel();
        }
        else
        {
			TEHordeBuildSCard pack = FortressData.s_TEHordeBuildMap[TeA];
			
			M3CC_LABEL.SetButtonIcon(s.GE, false);
			
			s.mAtlas.SetSprite(s.sIcon, MarchTeStatus.GetStatusIconAddr(pack.byStatus6));
			
			s.UpdateTECancel();
        }
    }

    /// <summary>
    /// Same as the allies war but with status 7 as the idle icon.
    /// </summary>
    static void M3MI_onStatsKingWar(M3MicroItem s)
    {
        ulong TeA = 0;

		s.TeCombatCostTime = 1;
        s.TeSavedStatus = 0;

        s.ForceNoMatch();

        KingsData.GetTEKingWarA(out TeA);
        if (TeA == 0)
        {
			M3CC_LABEL.SetButtonIcon(s.GE, false);
			int status = 7;
			s.mAtlas.SetSprite(s.sIcon, MarchTeStatus.GetStatusIconAddr(status));
	        s.UpdateTECancel();
        }
        else
        {
			TEKingWarSCard pack = KingsData.s_TEKingWarMap[TeA];
			
			M3CC_LABEL.SetButtonIcon(s.GE, false);
			
			s.mAtlas.SetSprite(s.sIcon, MarchTeStatus.GetStatusIconAddr(pack.byStatus6));
			
			s.UpdateTECancel();
        }
    }
    /// <summary>
    /// With no march shows the status 1 icon; otherwise stores cost and status so Countdown can
    /// show a percent while the status is 4.
    /// </summary>
    static void M3MI_onStatsFight(M3MicroItem s)
    {
        ulong TeA = 0;

		s.TeCombatCostTime = 1;
        s.TeSavedStatus = 0;

        s.ForceNoMatch();

        CombatData.GetCombatTeA(out TeA);
        if (TeA == 0)
        {
			M3CC_LABEL.SetButtonIcon(s.GE, false);
			int status = 1;
			s.mAtlas.SetSprite(s.sIcon, MarchTeStatus.GetStatusIconAddr(status));
	        s.UpdateTECancel();
        }
        else
        {
			M3CC_LABEL.SetButtonIcon(s.GE, true);
            SetPropBkMode(s, 35f, 15f);

            TECombatASCard te = CombatData.s_TeCombatAMap[TeA];
            s.mAtlas.SetSprite(s.sIcon,
                                   MarchTeStatus.GetStatusIconAddr(te.byStatus6));

            s.TeCombatCostTime = te.nCostTime8;
            s.TeSavedStatus = te.byStatus6;

            int enTime = te.nTimeout7;
		    s.Begin(enTime);
        }
    }

    /// <summary>
    /// Shared by several war ids; it opens the defended panel on select state 1 and builds the war
    /// list after the slide starts.
    /// </summary>
    static void M3MI_onOpenWarTe(M3MicroItem sp)
    {
        M3CC_LABEL.PlayButtonSound();
        M3UIDefended frame = M3UI2DParent.GetOrCreateFrame<M3UIDefended>();
        if (frame == null)
        {
            return;
        }

        M3GameTe.TouchProtect(true);
        frame.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
        frame.AddOnSlideTo(frame.M3UI_DOUpdateMarker, true);
        frame.AddOnSlideTo(M3GameTe.DOIdleOn, true);
        frame.AddOnDismissed(M3GameTe.DOIdleDone, true);
        frame.ToSlide(M3UI2DParent.DEPTH_TOP1);

        frame.SetSelectState(1);
        frame.ToBuild_warte();
    }

    /// <summary>
    /// The warning icon is used both with and without an incoming attack; only the button state and
    /// countdown differ.
    /// </summary>
    static void M3MI_onStatsDefend(M3MicroItem s)
    {
        ulong TeA = 0;

		s.TeCombatCostTime = 1;
        s.TeSavedStatus = 0;

        s.ForceNoMatch();

        CombatData.GetCombatTeD(out TeA);
        if (TeA == 0)
        {
			M3CC_LABEL.SetButtonIcon(s.GE, false);
			s.mAtlas.SetSprite(s.sIcon, "attack_warning");
            s.UpdateTECancel();
        }
        else
        {
			M3CC_LABEL.SetButtonIcon(s.GE, true);
            SetPropBkMode(s, 35f, 15f);

            TECombatDSCard pack = CombatData.s_TeCombatDMap[TeA];
            s.mAtlas.SetSprite(s.sIcon, "attack_warning");

            // Saved like a march, but id 10 is not 9, so the countdown is shown as time.
            s.TeCombatCostTime = pack.nTotalTime6;
            s.TeSavedStatus = pack.byStatus4;
			
			
			int enTime = pack.nTimeout5;
		    s.Begin(enTime);
        }
    }

    /// <summary>
    /// Fixed assist icon with the button hidden.
    /// </summary>
    public static void M3MI_onStatsAssist(M3MicroItem sp)
    {
        M3CC_LABEL.SetButtonIcon(sp.GE, false);

        sp.ForceNoMatch();
        const string kIcon_img_011 = "assist_defence";
         sp.mAtlas.SetSprite(sp.sIcon, kIcon_img_011);
    }

    /// <summary>
    /// Lists enemies; Build runs before the slide, unlike the war panel.
    /// </summary>
    public static void M3MI_onOpenDefendTe(M3MicroItem sp)
    {
        M3CC_LABEL.PlayButtonSound();
        M3UIEnemys frame = M3UI2DParent.GetOrCreateFrame<M3UIEnemys>();
        if (frame == null)
        {
            return;
        }
        M3GameTe.TouchProtect(true);
        frame.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
        frame.AddOnSlideTo(M3GameTe.DOIdleOn, true);
        frame.AddOnDismissed(M3GameTe.DOIdleDone, true);
        frame.Build();
        frame.ToSlide(M3UI2DParent.DEPTH_TOP1);
    }
}
