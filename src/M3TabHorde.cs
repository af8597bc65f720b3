/*
 * Fills the alliance main tab. It shows header labels, the alliance signet, and the name, leader,
 * level, member count, power and announcement taken from HordeAnnounce, plus a row of buttons that
 * each open another frame. Init must run once before ToBuild or the gift-marker checks, because it
 * creates the checkbox, signet and marker objects those use. ToBuild refreshes the shown data and
 * uses leadership or job type 2 to decide which buttons get SetButtonIcon true and whether quit
 * dismisses or leaves the alliance. Each button handler follows one pattern: get or create the
 * frame, lock touch, register the unlock as its first callback, build the frame, then pop it up or
 * slide it in.
 */
using UnityEngine;

public class M3TabHorde : MonoBehaviour {
	public UILabel leaderLabel;
	public UILabel hordeLeader;
	public UILabel hordeName;
	public UILabel powerLabel;
	public UILabel power;
	public UILabel gradeLabel;
	public UILabel grade;
	public UILabel memberNum;
	public UILabel num;
	public UILabel annonce;
	public UISprite Bantor;
	
	public GameObject donatedButton;
	public GameObject bossButton;
	public GameObject setButton;
	public GameObject handonButton;
	public GameObject shopButton;
	public GameObject statsButton;
	public GameObject giftButton;
	public GameObject memberButton;
	public GameObject othersButton;
	public GameObject quitButton;
	public GameObject impeachButton;
	public GameObject hordeJoinButton;
	public GameObject fortressButton;
	private UILabel fortressLabel;
	public GameObject sendMailButton;
	private UILabel setLabel;
	private UILabel sendMailLabel;
	private UILabel donatedLabel;
	private UILabel bossLabel;
	private UILabel handonLabel;
	private UILabel shopLabel;
	private UILabel memberLabel;
	private UILabel giftLabel;
	private UILabel statsLabel;
	private UILabel othersLabel;
	private UILabel quitLabel;
	private UILabel impeachLabel;
	private UILabel hordeJoinLabel;
	/// <summary>
	/// Created in InitTabBiaoTi from hordeJoinButton. It mirrors HordeAnnounce.byOpen, where 1
	/// means open, and sends a change request when its value differs from byOpen.
	/// </summary>
	private UICheckbox hordeJoinChecked;
	
	/// <summary>
	/// Both are set up by InitTabSignet. They stay null if the atlas prefab fails to load, and
	/// mSignet is also null when this GameObject has no HordeSignet.
	/// </summary>
	private IconAtlasList STabAtlas;
	private HordeSignet mSignet;
	
	/// <summary>
	/// Marker sprite parented to the gift button, with the slider that CheckHordeGiftMarker drives
	/// through UpdownTweener.
	/// </summary>
	private GameObject TanIconGift;
	private TabSlider TanUpdownGift = new TabSlider ();
	
	private Vector3 setSavedPX1 = Vector3.zero;
	private Vector3 setSavedPX2 = Vector3.zero;

	public void Init() 
	{
		// Order matters here. InitTabBiaoTi creates hordeJoinChecked, which InitTabButtons
		// subscribes to and InitTabHordeStatic sets. InitTabSignet must come before
		// InitTabHordeStatic so SetSignetX receives mSignet.
		this.InitTabBiaoTi ();
		this.InitTabSignet ();
		this.InitTabButtons ();
		this.InitTabHordeStatic ();
		this.InitHordeGiftMarker ();
	}
	
