/*
 * Shows one tutorial step over the game screen and routes its clicks. Awake builds the buttons,
 * the text, four reward icons on a loaded atlas and the two arrow tweens. Build then lays out the
 * click frame, hollow mask, arrow, text box and portrait from an mb_guide_app step; the static
 * BorderLocation, BorderSize and MarkLocation take precedence over the step's own points when they
 * hold at least two values. Clicks do no work here: they run static EventDelegate lists that other
 * code fills through the Set and Add methods. Four more lists are fired by the Ack methods, and
 * ReConnUpdateState replays three of them while GUIDE_IsReConn reports true.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class M3UIGuide : M3UI2DFrame
{
	/// <summary>
	/// Count of reward icons built by InitBoonIcon and passed to RewardAni.PropIconGiftInit; STab
	/// is sized to match.
	/// </summary>
	private const int TbBoonNum = 4;

	public GameObject closeButton;
    public GameObject guideBorder;
    public UILabel guideText;
    public GameObject TeCol;
	public GameObject markHollowBorder;

    public GameObject clickBorder;
    public GameObject clickSprite;
    public GameObject markBorder;
    public GameObject markSprite;
	public GameObject markDecline;

    public GameObject IntroBorder;
    public tk2dSprite headStyle;
    public tk2dSprite headStyleRight;

    public GameObject BoonGifts;
    public GameObject BoonGotButton;
    private IconAtlasList STabAtlas;
    private RewardAni[] STab = new RewardAni[TbBoonNum];

	// -------- internal no public member -----
    private Transform mTrans;
    /// <summary>
    /// Up-down tweens for the decline arrow and the mark sprite; OnDestroy kills their Fader
    /// tweens.
    /// </summary>
    private TabSlider MarkDecline = new TabSlider();
    private TabSlider MarkUpdown = new TabSlider();

    /// <summary>
    /// Text box position from the last Build; its y includes the click frame's y when a frame is
    /// set.
    /// </summary>
    private int[] clickTextPoint = new int[2];
	/// <summary>
	/// Throughout this class, an array with fewer than two values means "not set": frames and marks
	/// are placed from [0] and [1] only when Length &gt; 1.
	/// </summary>
	private int[] clickBorderSize = new int[]{};
    private int[] clickBorderPos  = new int[]{};
    private int[] markBorderPos   = new int[]{};

    // ------------------- MODULE -------------------
    public static int[] BorderLocation = new int[]{};
    public static int[] MarkLocation = new int[]{};
    public static int[] BorderSize = new int[]{};

    /// <summary>
    /// Static, so callbacks can be registered without an instance. EventDelegate.Set replaces a
    /// list's contents, Add appends, and oneShot entries are removed after they run.
    /// </summary>
    private static List<EventDelegate> onClickBorderRst = new List<EventDelegate>();
    private static List<EventDelegate> onClickGotButtonRst = new List<EventDelegate>();
    private static List<EventDelegate> onGuideWaitingRst = new List<EventDelegate>();
	private static List<EventDelegate> onGuideCombatDataRst = new List<EventDelegate>();
	private static List<EventDelegate> onGuideDealteRst = new List<EventDelegate>();
	private static List<EventDelegate> onGuideOnSlideTo = new List<EventDelegate>();
	/// <summary>
	/// True only while ReConnUpdateState runs its callbacks, so through GUIDE_IsReConn they can
	/// tell a replay from a live ack.
	/// </summary>
	private static bool GUIDE_reConnState = false; // 斷線重入shadow-copy

    /// <summary>
    /// With the default oneShot false, the border callback survives repeated clicks until it is
    /// replaced.
    /// </summary>
    public static void SetOnClickBorder(EventDelegate.Callback del, bool oneShot = false) {
        EventDelegate.Set(onClickBorderRst, del, oneShot);
    }
    
    public static void AddOnClickBorder(EventDelegate.Callback del, bool oneShot) {
        EventDelegate.Add(onClickBorderRst, del, oneShot);
    }

    public static void SetOnGotButton(EventDelegate.Callback del, bool oneShot) {
        EventDelegate.Set(onClickGotButtonRst, del, oneShot);
    }

	// ------------------- MAIN -------------------
	private void Awake()
	{
		Init();
	}

	/// <summary>
	/// InitSTabAtlas must run before InitBoonIcon, which binds each icon to STabAtlas.
	/// </summary>
	private void Init()
	{
		mTrans = base.transform;
		InitGUIButton();
		InitGuideText();

		InitSTabAtlas();
		InitBoonIcon();
		SFader_s.InitTk2dSprite(IntroBorder);

		MarkUpdown.Init(markSprite);
		MarkDecline.Init(markDecline);
	}

    /// <summary>
    /// Clears GuideData.k_GUIDE_HINT so a later skip does not save the old hint, and kills both
    /// arrow tweens without completing them.
    /// </summary>
    private void OnDestroy()
    {
        GuideData.k_GUIDE_HINT = 0;
        if (MarkDecline.Fader != null) {
            MarkDecline.Fader.Kill(false);
            MarkDecline.Fader = null;
        }

		if (MarkUpdown.Fader != null) {
            MarkUpdown.Fader.Kill(false);
            MarkUpdown.Fader = null;
        }
    }


	// ------------------- GUI -------------------
	private void InitSTabAtlas()
	{
		string k_prefab = "Icon/BoonIconAtlas";
		GameObject item = M3CC_LABEL.LoadUI(k_prefab);
		// A missing prefab leaves STabAtlas unset.
		if (item == null) { return; }

		GameObject go = NGUITools.AddChild(BoonGifts, item);
		STabAtlas = GCBetter.X_GetComponent<IconAtlasList>(go);
	}

	private void InitBoonIcon()
	{
		string PrefabIcon = "preload/"+ "RewardSmall";
		GameObject Item = M3CC_LABEL.LoadUI(PrefabIcon);
		if (Item == null) { return; }

		// Icons sit 40 units apart on x (0, 40, 80 and 120 for four slots) and are named Gift-00
		// to Gift-03.
		float space = 40f;
		for (int i = 0; i < TbBoonNum; ++i)
		{
			GameObject go = NGUITools.AddChild(BoonGifts, Item);
			go.name = "Gift-" + i.ToString("D2");
			Transform t = go.transform;
			t.localPosition = new Vector3(i*space, 0, 0);
			M3CC_LABEL.SetTeColDepth(go, -3.25f);

			RewardAni c1 = go.GetComponent<RewardAni>();
			c1.BindAtlas(STabAtlas);
			c1.Init();
			STab[i] = c1;
		}

		// Gifts and their button stay hidden until Task_InitPropIcon finds the task.
		M3CC_LABEL.SetButtonIcon(BoonGifts, false);
		M3CC_LABEL.SetButtonIcon(BoonGotButton, false);
	}

    private void InitGUIButton()
    {
        UIEventListener.Get(BoonGotButton).onClick = this.M3UI_onClickGotButton;
        UIEventListener.Get(closeButton).onClick = M3UI_onCloseGUI;
        UIEventListener.Get(clickSprite).onClick = M3UI_onClickBorderGUI;
		// TeCol starts without a handler; Build decides per step whether a tap anywhere counts.
		UIEventListener.Get(TeCol).onClick = null;
    }

    private void InitGuideText() 
    {
        M3CC_LABEL.SetButtonIcon(markDecline, false);
        M3CC_LABEL.SetTk2DSpriteInst(headStyle, false);
        M3CC_LABEL.SetTk2DSpriteInst(headStyleRight, false);

		M3CC_LABEL.SetTeLabelScale(guideText, M3CC_LABEL.FONT_DESC_LOC);
		UILabel IntroBT = M3CC_LABEL.FindCall_labelX(this.BoonGotButton, "Label");
		IntroBT.text = mb.GetLangByTag("daily_scene_get");
		M3CC_LABEL.SetTeLabelScale(IntroBT, M3CC_LABEL.FONT_BUTTON);
    }

    /// <summary>
    /// Asks before skipping. Touch protection is switched on at once, and the confirm box's first
    /// finish callback switches it off again. M3UI_DOUpdateFadeout_callback, passed to Build,
    /// performs the skip.
    /// </summary>
    private void M3UI_onCloseGUI(GameObject go)
    {
		M3CC_LABEL.PlayButtonSound();
		M3UIConfirm ackBox = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
		if (ackBox == null) { return; }
		
		string k_text = mb.GetLangByTag("guide_skip_prompt");

		M3GameTe.TouchProtect(true);
		ackBox.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
		ackBox.AddOnFinished(ackBox.M3UI_DOUpdateFader, true);
		ackBox.AddOnFinished(ackBox.M3UI_DOUpdateScaler, true);
		ackBox.M3UC_SetChoice(1);
		ackBox.Build(k_text, M3UI_DOUpdateFadeout_callback);
        float depth = M3UI2DParent.DEPTH_GUIDE - M3UI2DParent.DEPTH_OFFSET;
		ackBox.Popup(depth);
    }

	/// <summary>
	/// Runs once when the fade-out ends; it works on M3GameTe.guideUI rather than on a given
	/// instance, and stops if that is null.
	/// </summary>
	private static void M3UI_onCloseGUI_fini()
	{
		GuideData.k_GUIDE_HINT = 0;
		M3UIGuide frame = M3GameTe.guideUI;
		if (frame == null) { return; }

		frame.FadeInBackground();
	}

	/// <summary>
	/// Confirmed skip: a newbie hint is saved as done, otherwise the main tutorial point is reset
	/// to 0 both locally and on the server; either way the step shown and its wait end there.
	/// </summary>
	private void M3UI_DOUpdateFadeout_callback()
	{
		Dictionary<int, HintNewbie> NewbieHint = GuideData.newbie_hint_map;
		if (NewbieHint.ContainsKey(GuideData.k_GUIDE_HINT)) {
			M3TaskGoto.SaveNewbieGuide(GuideData.k_GUIDE_HINT);
			M3GiftShake.StatsUpdateTaskGoto();
		}
		else {
			GuideData.SaveGuidePoint(0);
			OnlineData.ReqSetGuide(0);
		}
		// k_GUIDE_HINT is left set here and cleared in M3UI_onCloseGUI_fini after the fade.
		GuideData.k_GUIDE_POINT = string.Empty;
		GuideData.DOGuideDelTe();

		GuideGotxx.SetOnGuideGotxxClear();
		SFader_s.SetOnFinished(M3UI_onCloseGUI_fini, true);
		M3CC_LABEL.ForceFadeOut(ref SFader_s);
    }
    /// <summary>
    /// Fades out without saving any hint or guide point; k_GUIDE_HINT is still cleared when the
    /// fade ends.
    /// </summary>
    public void M3UI_DOUpdateFadeout()
    {
        SFader_s.SetOnFinished(M3UI_onCloseGUI_fini, true);
        M3CC_LABEL.ForceFadeOut(ref SFader_s);
    }

	/// <summary>
	/// Shared by clickSprite and, for steps that allow it, TeCol.
	/// </summary>
	private void M3UI_onClickBorderGUI(GameObject go)
	{
		if (EventDelegate.IsValid(onClickBorderRst)) {
			EventDelegate.Execute(onClickBorderRst);
		}
	}

    private void M3UI_onClickGotButton(GameObject go)
    {
		if (EventDelegate.IsValid(onClickGotButtonRst)) {
			EventDelegate.Execute(onClickGotButtonRst);
		}

        return;
    }

	public void M3UI_DOUpdateFader()
	{
		DODepthRecovery();
        M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}

    /// <summary>
    /// Hides the close button, so this step can no longer be skipped from the frame.
    /// </summary>
    public void M3UI_DOGuide_X_dis()
    {
        M3CC_LABEL.SetButtonIcon(closeButton, false);
    }

    public void MarkUpdownTweenerFalse()
    {
        M3UIPrefs.UpdownTweener(markSprite, ref MarkUpdown, false);
    }

    /// <summary>
    /// Used for guideType 5. The mask follows the same position precedence as Build's default
    /// branch, but is scaled to the size minus 14 per axis, e.g. 200 x 80 gives 186 x 66.
    /// clickBorderPos stays set, so Build later offsets the text by its y.
    /// </summary>
    private void MarkHollowCoverBorder(mb_guide_app d1)
    {
        if (BorderLocation.Length > 1) {
            clickBorderPos = BorderLocation;
        } else if (1 < d1.clickPoint.Length) {
            clickBorderPos = d1.clickPoint;
        } else {
            clickBorderPos = new int[]{};
        }

        bool k_usable = (clickBorderPos.Length > 1);
        M3CC_LABEL.SetButtonIcon(markHollowBorder, k_usable);
        if (k_usable) {
            if (BorderSize.Length > 1) {
                clickBorderSize = BorderSize;
            } else if (1 < d1.clickSize.Length) {
                clickBorderSize = d1.clickSize;
            } else {
                clickBorderSize = new int[]{};
            }

            Transform t = markHollowBorder.transform;
            t.localPosition = new Vector3(clickBorderPos[0], clickBorderPos[1], 10);
            if (clickBorderSize.Length > 1) {
                t.localScale = new Vector3(clickBorderSize[0]-14, clickBorderSize[1]-14, 1);
            }
        }
    }

	/// <summary>
	/// Lays out one step. Every branch leaves clickBorderPos set for the text position below, and
	/// TeCol's handler decides whether a tap anywhere advances the step.
	/// </summary>
	public void Build(mb_guide_app d1)
	{
		if (d1 == null) { return; }
        M3CC_LABEL.SetButtonIcon(IntroBorder, true);
        M3CC_LABEL.SetButtonIcon(BoonGifts, false);
        M3CC_LABEL.SetButtonIcon(BoonGotButton, false);

        string k_text = mb.GetLangByTag(d1.szText);
        guideText.text = k_text;

        if (d1.guideType == 4) { // 藏式結束
            UIEventListener.Get(TeCol).onClick = this.M3UI_onClickBorderGUI;
            M3CC_LABEL.SetButtonIcon(clickBorder, false);
            M3CC_LABEL.SetButtonIcon(markHollowBorder, false);
            M3CC_LABEL.SetButtonIcon(markDecline, true);
            M3UIPrefs.UpdownTweener(markDecline, ref MarkDecline, true);
            // Emptying the position keeps the text at its own textPoint, with no frame offset.
            clickBorderPos = new int[]{};
        }
		else if (d1.guideType == 5) { // 全遮剩中
			UIEventListener.Get(TeCol).onClick = this.M3UI_onClickBorderGUI;
			M3CC_LABEL.SetButtonIcon(clickBorder, false);
			M3CC_LABEL.SetButtonIcon(markHollowBorder, false);
			M3CC_LABEL.SetButtonIcon(markDecline, true);
			M3UIPrefs.UpdownTweener(markDecline, ref MarkDecline, true);
			MarkHollowCoverBorder(d1);
		}
		else {
            // Override first, then the step's data, then empty; e.g. BorderLocation {100, -50}
            // wins over any clickPoint.
            if (BorderLocation.Length > 1) {
                clickBorderPos = BorderLocation;
            } else if (1 < d1.clickPoint.Length) {
                clickBorderPos = d1.clickPoint;
            } else {
                clickBorderPos = new int[]{};
            }

			if (BorderSize.Length > 1) {
                clickBorderSize = BorderSize;
            } else if (1 < d1.clickSize.Length) {
                clickBorderSize = d1.clickSize;
            } else {
                clickBorderSize = new int[]{};
            }

            bool k_usable = (clickBorderPos.Length > 1);
            M3CC_LABEL.SetButtonIcon(clickBorder, k_usable);
            M3CC_LABEL.SetButtonIcon(markHollowBorder, k_usable);

            // With a frame, only clickSprite takes the click and the decline arrow is off; without
            // one, the arrow bounces and a tap on TeCol advances.
            M3CC_LABEL.SetButtonIcon(markDecline, k_usable ? false : true);
            M3UIPrefs.UpdownTweener(markDecline, ref MarkDecline, k_usable ? false : true);
            if (k_usable) {
                UIEventListener.Get(TeCol).onClick = null;
                Transform t = clickBorder.transform;
                t.localPosition = new Vector3(clickBorderPos[0], clickBorderPos[1], 0);

                t = markHollowBorder.transform;
                t.localPosition = new Vector3(clickBorderPos[0], clickBorderPos[1], 10);

                if (clickBorderSize.Length > 1) {
                    // clickSprite is scaled to the full size and the mask to 14 less per axis.
                    t = clickSprite.transform;
                    t.localScale = new Vector3(clickBorderSize[0], clickBorderSize[1], 0);
    
                    t = markHollowBorder.transform;
                    t.localScale = new Vector3(clickBorderSize[0]-14, clickBorderSize[1]-14, 1);
                }   
            }
            else {
                UIEventListener.Get(TeCol).onClick = this.M3UI_onClickBorderGUI;
            }
        }

		// Same precedence as the frame; the mark sprite's tween runs only when a mark is placed.
		if (MarkLocation.Length > 1) {
			markBorderPos = MarkLocation;
		} else if (1 < d1.markPoint.Length) {
            markBorderPos = d1.markPoint;
        } else {
            markBorderPos = new int[]{};
        }

        bool k_mark_usable = (markBorderPos.Length > 1);
        M3CC_LABEL.SetButtonIcon(markBorder, k_mark_usable);
        if (k_mark_usable) {
            Transform t = markBorder.transform;
            t.localPosition = new Vector3(markBorderPos[0], markBorderPos[1], 0);
            // Quaternion.AngleAxis takes degrees, so markRotate turns the arrow about z in
            // degrees.
            t.localRotation = Quaternion.AngleAxis(d1.markRotate, new Vector3(0,0,1));
        }
        M3UIPrefs.UpdownTweener(markSprite, ref MarkUpdown, k_mark_usable);

        // A textPoint with fewer than two values leaves the box where the previous step put it.
        // With a frame, y is relative to it: textPoint {0, 120} with frame {100, -50} gives (0,
        // 70, 5).
        if (1 < d1.textPoint.Length) {
            clickTextPoint[0] = d1.textPoint[0];
            clickTextPoint[1] = d1.textPoint[1];
            if (1 < clickBorderPos.Length) {
                clickTextPoint[1] = d1.textPoint[1] + clickBorderPos[1];
            }
            Transform t = guideBorder.transform;
            t.localPosition = new Vector3(clickTextPoint[0], clickTextPoint[1], 5);
        }

        // Both portraits are hidden first; an empty name or a dock other than 1 or 2 leaves
        // neither shown.
        M3CC_LABEL.SetTk2DSpriteInst(headStyleRight, false);
        M3CC_LABEL.SetTk2DSpriteInst(headStyle, false);
        bool OKhead = !string.IsNullOrEmpty(d1.szHeadStyle);
        if (OKhead) {
            if (d1.headStyleDock == 1) { // 右
                headStyleRight.spriteId = headStyleRight.GetSpriteIdByName(d1.szHeadStyle);
                M3CC_LABEL.SetTk2DSpriteInst(headStyleRight, true);
            }
            else if (d1.headStyleDock == 2) { // 左
                headStyle.spriteId = headStyle.GetSpriteIdByName(d1.szHeadStyle);
                M3CC_LABEL.SetTk2DSpriteInst(headStyle, true);
            }
        }
	}

	/// <summary>
	/// Shows a finished task's rewards. Resources go into fixed slots of a 15-entry array, and
	/// ships then items go into one flat id, count list; both go to RewardAni.PropIconGiftInit for
	/// the icons.
	/// </summary>
	public void Task_InitPropIcon(int TaskID)
	{
		Dictionary<int, mb_task> TaskMap = mb.task_map;
		if (TaskMap.ContainsKey(TaskID))
		{
            M3CC_LABEL.SetButtonIcon(BoonGifts, true);
            M3CC_LABEL.SetButtonIcon(BoonGotButton, true);
            M3UIPrefs.UpdownTweener(markDecline, ref MarkDecline, false);
            M3CC_LABEL.SetButtonIcon(markDecline, false);

			mb_task d1 = TaskMap[TaskID];
            int[] rewards = new int[]{};
			int[] TabResource = new int[15];
            System.Array.Clear(TabResource, 0, 15);
			TabResource[2]  = d1.giveGem;
			TabResource[7] = d1.giveGold;
            TabResource[3] = d1.giveMetal;
            TabResource[4] = d1.giveOil;
            TabResource[5] = d1.giveSilicon;
            TabResource[6] = d1.giveUnranium;
			TabResource[9] = d1.giveHonor;
            TabResource[8] = d1.giveExp;
            
			List<int> TabReward = new List<int>();
            // Entries are read as id, count pairs. A trailing odd value is dropped by Length/2,
            // and pairs with count 0 or less are skipped, e.g. {5, 2, 9, 0} keeps only 5, 2.
            if (d1.giveShip.Length > 1) {
                int num = d1.giveShip.Length/2;
                for (int i = 0 ; i < num ; ++i) {
                    int ship = d1.giveShip[i*2];
                    int count = d1.giveShip[i*2+1];
                    if (count > 0) {
                        TabReward.Add(ship);
                        TabReward.Add(count);
                    }
                }
            }
            if (d1.giveItem.Length > 1) {
                int num = d1.giveItem.Length/2;
                for (int i = 0 ; i < num ; ++i) {
                    int item = d1.giveItem[i*2];
                    int count = d1.giveItem[i*2+1];
                    if (count > 0) {
                        TabReward.Add(item);
                        TabReward.Add(count);
                    }
                }
            }
            rewards = TabReward.ToArray();

            RewardAni.PropIconGiftInit(TbBoonNum, ref STab, ref rewards, ref TabResource, 1);
            
            string l_done = mb.GetLangByTag("hadCompleted");
            string l_name = mb.GetLangByTag(d1.szName);
            guideText.text = string.Format("{0} '[ABD473]{1}[-]'", l_done, l_name);
		}
		else {
			M3CC_LABEL.SetButtonIcon(BoonGifts, false);
            M3CC_LABEL.SetButtonIcon(BoonGotButton, false);
		}
	}

    public static void SetOnGuideWaiting(EventDelegate.Callback del)
    {
        // When net.checkConnect() is false the list is emptied instead, so no waiting callback is
        // left for a later ack or replay.
        if (net.checkConnect()) {
            EventDelegate.Set(onGuideWaitingRst, del, true);
        } else {
            onGuideWaitingRst.Clear();
        }
    }

	/// <summary>
	/// These setters register one-shot, so each callback runs at most once per Set.
	/// </summary>
	public static void SetOnGuideCombatDataRst(EventDelegate.Callback del)
	{
		EventDelegate.Set(onGuideCombatDataRst, del, true);
	}

    public static void SetOnGuideDealteRst(EventDelegate.Callback del)
    {
        EventDelegate.Set(onGuideDealteRst, del, true);
    }

	public static void SetOnGuideSlideTo(EventDelegate.Callback del)
	{
		EventDelegate.Set(onGuideOnSlideTo, del, true);
	}

	public static bool GUIDE_IsReConn()
	{
		return GUIDE_reConnState;
	}

	/// <summary>
	/// Runs the waiting, combat-data and dealte lists in that order with the flag raised;
	/// onGuideOnSlideTo is not replayed.
	/// </summary>
	public static void ReConnUpdateState()
	{
		GUIDE_reConnState = true;
		if (EventDelegate.IsValid(onGuideWaitingRst)) {
			EventDelegate.Execute(onGuideWaitingRst);
		}
		if (EventDelegate.IsValid(onGuideCombatDataRst)) {
			EventDelegate.Execute(onGuideCombatDataRst);
		}
		if (EventDelegate.IsValid(onGuideDealteRst)) {
			EventDelegate.Execute(onGuideDealteRst);
		}
		GUIDE_reConnState = false;
	}
    
    /// <summary>
    /// Each Ack fires one list; because entries are one-shot, a second ack without a new Set runs
    /// nothing.
    /// </summary>
    public static void AckOnGuideWaitingRstEvent()
    {
        if (EventDelegate.IsValid(onGuideWaitingRst)) {
            EventDelegate.Execute(onGuideWaitingRst);
        }
    }

    public static void AckOnGuideCombatDataRstEvent()
    {
        if (EventDelegate.IsValid(onGuideCombatDataRst)) {
            EventDelegate.Execute(onGuideCombatDataRst);
        }
    }
    
    public static void AckOnGuideDealteRstEvent()
    {
        if (EventDelegate.IsValid(onGuideDealteRst)) {
            EventDelegate.Execute(onGuideDealteRst);
        }
    }

	/// <summary>
	/// The slide list is fired only here.
	/// </summary>
	public static void AckOnGuideSlideToRstEvent()
	{
		if (EventDelegate.IsValid(onGuideOnSlideTo)) {
			EventDelegate.Execute(onGuideOnSlideTo);
		}
	}
}
