/*
 * Drives the main in-game HUD frame. On Awake it localizes and scales the tab button labels, hangs
 * a marker sprite on several buttons, binds each button's click to a handler, and prepares the
 * server clock label and the fader. Each tab handler follows one pattern: play the button sound,
 * fetch or create a frame through M3UI2DParent, switch touch protection on, register callbacks
 * that switch it off and toggle idle state, then build and show the frame. The world button cycles
 * the static s_SceneState through the three switch functions in msFuncs, and the direct transition
 * methods write that state themselves. Static GUIDE_ methods reach the live instance through
 * M3GameTe.gameUI; when it is null they do nothing or return an empty array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using ArabicSupport;


public class M3UIGame : M3UI2DFrame
{
/// <summary>
/// Moved horizontally by the GUIDE_on1stLock*Done methods, to an x chosen from
/// GuideData.GetGuideDevType().
/// </summary>
public GameObject			gameButtonStub;

/// <summary>
/// Tab buttons. InitTabBiaoTi reads the first UILabel under each one and InitGUIButton binds its
/// click, so all of them must be assigned before Awake runs.
/// </summary>
public GameObject			heroButton;
public GameObject			fleetButton;
public GameObject			emailButton;
public GameObject			taskButton;
public GameObject			shopButton;
public GameObject			storyButton;
public GameObject			rankButton;

public GameObject			chatButton;
public GameObject			settingsButton;			//UIButton
public GameObject			chatLastButton;
public GameObject			worldButton;
public GameObject			alliansButton;
public GameObject			svrTimeButton;
public GameObject			hordeHelpButton;
/// <summary>
/// Read only by InitButtonClipper, which initializes its ClipWithSticker component if one is
/// present.
/// </summary>
public GameObject			panSticker;				// Sliding

private UILabel				FightButtonLabel;
private UILabel				MailButtonLabel;
private UILabel				TaskButtonLabel;
private UILabel				StoryButtonLabel;
private UILabel				RankButtonLabel;
private UILabel				ShopButtonLabel;
private UILabel				SettingsLabel;
private UILabel				heroButtonLabel;
private UILabel				alliansButtonLabel;

/// <summary>
/// SetTeLabelInst is called on this label with false at init and with true when ToSetGameChatLast
/// fills it with the latest chat entry.
/// </summary>
public UILabel				ChatLastLabel;
public UILabel				ServerTimeLabel;

/// <summary>
/// Marker instances cloned by InitTabMarks from one loaded prefab. They stay null if the prefab
/// fails to load, and MarkGuest is only created for guest accounts.
/// </summary>
private	GameObject			MarkMail;
private GameObject			MarkTask;
private GameObject			MarkBroken;
private GameObject			MarkGuest;
private GameObject			MarkHero;
/// <summary>
/// Per-marker tween state, paired one-to-one with the Mark fields and always passed by ref to
/// M3UIPrefs.UpdownTweener together with its marker.
/// </summary>
TabSlider 					MailUpdown		= new TabSlider();
TabSlider 					TaskUpdown      = new TabSlider();
TabSlider 					BrokenUpdown    = new TabSlider();
TabSlider 					AcctBindUpdown  = new TabSlider();
TabSlider 					HeroUpdown		= new TabSlider();

//	public:
public static int			s_SceneState = (int)M3CC_AREA_DEF.GameSceneLoc.CityLand;
public static int			S_chatLineWidth = 352;
/// <summary>
/// Zero-length array returned by several GUIDE_Goto methods when no game UI exists, so callers must
/// check Length before reading x and y.
/// </summary>
static int[] sPixelPos0 = {};

//	protected:
private delegate void F_onSwitch();
/// <summary>
/// Indexed by s_SceneState: index 0 switches to the city, 1 to the mine land and 2 to the world
/// map. ImageButton_set picks its sprite pair with the same index, so this order must match the
/// pairs there. s_SceneState is static and shared by every instance.
/// </summary>
private F_onSwitch[] msFuncs = new F_onSwitch[] {
	Game_onSwitchToCityland,
	Game_onSwitchToMineland,
	Game_onSwitchToWorld
};

	/// <summary>
	/// All setup runs in Awake, so the public button and label references must already be set when
	/// the component wakes.
	/// </summary>
	void Awake()
	{
		Init ();
	}

	/// <summary>
	/// Resets the static scene state so the next instance starts from CityLand rather than from the
	/// last scene shown.
	/// </summary>
	void OnDestroy()
	{
		s_SceneState = (int)M3CC_AREA_DEF.GameSceneLoc.CityLand;
	}
	
	/// <summary>
	/// Labels come first, then markers, click bindings, the clock and the clipper. The fader is
	/// initialized last, and FadeTo relies on it.
	/// </summary>
	void Init()
	{
		InitTabBiaoTi ();
		InitTabMarks ();
		InitGUIButton ();
		InitClockBiaoTi ();
		InitButtonClipper ();
		SFader_s.Init (gameObject);
	}
	
	void		InitGUIButton()
	{
		UIEventListener.Get(settingsButton).onClick	= Game_onSettingsHandler;
		UIEventListener.Get(chatLastButton).onClick	= Game_onChatHandler;
		UIEventListener.Get(worldButton).onClick	= Game_onSwitchSceneHandler;

		UIEventListener.Get(fleetButton).onClick	= Game_onWarshipHandler;
		UIEventListener.Get(emailButton).onClick	= Game_onMailHandler;
		UIEventListener.Get(taskButton).onClick		= Game_onMissionHandler;
		UIEventListener.Get(shopButton).onClick		= Game_onShoppingHandler;
		UIEventListener.Get(storyButton).onClick	= Game_onStoryHandler;
		UIEventListener.Get(rankButton).onClick		= Game_onRankHandler;
		
		UIEventListener.Get(chatButton).onClick		= Game_onChatHandler;
		UIEventListener.Get(heroButton).onClick		= Game_onHeroButtonHandler;
		UIEventListener.Get(hordeHelpButton).onClick = Game_onHordeHelpHandler;
		UIEventListener.Get(alliansButton).onClick	= Game_onOpenHordeHandler;
	}
	
	/// <summary>
	/// Takes the first UILabel under each tab button, sets its text from a language tag, and
	/// applies one shared font scale. ChatLastLabel gets the chat font scale instead.
	/// </summary>
	void		InitTabBiaoTi()
	{
		StoryButtonLabel = storyButton.GetComponentInChildren<UILabel>();
		StoryButtonLabel.text = mb.GetLangByTag("mainCheckPoint");
		M3CC_LABEL.SetTeLabelScale(StoryButtonLabel, M3CC_LABEL.FONT_MEMO_005);

		FightButtonLabel = fleetButton.GetComponentInChildren<UILabel>();
		FightButtonLabel.text = mb.GetLangByTag("mainFleet");
		M3CC_LABEL.SetTeLabelScale(FightButtonLabel, M3CC_LABEL.FONT_MEMO_005);

		TaskButtonLabel = taskButton.GetComponentInChildren<UILabel>();
		TaskButtonLabel.text = mb.GetLangByTag("mainTaskItem");
		M3CC_LABEL.SetTeLabelScale(TaskButtonLabel, M3CC_LABEL.FONT_MEMO_005);

		MailButtonLabel = emailButton.GetComponentInChildren<UILabel>();
		MailButtonLabel.text = mb.GetLangByTag("mainMail");
		M3CC_LABEL.SetTeLabelScale(MailButtonLabel, M3CC_LABEL.FONT_MEMO_005);

		RankButtonLabel = rankButton.GetComponentInChildren<UILabel>();
		RankButtonLabel.text = mb.GetLangByTag("mainRank");
		M3CC_LABEL.SetTeLabelScale(RankButtonLabel, M3CC_LABEL.FONT_MEMO_005);

		ShopButtonLabel = shopButton.GetComponentInChildren<UILabel>();
		ShopButtonLabel.text = mb.GetLangByTag("mainProp");
		M3CC_LABEL.SetTeLabelScale(ShopButtonLabel, M3CC_LABEL.FONT_MEMO_005);

		SettingsLabel = settingsButton.GetComponentInChildren<UILabel>();
		SettingsLabel.text = mb.GetLangByTag("mainOpt");
		M3CC_LABEL.SetTeLabelScale(SettingsLabel, M3CC_LABEL.FONT_MEMO_005);

		heroButtonLabel = heroButton.GetComponentInChildren<UILabel>();
		heroButtonLabel.text = mb.GetLangByTag("mainHero");
		M3CC_LABEL.SetTeLabelScale(heroButtonLabel, M3CC_LABEL.FONT_MEMO_005);

		alliansButtonLabel = alliansButton.GetComponentInChildren<UILabel>();
		alliansButtonLabel.text = mb.GetLangByTag("alliance_scene_alliance_name_title");
		M3CC_LABEL.SetTeLabelScale(alliansButtonLabel, M3CC_LABEL.FONT_MEMO_005);

		M3CC_LABEL.SetTeLabelScale(ChatLastLabel, M3CC_LABEL.FONT_CHAT_001);
		M3CC_LABEL.SetTeLabelInst(ChatLastLabel, false);
	}
	
	/// <summary>
	/// Binds the clock button and shows the current server time once. Later refreshes arrive
	/// through Game_SetServerTimeOnTimer.
	/// </summary>
	void		InitClockBiaoTi()
	{
		UIEventListener.Get(svrTimeButton).onClick = M3UI_onSvrTimeGUI;
		
		M3CC_LABEL.SetTeLabelScale(ServerTimeLabel, M3CC_LABEL.FONT_MEMO_004);
		SetServerTimeLabel();
	}

	/// <summary>
	/// Does nothing when panSticker has no ClipWithSticker component.
	/// </summary>
	void 		InitButtonClipper()
	{
		ClipWithSticker sticker = panSticker.GetComponent<ClipWithSticker>();
		if (sticker == null){
			return;
		}
		sticker.Init();
	}

	//---- Tab_Marks
	public void InitTabMarks()
	{
		// Loads one marker prefab and clones it under each button. If loading fails, the method
		// returns before any marker, tween or horde help icon is set up.
		GameObject loadObj = M3CC_LABEL.LoadUI("board/SpriteMarker");
		if (loadObj == null){
			return;
		}
		MarkMail = NGUITools.AddChild(emailButton, loadObj);
		MarkMail.name = "Marker";
		Transform tf = MarkMail.transform;
		// Every marker uses the same local offset (5, 10, -3) inside its button.
		tf.localPosition = new Vector3(5, 10, -3);
		MailUpdown.Init (MarkMail);

		MarkTask = NGUITools.AddChild(taskButton, loadObj);
		MarkTask.name = "Marker";
		Transform tf2 = MarkTask.transform;
		tf2.localPosition = new Vector3(5, 10, -3);
		TaskUpdown.Init (MarkTask);

		MarkBroken = NGUITools.AddChild(fleetButton, loadObj);
		MarkBroken.name = "Marker";
		Transform tf3 = MarkBroken.transform;
		tf3.localPosition = new Vector3(5, 10, -3);
		BrokenUpdown.Init (MarkBroken);

		MarkHero = NGUITools.AddChild (heroButton, loadObj);
		MarkHero.name = "Marker";
		Transform tf5 = MarkHero.transform;
		tf5.localPosition = new Vector3 (5, 10, -3);
		HeroUpdown.Init (MarkHero);
		
		//---- bind
		if (ChaID.isGuest)
		{
			// The account-binding marker exists only for guests. For other accounts MarkGuest
			// stays unassigned, and the tweener call below receives false.
			MarkGuest = NGUITools.AddChild(settingsButton, loadObj);
			MarkGuest.name = "Marker";
			Transform tf4 = MarkGuest.transform;
			tf4.localPosition = new Vector3(5, 10, -3);
			AcctBindUpdown.Init (MarkGuest);
		}

		// tweener
		M3UIPrefs.UpdownTweener (MarkGuest, ref AcctBindUpdown, ChaID.isGuest);

		// Each marker's initial state is a count being above zero: 3 unread mails give true, 0
		// gives false. Later changes go through the BeSetMark* methods.
		bool mark_mail = MailData.UnReaded_num () > 0;
		M3UIPrefs.UpdownTweener (MarkMail, ref MailUpdown, mark_mail);

		bool mark_task = MissionData.Completed_num () > 0;
		M3UIPrefs.UpdownTweener (MarkTask, ref TaskUpdown, mark_task);

		bool mark_broken = M3CC_SHIP_AP.GetBrokenNum () > 0;
		M3UIPrefs.UpdownTweener (MarkBroken, ref BrokenUpdown, mark_broken);

		bool mark_help = HordeHelpData.HordeHelp_num () > 0;
		// The horde help button has no marker, so its icon state is switched directly.
		M3CC_LABEL.SetButtonIcon (hordeHelpButton, mark_help);

		bool mark_hero = HeroSData.GetJailHero_num () > 0;
		M3UIPrefs.UpdownTweener (MarkHero, ref HeroUpdown, mark_hero);
	}
	
	//---- dynamic dispose
	public void FadeTo()
	{
		// Forces the fader set up at the end of Init. It is passed by ref so the helper can update
		// the stored value.
		M3CC_LABEL.ForceFadeTo (ref SFader_s);
	}

	//---- server time callback
	private void M3UI_onSvrTimeGUI(GameObject go)
	{
		// The clock popup uses finish callbacks rather than slide callbacks. Touch protection
		// therefore stays on until the popup's finish event releases it.
		M3CC_LABEL.PlayButtonSound ();
		
		//fade target.deff
		M3TimeIntro timeIntro = M3UI2DParent.GetOrCreateFrame<M3TimeIntro>();
		if (timeIntro == null){
			return;
		}
		M3GameTe.TouchProtect (true);
		timeIntro.AddOnFinished (M3GameTe.TouchProtect_dis, true);

		timeIntro.AddOnFinished (timeIntro.M3UI_DOUpdateFader, true);
		timeIntro.AddOnFinished (timeIntro.M3UI_DOUpdateScaler, true);
		timeIntro.Build ();
		timeIntro.Popup (M3UI2DParent.DEPTH_TOP1);
	}
	
	//---- server time
	private void		SetServerTimeLabel()
	{
		// Converts the server tick to text and prefixes it with a fixed tag.
		int t1 = ChaID.sData.nServerTick81;
		string text = xd_gameware.HM_TimeIntToStr (t1);
		ServerTimeLabel.text = string.Format ("[@u23F0] {0}", text);
	}
	
	/// <summary>
	/// Static entry that lets timer code refresh the clock without holding a reference. It returns
	/// quietly when no game UI is registered.
	/// </summary>
	public static void		Game_SetServerTimeOnTimer()
	{
		M3UIGame ui = M3GameTe.gameUI;
		if (ui == null){
			return;
		}
		ui.SetServerTimeLabel ();
	}
	
//--------------------------- class	GUIButton_TabBar
	//---- warship
	private void		Game_onWarshipHandler(GameObject go)
	{
		// Shared tab pattern: touch protection goes on before the frame moves, and the slide-to
		// callback is the only place in this file that turns it off. Removing that registration
		// would leave touches blocked. Idle is switched on after the slide and marked done on
		// dismiss. SetSelectState picks the fleet ship view before the frame slides and builds.
		M3CC_LABEL.PlayButtonSound ();

		M3UIDefended fleet = M3UI2DParent.GetOrCreateFrame<M3UIDefended>();
		if (fleet == null){
			return;
		}
		//fade target.deff
		M3GameTe.TouchProtect (true);
		fleet.AddOnSlideTo (M3GameTe.TouchProtect_dis, true);
		
		fleet.AddOnSlideTo (fleet.M3UI_DOUpdateMarker, true);
		fleet.AddOnSlideTo (M3GameTe.DOIdleOn, true);
		fleet.AddOnDismissed (M3GameTe.DOIdleDone, true);
		fleet.SetSelectState ((int)M3CC_FLEET_DEF.GameFleetShips);
		fleet.ToSlide (M3UI2DParent.DEPTH_TOP1);
		fleet.Build ();
	}
	
	//---- settings
	private void		Game_onSettingsHandler(GameObject go)
	{
		// Besides the shared callbacks, this registers the guide's slide-to acknowledgement.
		M3CC_LABEL.PlayButtonSound ();
		
		M3UIOption option = M3UI2DParent.GetOrCreateFrame<M3UIOption>();
		if (option == null){
			return;
		}
		//fade target.deff
		M3GameTe.TouchProtect (true);
		option.AddOnSlideTo (M3GameTe.TouchProtect_dis, true);
		option.AddOnSlideTo (M3UIGuide.AckOnGuideSlideToRstEvent, true);
		option.AddOnSlideTo (M3GameTe.DOIdleOn, true);
		option.AddOnDismissed (M3GameTe.DOIdleDone, true);
		option.ToSlide (M3UI2DParent.DEPTH_TOP1);
	}
	
	//---- mail
	private void		Game_onMailHandler(GameObject go)
	{
		// The marker refresh runs after the slide. ToBuild is called after ToSlide.
		M3CC_LABEL.PlayButtonSound ();
		
		M3UIMail mail = M3UI2DParent.GetOrCreateFrame<M3UIMail>();
		if (mail == null){
			return;
		}
		//fade target.deff
		M3GameTe.TouchProtect (true);
		mail.AddOnSlideTo (M3GameTe.TouchProtect_dis, true);
		
		mail.AddOnSlideTo (M3GameTe.DOIdleOn, true);
		mail.AddOnDismissed (M3GameTe.DOIdleDone, true);
		mail.AddOnSlideTo (mail.M3UI_DOUpdateMarker, true);
		mail.ToSlide (M3UI2DParent.DEPTH_TOP1);
		mail.ToBuild ();
	}
	
	//---- captain
	private void		Game_onHeroButtonHandler(GameObject go)
	{
		// Set1stOnSlideTo registers the touch release, while the guide ack, idle and marker
		// refresh are appended with AddOnSlideTo. Build runs before ToSlide here.
		M3CC_LABEL.PlayButtonSound ();
		
		M3UICaptain cap = M3UI2DParent.GetOrCreateFrame<M3UICaptain>();
		if (cap == null){
			return;
		}
		//fade target.deff
		M3GameTe.TouchProtect (true);
		cap.Set1stOnSlideTo (M3GameTe.TouchProtect_dis, true);
		cap.AddOnSlideTo (M3UIGuide.AckOnGuideSlideToRstEvent, true);
		cap.AddOnSlideTo (M3GameTe.DOIdleOn, true);
		cap.AddOnSlideTo (cap.M3UI_DOUpdateMarker, true);
		cap.AddOnDismissed (M3GameTe.DOIdleDone, true);
		cap.Build ();
		cap.ToSlide (M3UI2DParent.DEPTH_TOP1);
	}

	//---- GUI_joinGame new
	private void		Game_onHordeHelpHandler(GameObject go)
	{
		// Popup-style frame: the touch release and fader update run on finish. Build is not called
		// here but registered as the fade-to callback.
		M3CC_LABEL.PlayButtonSound ();
		
		M3HordeHelp hordeHelp = M3UI2DParent.GetOrCreateFrame<M3HordeHelp>();
		if (hordeHelp == null){
			return;
		}
		//fade target.deff
		M3GameTe.TouchProtect (true);
		hordeHelp.AddOnFinished (M3GameTe.TouchProtect_dis, true);
		hordeHelp.AddOnFinished (hordeHelp.M3UI_DOUpdateFader, true);
		hordeHelp.SetOnFadeTo (hordeHelp.Build, true);
		float x = M3UI2DParent.DEPTH_TOP1;
		hordeHelp.Popup (x);
	}
	
	//---- GUI_join new
	private void		Game_onOpenHordeHandler(GameObject go)
	{
		// A horde id of zero takes the request path. It registers M3UI_onAckGetMyApplyRst, sends
		// ReqGetHordeMyInvite(0, 10), and lets the result callback open the join frame. Any other
		// id opens the horde frame at once.
		if (ChaID.sData.qwHordeID91 == 0)
		{
			HordeData.SetOnGetHordeRst(M3UI_onAckGetMyApplyRst);
			HordeData.ReqGetHordeMyInvite(0, 10);
		}
		else
		{
			M3UIHorde horde = M3UI2DParent.GetOrCreateFrame<M3UIHorde>();
			if (horde == null){
				return;
			}
			//fade target.deff
			M3GameTe.TouchProtect(true);
			horde.Set1stOnSlideTo (M3GameTe.TouchProtect_dis, true);
			horde.AddOnSlideTo (horde.M3UI_GetHordeGift_Marker, true);	// skillboard
			horde.AddOnSlideTo (M3UIGuide.AckOnGuideSlideToRstEvent, true);
			horde.AddOnSlideTo (M3GameTe.DOIdleOn, true);
			horde.AddOnDismissed (M3GameTe.DOIdleDone, true);
			horde.ToSlide (M3UI2DParent.DEPTH_TOP1);
			horde.Build ();
		}
	}
	/// <summary>
	/// Result callback for the invite request. It opens the join frame with the same touch, guide
	/// and idle callbacks as the other tabs.
	/// </summary>
	static void		M3UI_onAckGetMyApplyRst()
	{
		M3UIJoin join = M3UI2DParent.GetOrCreateFrame<M3UIJoin>();
		if (join == null){
			return;
		}
		//fade target.deff
		M3GameTe.TouchProtect(true);
		join.AddOnSlideTo (M3GameTe.TouchProtect_dis, true);
		join.AddOnSlideTo (M3UIGuide.AckOnGuideSlideToRstEvent, true);
		join.AddOnSlideTo (M3GameTe.DOIdleOn, true);
		join.AddOnDismissed (M3GameTe.DOIdleDone, true);
		join.ToSlide (M3UI2DParent.DEPTH_TOP1);
		join.Build ();
	}

	//---- mission
	private void 		Game_onMissionHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound ();

		M3UIMission mission = M3UI2DParent.GetOrCreateFrame<M3UIMission>();
		if (mission == null){
			return;
		}
		//fade target.deff
		M3GameTe.TouchProtect(true);
		mission.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
		mission.AddOnSlideTo(M3UIGuide.AckOnGuideSlideToRstEvent, true);
		mission.AddOnSlideTo(mission.M3UI_DOUpdateMarker, true);
		mission.AddOnSlideTo(M3GameTe.DOIdleOn, true);
		mission.AddOnDismissed (M3GameTe.DOIdleDone, true);
		mission.Build();
		mission.ToSlide(M3UI2DParent.DEPTH_TOP1);
	}
	
	//---- chat
	private void		Game_onChatHandler(GameObject go)
	{
		// Both chatButton and chatLastButton route here.
		M3CC_LABEL.PlayButtonSound ();
		
		M3UIChat chat = M3UI2DParent.GetOrCreateFrame<M3UIChat>();
		if (chat == null){
			return;
		}
		// ToWhisperName is cleared before opening, so the chat frame starts with it empty.
		M3CC_CHAT_LIST.ToWhisperName = string.Empty;
		//fade target.deff
		M3GameTe.TouchProtect (true);
		chat.Set1stOnSlideTo (M3GameTe.TouchProtect_dis, true);
		chat.AddOnSlideTo (M3GameTe.DOIdleOn, true);
		chat.AddOnDismissed (M3GameTe.DOIdleDone, true);
		chat.Build ();
		chat.ToSlide (M3UI2DParent.DEPTH_TOP1);
	}
	
	//---- story
	private void		Game_onStoryHandler(GameObject go)
	{
		// While hadFirstUpdateStar is false, the click requests stars and the frame opens from the
		// result callback. After that the frame opens directly.
		M3CC_LABEL.PlayButtonSound ();

		if (!M3Storyline.hadFirstUpdateStar) {
			StoryData.onAckStoryStarRst = M3UI_onAckStoryStarRst;
			StoryData.ReqGetStar();
		}
		else {
			M3UI_onAckStoryStarRst();
		}
	}

	private void M3UI_onAckStoryStarRst()
	{
		// The flag is set in the shared path, so later clicks skip the request whether this ran as
		// a callback or as a direct call.
		M3Storyline.hadFirstUpdateStar = true;

		M3Storyline story = M3UI2DParent.GetOrCreateFrame<M3Storyline>();
		if (story == null){
			return;
		}
		//fade target.deff
		M3GameTe.TouchProtect (true);
		// Touch release, the guide's star acknowledgement and the fade update all run when the
		// popup finishes.
		story.Set1stOnFinished (M3GameTe.TouchProtect_dis, true);
		story.AddOnFinished (GuideGamelvl.AckOnGetStoryStar, true);
		story.AddOnFinished (story.M3UI_DOUpdateFadeTo, true);
		story.Build ();
		story.Popup (M3UI2DParent.DEPTH_TOP1);
	}

	//---- rank
	private void		Game_onRankHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound ();

		M3UIForbes forbes = M3UI2DParent.GetOrCreateFrame<M3UIForbes>();
		if (forbes == null){
			return;
		}
		//fade target.deff
		M3GameTe.TouchProtect (true);
		forbes.AddOnSlideTo (M3GameTe.TouchProtect_dis, true);
		forbes.AddOnSlideTo (M3GameTe.DOIdleOn, true);
		forbes.AddOnDismissed (M3GameTe.DOIdleDone, true);
		forbes.ToSlide (M3UI2DParent.DEPTH_TOP1);
		// The rank frame is filled through ToBuild_power after ToSlide.
		forbes.ToBuild_power();
	}

	//---- shop
	private void 		Game_onShoppingHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound ();

		M3UIProps props = M3UI2DParent.GetOrCreateFrame<M3UIProps>();
		if (props == null){
			return;
		}
		//fade target.deff
		M3GameTe.TouchProtect(true);
		props.AddOnSlideTo(M3GameTe.TouchProtect_dis, true);
		props.AddOnSlideTo(M3GameTe.DOIdleOn, true);
		props.AddOnDismissed (M3GameTe.DOIdleDone, true);
		props.ToSlide(M3UI2DParent.DEPTH_TOP1);
		props.Build ();
	}
	
//--------------------------------- map_on
	private void Game_onSwitchSceneHandler(GameObject o)
	{
		// The scene advances before the button sound plays.
		Game_onSwitchSceneState ();
		M3CC_LABEL.PlayButtonSound ();
	}
	
	public void Game_onSwitchSceneState()
	{
		// Adding Length before the modulo keeps the result non-negative. With 3 entries, 0 goes to
		// 1, 1 goes to 2, and 2 wraps to 0. The new state is stored before the switch function
		// runs.
		int lastness = (msFuncs.Length + s_SceneState + 1) % msFuncs.Length;
		s_SceneState = lastness;

		msFuncs[lastness]();
		ImageButton_set (worldButton, lastness);
	}

	static void ImageButton_set(GameObject o, int ns)
	{
		// Sprites come in normal/pressed pairs per scene index; for example, ns 1 picks entries 2
		// and 3. ns must be 0 to 2.
		string[] spr = { "mainUiBase","mainUiBase_Down",
						 "mainUiOutskirts","mainUiOutskirts_Down",
						 "mainUiWorld","mainUiWorld_Down", };

		// Returns without change when the button has no UIImageButton.
		UIImageButton imgbtn = GCBetter.X_GetComponent<UIImageButton>(o);
		if (imgbtn == null){
			return;
		}
		string name = spr[ns*2];
		string down = spr[ns*2+1];
		// Normal and hover share the first sprite, and pressed and disabled share the second. The
		// target sprite is also set directly, so the change shows at once.
		imgbtn.normalSprite = name;
		imgbtn.hoverSprite = name;
		imgbtn.pressedSprite = down;
		imgbtn.disabledSprite = down;
		imgbtn.target.spriteName = name;
	}

	/// <summary>
	/// With byFocusMid at 1 the map uses MidX/MidY. Otherwise it uses the position stored in
	/// ChaID.sData.
	/// </summary>
	static void Game_onSwitchToWorld()
	{
		GlobeMapLocation.byFastLocation = 1;
		if (GlobeMapLocation.byFocusMid == 1) {
			GlobeMapLocation.PosX = GlobeMapLocation.MidX;
			GlobeMapLocation.PosY = GlobeMapLocation.MidY;
		}
		else {
			GlobeMapLocation.PosX = ChaID.sData.wPosX1;
			GlobeMapLocation.PosY = ChaID.sData.wPosY2;
		}

		// The world map is entered and the mine map sent to idle background before the world map
		// pops up and builds.
		M3GameTe.ToWorldMap(true);
		M3AreaRoot.mineMap.FadeInBackground();
		M3AreaRoot.mineMap.SetIdleInBackground(true);
		M3AreaRoot.worldMap.Popup(M3UI2DParent.DEPTH_TOP0);
		M3AreaRoot.worldMap.Build();
	}

	static void Game_onSwitchToMineland()
	{
		// Puts the city map into idle background, then activates and shows the mine map.
		M3AreaRoot.cityMap.SetIdleInBackground(true);
		M3AreaRoot.cityMap.FadeInBackground();
		M3AreaRoot.mineMap.SetIdleInBackground(false);
		M3AreaRoot.mineMap.Popup(M3UI2DParent.DEPTH_TOP0);
		M3AreaRoot.ToMineMap();
		M3GameTe.GC_callback(0);
	}

	static void Game_onSwitchToCityland()
	{
		// Leaving the world map runs the escape and borderland checks and clears troop march data
		// before the city map becomes active.
		M3GameTe.ToWorldMap(false);
		M3AreaRoot.worldMap.FadeInBackground();
		M3UIWorld.TiledSetEscapeAlliesWarChannel();
		M3UIWorld.TiledSetEscapeKingwarChannel();
		M3UIWorld.TiledCheckBorderlandsBackhome();
		TiledMarchData.TroopsMarch_Clear();

		M3AreaRoot.cityMap.SetIdleInBackground(false);
		M3AreaRoot.cityMap.Popup(M3UI2DParent.DEPTH_TOP0);
		M3AreaRoot.ToCityMap();
		M3GameTe.GC_callback(0);
	}

	/// <summary>
	/// Direct transitions bypass the cycle and write s_SceneState themselves. The world button's
	/// next click advances from the value stored here.
	/// </summary>
	public void Game_onMineToCityland()
	{
		M3AreaRoot.mineMap.FadeInBackground();
		M3AreaRoot.mineMap.SetIdleInBackground(true);
		M3AreaRoot.ToCityMap();
		M3AreaRoot.cityMap.SetIdleInBackground(false);
		M3AreaRoot.cityMap.Popup(M3UI2DParent.DEPTH_TOP0);

		// CityLand's value becomes both the sprite index and the starting point of the next cycle.
		int lastns = (int)M3CC_AREA_DEF.GameSceneLoc.CityLand;
		s_SceneState = lastns;
		ImageButton_set (worldButton, lastns);
		M3GameTe.GC_callback(0);
	}

	public void Game_onWorldToMineland()
	{
		// Repeats the world-exit steps of Game_onSwitchToCityland but activates the mine map
		// instead.
		M3GameTe.ToWorldMap(false);
		M3AreaRoot.worldMap.FadeInBackground();
		M3UIWorld.TiledSetEscapeAlliesWarChannel();
		M3UIWorld.TiledSetEscapeKingwarChannel();
		M3UIWorld.TiledCheckBorderlandsBackhome();
		TiledMarchData.TroopsMarch_Clear();

		M3AreaRoot.mineMap.SetIdleInBackground(false);
		M3AreaRoot.mineMap.Popup(M3UI2DParent.DEPTH_TOP0);
		M3AreaRoot.ToMineMap();

		// WorldMap's value is stored as the new state and sprite index.
		int lastns = (int)M3CC_AREA_DEF.GameSceneLoc.WorldMap;
		s_SceneState = lastns;
		ImageButton_set (worldButton, lastns);

		M3GameTe.GC_callback(0);
	}

	public void Game_onCityToWorldmap()
	{
		// Backgrounds the city map and then reuses Game_onSwitchToWorld, which also backgrounds
		// the mine map.
		M3AreaRoot.cityMap.SetIdleInBackground(true);
		M3AreaRoot.cityMap.FadeInBackground();
		Game_onSwitchToWorld();

		// MineMap's value is stored as the new state and sprite index.
		int lastns = (int)M3CC_AREA_DEF.GameSceneLoc.MineMap;
		s_SceneState = lastns;
		ImageButton_set (worldButton, lastns);
		M3GameTe.GC_callback(0);
	}
	
	public static void ToSetGameChatLast()
	{
		List<ChatSCard> chatList = ChatData.s_ChatList;
		// Returns without change when the chat list is empty or no game UI exists.
		if (chatList.Count < 1) {
			return;
		}
		M3UIGame gameui = M3GameTe.gameUI;
		if (gameui == null){
			return;
		}

		//-- update
		string speakName = "...";
		string toTexname = string.Empty;
		string toIconres = string.Empty;

		// namelen and the three strings are scratch values passed by ref to the helper and
		// discarded afterwards. Only the label content is kept.
		int namelen = 0;
		M3CC_LABEL.SetTeLabelInst (gameui.ChatLastLabel, true);
		// Renders the last card in the list. The null first argument is passed straight to
		// SetChatIconInst.
		ChatSCard pCCB = chatList[ chatList.Count-1 ];
		ChatList.SetChatIconInst (null, gameui.ChatLastLabel, pCCB, ref namelen, ref speakName, ref toTexname, ref toIconres);
	}

	public void BeSetMarkMail(bool inst)
	{
		// The BeSetMark* methods let other code toggle a marker later. Each passes its marker with
		// the matching TabSlider, as InitTabMarks does.
		M3UIPrefs.UpdownTweener (MarkMail, ref MailUpdown, inst);
	}
	
	public void BeSetMarkTask(bool inst)
	{
		M3UIPrefs.UpdownTweener (MarkTask, ref TaskUpdown, inst);
	}

	public void BeSetMarkBroken(bool inst)
	{
		M3UIPrefs.UpdownTweener (MarkBroken, ref BrokenUpdown, inst);
	}

	public void BeSetMarkHordeHelp(bool inst)
	{
		// Horde help has no marker, so this sets the button icon instead.
		M3CC_LABEL.SetButtonIcon (hordeHelpButton, inst);
	}
	
	public void BeSetMarkGuest(bool inst)
	{
		M3UIPrefs.UpdownTweener (MarkGuest, ref AcctBindUpdown, inst);
	}
	
	public void BeSetMarkHero(bool inst)
	{
		M3UIPrefs.UpdownTweener (MarkHero, ref HeroUpdown, inst);
	}
	
	//---- GUIDE_swtchBtn
	public static void GUIDE_DOSwitchToMine()
	{
		// Acts like a world button click, so it moves one step on from the current s_SceneState
		// rather than to a fixed scene.
		M3UIGame gameui = M3GameTe.gameUI;
		if (gameui == null){
			return;
		}
		gameui.Game_onSwitchSceneHandler (gameui.worldButton);
	}

	public static void GUIDE_DOStoryGUI_Open() {
		M3UIGame gameui = M3GameTe.gameUI;
		if (gameui == null){
			return;
		}
		gameui.Game_onStoryHandler (gameui.storyButton);
	}
	
	public static void GUIDE_DOTaskGUI_Open()
	{
		M3UIGame gameui = M3GameTe.gameUI;
		if (gameui == null){
			return;
		}
		gameui.Game_onMissionHandler (gameui.taskButton);
	}

	private void GUIDE_on1stSysMailHandler(GameObject go)
	{
		// Guide version of the mail tab: same callbacks plus the guide acknowledgement, built with
		// GUIDE_ToBuild_sys_1st, and no button sound.
		M3UIMail mail = M3UI2DParent.GetOrCreateFrame<M3UIMail>();
		if (mail == null){
			return;
		}
		//fade target.deff
		M3GameTe.TouchProtect(true);
		mail.AddOnSlideTo (M3GameTe.TouchProtect_dis, true);
		mail.AddOnSlideTo (mail.M3UI_DOUpdateMarker, true);
		mail.AddOnSlideTo (M3GameTe.DOIdleOn, true);
		mail.AddOnDismissed (M3GameTe.DOIdleDone, true);
		mail.AddOnSlideTo (M3UIGuide.AckOnGuideSlideToRstEvent, true);
		mail.GUIDE_ToBuild_sys_1st ();
		mail.ToSlide (M3UI2DParent.DEPTH_TOP1);
	}

	public static void GUIDE_DOMailGUI_Open()
	{
		M3UIGame gameui = M3GameTe.gameUI;
		if (gameui == null){
			return;
		}
		gameui.GUIDE_on1stSysMailHandler (gameui.emailButton);
	}

	private void GUIDE_on1stLockResetDone()
	{
		Transform trans = gameButtonStub.transform;
		// Above 512 gives x -94, 481 to 512 gives -114, and anything lower gives -94. For example,
		// devtype 500 places the stub at -114.
		int devtype = GuideData.GetGuideDevType();
		if (devtype > 512) {
			trans.localPosition = new Vector3(-94.0f, 0.0f, 0.0f);
		}
		else if (devtype > 480) {
			trans.localPosition = new Vector3(-114.0f, 0.0f, 0.0f);
		}
		else {
			trans.localPosition = new Vector3(-94.0f, 0.0f, 0.0f);
		}
	}

	private void GUIDE_on1stLockSettingsDone()
	{
		Transform trans = gameButtonStub.transform;
		// Same thresholds with -245, -225 and -245. For example, devtype 481 gives -225.
		int devtype = GuideData.GetGuideDevType();
		if (devtype > 512) {
			trans.localPosition = new Vector3(-245.0f, 0.0f, 0.0f);
		}
		else if (devtype > 480) {
			trans.localPosition = new Vector3(-225.0f, 0.0f, 0.0f);
		}
		else {
			trans.localPosition = new Vector3(-245.0f, 0.0f, 0.0f);
		}
	}
	
	private void GUIDE_on1stLockHordeDone()
	{
		Transform trans = gameButtonStub.transform;
		// Uses the same positions as GUIDE_on1stLockSettingsDone.
		int devtype = GuideData.GetGuideDevType();
		if (devtype > 512) {
			trans.localPosition = new Vector3(-245.0f, 0.0f, 0.0f);
		}
		else if (devtype > 480) {
			trans.localPosition = new Vector3(-225.0f, 0.0f, 0.0f);
		}
		else {
			trans.localPosition = new Vector3(-245.0f, 0.0f, 0.0f);
		}
	}

	public static void GUIDE_DOLockSettings_1st()
	{
		// The GUIDE_DO* wrappers run the instance method on M3GameTe.gameUI and do nothing when it
		// is null.
		M3UIGame gameui = M3GameTe.gameUI;
		if (gameui == null){
			return;
		}
		gameui.GUIDE_on1stLockSettingsDone ();
	}
	
	public static void GUIDE_DOLockReset_1st()
	{
		M3UIGame gameui = M3GameTe.gameUI;
		if (gameui == null){
			return;
		}
		gameui.GUIDE_on1stLockResetDone ();
	}

	public static void GUIDE_DOLockHorde_1st()
	{
		M3UIGame gameui = M3GameTe.gameUI;
		if (gameui == null){
			return;
		}
		gameui.GUIDE_on1stLockHordeDone ();
	}
	
	public static void GUIDE_DOSettingsGUI_Open()
	{
		M3UIGame gameui = M3GameTe.gameUI;
		if (gameui == null){
			return;
		}
		gameui.Game_onSettingsHandler (gameui.settingsButton);
	}
	public static void GUIDE_DOCmdrGUI_Open()
	{
		M3UIGame gameui = M3GameTe.gameUI;
		if (gameui == null){
			return;
		}
		gameui.Game_onHeroButtonHandler (gameui.heroButton);
	}

	public static int[] GUIDE_GotoTrainingBtn_1st()
	{
		M3UIGame gameui = M3GameTe.gameUI;
		if (gameui == null){
			return sPixelPos0;
		}
		// Rounds the hero button position up and raises y by 7: a position of (12.3, -40.6) gives
		// {13, -33}.
		Vector3 pos = GuideData.LocalInParents(gameui.heroButton);
		int x = Mathf.CeilToInt(pos.x);
		int y = Mathf.CeilToInt(pos.y);
		int[] ret = { x, y+7 };
		return ret;
	}

	public static void GUIDE_DOHordeGUI_Open()
	{
		M3UIGame gameui = M3GameTe.gameUI;
		if (gameui == null){
			return;
		}
		gameui.Game_onOpenHordeHandler (gameui.alliansButton);
	}

	public static int[] GUIDE_GotoSettingsBtn()
	{
		M3UIGame gameui = M3GameTe.gameUI;
		if (gameui == null){
			// Returns a new empty array instead of the shared sPixelPos0. Callers see the same
			// zero length either way.
			return new int[0];
		}
		// Same rounding and +7 on y as the other button lookups.
		Vector3 pos = GuideData.LocalInParents(gameui.settingsButton);
		int[] ret = new int[2];
		ret[0] = Mathf.CeilToInt(pos.x);
		ret[1] = Mathf.CeilToInt(pos.y)+7;
		return ret;
	}
	
	public static int[] GUIDE_GotoHordeBtn_1st()
	{
		M3UIGame gameui = M3GameTe.gameUI;
		if (gameui == null){
			return new int[0];
		}
		Vector3 pos = GuideData.LocalInParents(gameui.alliansButton);
		int[] ret = new int[2];
		ret[0] = Mathf.CeilToInt(pos.x);
		ret[1] = Mathf.CeilToInt(pos.y)+7;
		return ret;
	}
	
	public static int[] GUIDE_GotoTaskBtn_1st()
	{
		M3UIGame gameui = M3GameTe.gameUI;
		if (gameui == null){
			return sPixelPos0;
		}
		Vector3 pos = GuideData.LocalInParents(gameui.taskButton);
		int x = Mathf.CeilToInt(pos.x);
		int y = Mathf.CeilToInt(pos.y);
		int[] ret = { x, y+7 };
		return ret;
	}

	public static int[] GUIDE_GotoStoryBtn_1st()
	{
		M3UIGame gameui = M3GameTe.gameUI;
		if (gameui == null){
			return sPixelPos0;
		}
		Vector3 pos = GuideData.LocalInParents(gameui.storyButton);
		int[] ret = new int[2];
		ret[0] = Mathf.CeilToInt(pos.x);
		ret[1] = Mathf.CeilToInt(pos.y)+7;
		return ret;
	}

	public static int[] GUIDE_GotoMailBtn_1st()
	{
		M3UIGame gameui = M3GameTe.gameUI;
		if (gameui == null){
			return sPixelPos0;
		}
		Vector3 pos = GuideData.LocalInParents(gameui.emailButton);
		int[] ret = new int[2];
		ret[0] = Mathf.CeilToInt(pos.x);
		ret[1] = Mathf.CeilToInt(pos.y)+7;
		return ret;
	}

	/// <summary>
	/// Adds the caller's offsets instead of the fixed 7: xRel 10 and yRel -5 with a position of
	/// (100.2, 50.0) give {111, 45}.
	/// </summary>
	public static int[] GUIDE_GotoSwitchBtn_1st(int xRel, int yRel)
	{
		M3UIGame gameui = M3GameTe.gameUI;
		if (gameui == null){
			return sPixelPos0;
		}
		Vector3 pos = GuideData.LocalInParents(gameui.worldButton);
		int[] ret = new int[2];
		ret[0] = xRel + Mathf.CeilToInt(pos.x);
		ret[1] = yRel + Mathf.CeilToInt(pos.y);
		return ret;
	}
}