	/*************************************************************
	 * private
	 *************************************************************/
	private void InitTabBiaoTi()
	{
		M3CC_LABEL.SetTeLabelScale (hordeName, M3CC_LABEL.FONT_MEMO_004);
		
		this.leaderLabel.text = mb.GetLangByTag("alliance_scene_leader_name");
		M3CC_LABEL.SetTeLabelScale (leaderLabel, M3CC_LABEL.FONT_HEAD_004);
		M3CC_LABEL.SetTeLabelScale (hordeLeader, M3CC_LABEL.FONT_MEMO_004);
		
		this.gradeLabel.text = mb.GetLangByTag("alliance_scene_level");
		M3CC_LABEL.SetTeLabelScale (gradeLabel, M3CC_LABEL.FONT_HEAD_004);
		M3CC_LABEL.SetTeLabelScale (grade, M3CC_LABEL.FONT_MEMO_004);
		
		this.memberNum.text = mb.GetLangByTag("alliance_scene_member_num");
		M3CC_LABEL.SetTeLabelScale (memberNum, M3CC_LABEL.FONT_HEAD_004);
		M3CC_LABEL.SetTeLabelScale (num, M3CC_LABEL.FONT_MEMO_004);

		M3CC_LABEL.SetTeLabelScale (powerLabel, M3CC_LABEL.FONT_HEAD_004);
		powerLabel.text = mb.GetLangByTag("alliance_scene_alliance_power_title");
		M3CC_LABEL.SetTeLabelScale (power, M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale (annonce, M3CC_LABEL.FONT_MEMO_004);

		// The set button gets no text and starts with SetButtonIcon false. ToBuild passes true
		// only for the leader.
		setLabel = setButton.GetComponentInChildren<UILabel>();
		setLabel.text = string.Empty;
		M3CC_LABEL.SetTeLabelScale (setLabel, M3CC_LABEL.FONT_BUTTON);
		M3CC_LABEL.SetButtonIcon (setButton, false);

		othersLabel = M3CC_LABEL.FindCall_labelX (othersButton, "Label");
		othersLabel.text = mb.GetLangByTag("alliance_scene_other_alliance_title");
		M3CC_LABEL.SetTeLabelScale (othersLabel, M3CC_LABEL.FONT_BUTTON);

		// This text is replaced in ToBuild, which chooses the dismiss or quit text and handler by
		// role.
		quitLabel = M3CC_LABEL.FindCall_labelX (quitButton, "Label");
		quitLabel.text = mb.GetLangByTag("alliance_scene_quit");
		M3CC_LABEL.SetTeLabelScale (quitLabel, M3CC_LABEL.FONT_BUTTON);
		M3CC_LABEL.SetButtonIcon (quitButton, false);
		
		impeachLabel = M3CC_LABEL.FindCall_labelX (impeachButton, "Label");
		impeachLabel.text = mb.GetLangByTag("alliance_impeach_leader");
		M3CC_LABEL.SetTeLabelScale (impeachLabel, M3CC_LABEL.FONT_BOOST_LOC);

		hordeJoinLabel = M3CC_LABEL.FindCall_labelX (hordeJoinButton, "Label");
		hordeJoinLabel.text = mb.GetLangByTag("alliance_new_open_or_not");
		this.hordeJoinChecked = hordeJoinButton.GetComponent<UICheckbox>();
		// Seeded from byOpen, where 1 means open. InitTabHordeStatic sets isChecked the same way
		// on every refresh.
		this.hordeJoinChecked.startsChecked = (HordeAnnounce.byOpen == 1?true:false);
		M3CC_LABEL.SetTeLabelScale (hordeJoinLabel, M3CC_LABEL.FONT_BOOST_LOC);
		// ToBuild later passes true for the leader or job type 2.
		M3CC_LABEL.SetButtonIcon (hordeJoinButton, false);
	}

	private void InitTabButtons()
	{
		this.donatedLabel = this.donatedButton.GetComponentInChildren<UILabel> ();
		this.donatedLabel.text = mb.GetLangByTag("alliance_scene_donate");
		M3CC_LABEL.SetTeLabelScale (donatedLabel, M3CC_LABEL.FONT_BTNIMAGE);

		this.bossLabel = this.bossButton.GetComponentInChildren<UILabel> ();
		this.bossLabel.text = mb.GetLangByTag("alliance_scene_boss");
		M3CC_LABEL.SetTeLabelScale (bossLabel, M3CC_LABEL.FONT_BTNIMAGE);

		handonLabel = this.handonButton.GetComponentInChildren<UILabel>();
		this.handonLabel.text = mb.GetLangByTag("alliance_scene_help");
		M3CC_LABEL.SetTeLabelScale (handonLabel, M3CC_LABEL.FONT_BTNIMAGE );
		
		this.shopLabel = this.shopButton.GetComponentInChildren<UILabel>();
		this.shopLabel.text = mb.GetLangByTag("alliance_scene_shop");
		M3CC_LABEL.SetTeLabelScale (shopLabel, M3CC_LABEL.FONT_BTNIMAGE);

		this.giftLabel = M3CC_LABEL.FindCall_labelX (this.giftButton, "Label");
		this.giftLabel.text = mb.GetLangByTag("alliance_scene_gift");
		M3CC_LABEL.SetTeLabelScale (giftLabel, M3CC_LABEL.FONT_BTNIMAGE);

		this.memberLabel = M3CC_LABEL.FindCall_labelX (memberButton, "Label");
		this.memberLabel.text = mb.GetLangByTag("alliance_scene_member_list");
		M3CC_LABEL.SetTeLabelScale (memberLabel, M3CC_LABEL.FONT_BTNIMAGE);
		
		this.statsLabel = M3CC_LABEL.FindCall_labelX (this.statsButton, "Label");
		this.statsLabel.text = mb.GetLangByTag("alliance_scene_stats");
		M3CC_LABEL.SetTeLabelScale (statsLabel, M3CC_LABEL.FONT_BTNIMAGE);
		
		sendMailLabel = this.sendMailButton.GetComponentInChildren<UILabel>();
		this.sendMailLabel.text = mb.GetLangByTag("alliance_scene_email");
		M3CC_LABEL.SetTeLabelScale (sendMailLabel, M3CC_LABEL.FONT_BTNIMAGE);
		M3CC_LABEL.SetButtonIcon (sendMailButton, false);

		fortressLabel = this.fortressButton.GetComponentInChildren<UILabel>();
		fortressLabel.text = mb.GetLangByTag("fortressBuildTitle");
		M3CC_LABEL.SetTeLabelScale(fortressLabel, M3CC_LABEL.FONT_BTNIMAGE);

		//set event
		UIEventListener.Get (fortressButton).onClick = M3UI_onFortressGUI;
		UIEventListener.Get (donatedButton).onClick = M3UI_onDondateGUI;
		UIEventListener.Get (bossButton).onClick = M3UI_onEliteBossGUI;
		UIEventListener.Get (this.setButton).onClick = M3UI_onSetButtonGUI;
		UIEventListener.Get (this.sendMailButton).onClick = this.M3UI_onSendHordeMailGUI;
		
		UIEventListener.Get (this.handonButton).onClick = this.M3UI_onHandonGUI;
		UIEventListener.Get (this.shopButton).onClick = this.M3UI_onHordeShopGUI;
		UIEventListener.Get (this.giftButton).onClick = this.M3UI_onHordeGiftGUI;
		UIEventListener.Get (this.statsButton).onClick = M3UI_onHordeStatsGUI;
		UIEventListener.Get (this.memberButton).onClick = M3UI_onHordeVManGUI;
		UIEventListener.Get (this.othersButton).onClick = M3UI_onHordeOthersGUI;

		UIEventListener.Get (this.impeachButton).onClick = M3UI_onImpeachHandler;
		// EventDelegate.Set replaces any earlier onChange delegates, leaving only
		// M3UI_onHordeJoinHandler.
		EventDelegate.Set(this.hordeJoinChecked.onChange, M3UI_onHordeJoinHandler);

		//save position
		Transform hordeSBtn = this.setButton.transform;
		this.setSavedPX1 = hordeSBtn.localPosition;
		
		Transform txSBtn = this.sendMailButton.transform;
		this.setSavedPX2 = txSBtn.localPosition;
	}
	
	private void InitTabSignet()
	{
		// The atlas prefab is added as a child named IconAtlas and handed to this object's
		// HordeSignet. If loading fails, nothing is created.
		GameObject piao = M3CC_LABEL.LoadUI ("Icon/SignetIconAtlas");
		
		if (piao == null)
			return;
		
		GameObject go = NGUITools.AddChild (gameObject, piao);
		go.name = "IconAtlas";
		this.STabAtlas = go.GetComponent<IconAtlasList> ();
		this.mSignet = GetComponent<HordeSignet> ();
		if (this.mSignet != null) {
			// The atlas is given before the signet's Init, so Init runs with it already set.
			this.mSignet.SetSAtlas (this.STabAtlas);
			this.mSignet.Init ();
		}
	}
	
	private void InitHordeGiftMarker()
	{
		GameObject piao = M3CC_LABEL.LoadUI ("board/SpriteMarker");
		
		if (piao == null)
			return;
		
		this.TanIconGift = NGUITools.AddChild (this.giftButton, piao);
		this.TanIconGift.name = "Marker";
		
		Transform txTanIconGift = this.TanIconGift.transform;
		// Offset 15 right and 10 up from the gift button's origin.
		txTanIconGift.localPosition = new Vector3 (15, 10, 0);
		
		this.TanUpdownGift.Init (TanIconGift);
		// Starts with SetButtonIcon false. CheckHordeGiftMarker then drives it by gift count.
		M3CC_LABEL.SetButtonIcon (this.TanIconGift, false);
		
	}

	/* event handler */
	private void M3UI_onDondateGUI(GameObject go)
	{
		M3UIDonate ch = M3UI2DParent.GetOrCreateFrame<M3UIDonate> ();
		if(!ch) return;

		// Touch is locked only after GetOrCreateFrame succeeded, so a missing frame never leaves
		// input locked. The fade callback calls TouchProtect_dis to unlock it.
		M3GameTe.TouchProtect (true);
		ch.SetOnFadeTo (M3GameTe.TouchProtect_dis, true);
		ch.Set1stOnFinished (ch.M3UI_DOUpdateFader, true);
		ch.Build ();
		ch.Popup (M3UI2DParent.DEPTH_TOP2);
	}

	private void M3UI_onEliteBossGUI(GameObject go)
	{
		M3HordeChallenge ch = M3UI2DParent.GetOrCreateFrame<M3HordeChallenge> ();
		if(!ch) return;

		M3GameTe.TouchProtect (true);
		ch.SetOnFadeTo (M3GameTe.TouchProtect_dis, true);
		ch.Set1stOnFinished (ch.M3UI_DOUpdateFader, true);
		ch.Build ();
		ch.Popup (M3UI2DParent.DEPTH_TOP2);
	}

	private void M3UI_onHandonGUI(GameObject go)
	{
		M3HordeHelp ch = M3UI2DParent.GetOrCreateFrame<M3HordeHelp>();
		if(!ch) return;

		M3GameTe.TouchProtect (true);
		ch.SetOnFadeTo (M3GameTe.TouchProtect_dis, true);
		ch.Set1stOnFinished (ch.M3UI_DOUpdateFader, true);
		ch.Build ();

		// GetNearDEPTH with the M3UIHorde type and DEPTH_TOP3 sets this frame's depth, unlike
		// donate and boss, which pop at DEPTH_TOP2 directly.
		float depth = M3UI2DParent.GetNearDEPTH<M3UIHorde>(M3UI2DParent.DEPTH_TOP3);
		ch.Popup (depth);
	}

	private void M3UI_onSetButtonGUI(GameObject go)
	{
		M3UIProclaim ch = M3UI2DParent.GetOrCreateFrame<M3UIProclaim>();
		if(!ch) return;

		M3GameTe.TouchProtect ( true );
		// Slide frames register the unlock with Set1stOnSlideTo instead of a fade or finish
		// callback.
		ch.Set1stOnSlideTo ( M3GameTe.TouchProtect_dis, true );
		ch.Build();

		float depth = M3UI2DParent.GetNearDEPTH<M3UIHorde>(M3UI2DParent.DEPTH_TOP3);
		ch.ToSlide (depth);
	}

	private void M3UI_onFortressGUI(GameObject go)
	{
		M3HordeBuildable ch = M3UI2DParent.GetOrCreateFrame<M3HordeBuildable>();
		if (!ch) return;

		// The static build tile and BuildItem flag are reset each time, so Build never sees values
		// left from an earlier opening.
		M3HordeBuildable.Build_Tiled_X = -1;
		M3HordeBuildable.Build_Tiled_Y = -1;
		
		M3HordeBuildable.BuildItem = false;
		
		// A build-data request is queued after the touch unlock only when the alliance has no
		// allies-war channel.
		bool hasAlliesWar = FortressData.CheckAlliesWarChannel(HordeAnnounce.qwHordeID1);

		M3GameTe.TouchProtect ( true );
		ch.Set1stOnFinished ( M3GameTe.TouchProtect_dis, true );
			
		if (!hasAlliesWar)
			ch.AddOnFinished(FortressData.ReqHordeBuildGet, true);
			
		ch.Build (true);

		float depth = M3UI2DParent.GetNearDEPTH<M3UIHorde>(M3UI2DParent.DEPTH_TOP3);
		ch.ToSlide (depth);
	}

	private void M3UI_onHordeShopGUI(GameObject go)
	{
		M3HordeShop ch = M3UI2DParent.GetOrCreateFrame<M3HordeShop>();
		if(!ch) return;

		M3GameTe.TouchProtect ( true );
		ch.Set1stOnSlideTo ( M3GameTe.TouchProtect_dis, true );
		ch.Build();

		float depth = M3UI2DParent.GetNearDEPTH<M3UIHorde>(M3UI2DParent.DEPTH_TOP3);
		ch.ToSlide (depth);
	}

	private void M3UI_onHordeStatsGUI(GameObject go)
	{
		M3HordeStats ch = M3UI2DParent.GetOrCreateFrame<M3HordeStats>();
		if(!ch) return;

		M3GameTe.TouchProtect ( true );
		ch.Set1stOnSlideTo ( M3GameTe.TouchProtect_dis, true );
		ch.Build();

		float depth = M3UI2DParent.GetNearDEPTH<M3UIHorde>(M3UI2DParent.DEPTH_TOP3);
		ch.ToSlide (depth);
	}

	private void M3UI_onHordeGiftGUI (GameObject go)
	{
		// The first time, gift data is requested and the frame opens from the reply callback,
		// which is registered before the request is sent. Afterwards the frame opens at once.
		if (!M3HordeGift.CheckFirstGiftGot ()) {
			HordeData.SetOnHordeOperateRst (M3UI_onAckHordeGiftRst);
			HordeGiftData.ReqHordeGiftGot ();
		}
		else
			this.M3UI_onAckHordeGiftRst ();
	}
	
	private void M3UI_onAckHordeGiftRst()
	{
		M3HordeGift ch = M3UI2DParent.GetOrCreateFrame<M3HordeGift>();
		if(!ch) return;

		M3GameTe.TouchProtect (true);
		ch.SetOnFadeTo (M3GameTe.TouchProtect_dis, true);
		ch.Set1stOnFinished (ch.M3UI_DOUpdateFader, true);
		ch.Build ();
	
		float depth = M3UI2DParent.GetNearDEPTH<M3UIHorde>(M3UI2DParent.DEPTH_TOP3);
		ch.ToSlide (depth);
	}

	private void M3UI_onHordeVManGUI(GameObject go)
	{
		M3HordeMan ch = M3UI2DParent.GetOrCreateFrame<M3HordeMan>();
		if(!ch) return;

		M3GameTe.TouchProtect ( true );
		ch.Set1stOnSlideTo ( M3GameTe.TouchProtect_dis, true );
		ch.BindIsLeader ();
		ch.Build();

		float depth = M3UI2DParent.GetNearDEPTH<M3UIHorde>(M3UI2DParent.DEPTH_TOP3);
		ch.ToSlide (depth);
	}

	private void M3UI_onHordeOthersGUI(GameObject go)
	{
		M3HordeVMore ch = M3UI2DParent.GetOrCreateFrame<M3HordeVMore>();
		if(!ch) return;

		M3GameTe.TouchProtect ( true );
		ch.Set1stOnSlideTo ( M3GameTe.TouchProtect_dis, true );
		ch.Build();

		float depth = M3UI2DParent.GetNearDEPTH<M3UIHorde>(M3UI2DParent.DEPTH_TOP3);
		ch.ToSlide (depth);
	}

	private void M3UI_onSendHordeMailGUI(GameObject go)
	{
		M3MailWriter ch = M3UI2DParent.GetOrCreateFrame<M3MailWriter>();
		if(!ch) return;

		M3GameTe.TouchProtect(true);
		ch.Set1stOnFinished (M3GameTe.TouchProtect_dis, true);

		// The writer is built with 1 and the localized all-members string.
		string str = mb.GetLangByTag("alliance_scene_all_member");
		ch.Build (1, str);

		float depth = M3UI2DParent.GetNearDEPTH<M3UIHorde>(M3UI2DParent.DEPTH_TOP3);
		ch.Popup (depth);
	}

	private void M3UI_onAckChgHordeWithSign()
	{
		// Runs on the change reply. byOpen is set again from the checkbox as it stands then, which
		// can differ if the box was flipped again meanwhile.
		int jobOpen = this.hordeJoinChecked.value ? 1 : 0;

		HordeAnnounce.byOpen = (byte)jobOpen;
	}

	private void M3UI_onHordeJoinHandler()
	{

		// The checkbox becomes 1 for open or 0. Only a value that differs from byOpen sends a
		// request, so a change event carrying the stored value, such as after InitTabHordeStatic
		// sets the box from byOpen, sends nothing.
		int jobOpen = this.hordeJoinChecked.value ? 1 : 0;

		if ( 
		    HordeAnnounce.byOpen != jobOpen ) {
				
				// byOpen is updated before the reply, so a later flip compares against the new
				// value. The request resends the current name, nick and signet fields together
				// with the new open flag.
				HordeAnnounce.byOpen = (byte)jobOpen;
				
				HordeData.SetOnCreateHordeRst (M3UI_onAckChgHordeWithSign);
				HordeData.ReqCreateHordeWithSign (
					HordeAnnounce.szName, 
					HordeAnnounce.szNick, 
					HordeAnnounce.byIconColor, 
					HordeAnnounce.byIconShape, 
					HordeAnnounce.byIconPat,
					jobOpen, 
					1 );
		    }

	}
	

	private void M3UI_onImpeachHandler(GameObject go)
	{
		M3HordeImpeach ch = M3UI2DParent.GetOrCreateFrame<M3HordeImpeach>();
		if(!ch) return;

		M3GameTe.TouchProtect(true);
		ch.Set1stOnFinished (M3GameTe.TouchProtect_dis, true);
		ch.AddOnFinished (ch.M3UI_DOUpdateFader, true);
		ch.AddOnFinished (ch.M3UI_DOUpdateScaler, true);
		ch.Build ();

		float depth = M3UI2DParent.GetNearDEPTH<M3UIHorde>(M3UI2DParent.DEPTH_TOP3);
		ch.Popup (depth);
	}

	public void ToBuild()
	{
		this.InitTabHordeStatic ();

		int jobType = HordeAnnounce.myJob;
		// isLeader compares the leader name with the player's. The set button gets true for the
		// leader only, mail and join for the leader or job type 2, and impeach always gets true.
		bool isLeader = ChaID.isSelf (HordeAnnounce.szLeaderName);
		
		M3CC_LABEL.SetButtonIcon (this.setButton, isLeader);
		M3CC_LABEL.SetButtonIcon (this.sendMailButton, (isLeader || jobType == 2));
		M3CC_LABEL.SetButtonIcon (this.impeachButton, true);
		M3CC_LABEL.SetButtonIcon (this.hordeJoinButton, (isLeader || jobType == 2));

		// Assigning onClick replaces the previous handler, so a refresh after a leadership change
		// swaps dismiss for quit without keeping both.
		if (ChaID.isSelf (HordeAnnounce.szLeaderName)) {
			M3CC_LABEL.SetButtonIcon (this.quitButton, true);
			this.quitLabel.text = mb.GetLangByTag ("alliance_scene_dismiss_alliance_title");
			UIEventListener.Get (this.quitButton).onClick = M3HordeJob.M3UI_onDestroyHordeHandler;
		}
		else {
			M3CC_LABEL.SetButtonIcon (this.quitButton, true);
			this.quitLabel.text = mb.GetLangByTag ("alliance_scene_quit_alliance_title");
			UIEventListener.Get (this.quitButton).onClick = M3HordeJob.M3UI_onQuitHordeHandler;
		}
	}
	
	private void InitTabHordeStatic()
	{
		string hordeNick = HordeAnnounce.szNick;
		string hordeName = HordeAnnounce.szName;
		// Example: nick ABC and name Wolves show as [ABC] Wolves.
		this.hordeName.text = string.Format("[{0}] {1}", hordeNick, hordeName);
		
		this.hordeLeader.text = HordeAnnounce.szLeaderName;
		this.num.text = HordeAnnounce.byNum.ToString();
		this.grade.text = HordeAnnounce.byLevel.ToString();
		this.power.text = Currency.get_dot_2 (HordeAnnounce.nPower);
		this.annonce.text = HordeAnnounce.szAnnounce;

		this.hordeJoinChecked.isChecked = (HordeAnnounce.byOpen==1? true:false);

		// The table entry is cast to Color and rebuilt from r, g and b only, so the banner gets
		// alpha 1 whatever the table holds. byIconColor must be a valid index.
		Color c = (Color)HordeSignet.snIconColor[HordeAnnounce.byIconColor];
		this.Bantor.color = new Color (c.r, c.g, c.b);
		HordeSignetShortcut.SetSignetX (this.mSignet, HordeAnnounce.szNick, HordeAnnounce.byIconColor, HordeAnnounce.byIconShape, HordeAnnounce.byIconPat);
	}
	
	/**
	 * updates buttons with marks
	 */
	public void CheckHordeGiftMarker()
	{
		int num = HordeGiftData.GetHordeGiftNum ();
		// UpdownTweener gets true when GetHordeGiftNum is above zero, and false at zero or below.
		M3UIPrefs.UpdownTweener (this.TanIconGift, ref TanUpdownGift, (num > 0));
	}

	public void CheckHordeGiftMarkerFalse()
	{
		// Passes false regardless of the gift count.
		M3UIPrefs.UpdownTweener (this.TanIconGift, ref TanUpdownGift, false);
	}

}
