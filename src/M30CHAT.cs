/*
 * Three Unity chat UI components that share the static chat list in M3CC_CHAT_LIST and the static
 * request callbacks in ChatData. M3ChatItem draws one chat or whisper entry by index, keeps a
 * per-entry auto-translate toggle, sizes a share collider and centres the translate icons beside
 * the text. Clicking a row requests the sender's card data and then opens M3SIDChat, which shows
 * the ChaChatSCard fields with mail, whisper, friend, block and copy buttons. M3TabChat is one
 * channel tab: it copies that channel's messages into the shared list, fills its pooled M3ChatItem
 * rows and hides the rest, and sends new messages, rebuilding once the send is acknowledged.
 */
using UnityEngine;
using DG.Tweening;
using ArabicSupport;

/// <summary>
/// One pooled chat row. Init must run before any build method, because those methods dereference
/// autoTransChecked and autoTransBot, which Init assigns.
/// </summary>
public class M3ChatItem : MonoBehaviour
{
	public GameObject BotDis;
	/// <summary>
	/// When this is null, ToBuild_whisper writes the whole line, prefix included, into TeChatLabel;
	/// otherwise the icon and name prefix go here and only the message goes into TeChatLabel.
	/// </summary>
	private UILabel TeChatTag;
	public UILabel TeChatLabel;
	/// <summary>
	/// Index into M3CC_CHAT_LIST of the entry this row last built. ToBuild and ToBuild_whisper set
	/// it, and the click and toggle handlers read it back.
	/// </summary>
	int mAutoItem;

	public GameObject TeCol;
	public GameObject circle;
	public GameObject trans;
	TweenRotation axisCircle;
	UICheckbox autoTransChecked;
	UISprite autoTransBot;

	/// <summary>
	/// Starts with the translate button and text label hidden; the build methods show them again.
	/// It also wires the row and share-collider clicks and the checkbox change, and sets the
	/// circle's rotation tween to spin linearly in a loop.
	/// </summary>
	public void Init()
	{
		M3CC_LABEL.SetButtonIcon(trans, false);
		M3CC_LABEL.SetTeLabelInst(TeChatLabel, false);
		M3CC_LABEL.SetTeLabelScale(TeChatLabel, M3CC_LABEL.FONT_CHAT_001);
		if (TeChatTag != null)
		{
			M3CC_LABEL.SetTeLabelInst(TeChatTag, false);
			M3CC_LABEL.SetTeLabelScale(TeChatTag, M3CC_LABEL.FONT_CHAT_001);
		}
		UIEventListener.Get(TeCol).onClick = this.M3UI_onGetMailHandler;
		UIEventListener.Get(base.gameObject).onClick = this.M3UI_onItemHandler;
		autoTransChecked = trans.GetComponent<UICheckbox>();
		autoTransBot = M3CC_LABEL.FindCall_imgX(trans, "Background");
		EventDelegate.Set(autoTransChecked.onChange, M3UI_onTransChange);
		axisCircle = circle.GetComponent<TweenRotation>();
		axisCircle.method = UITweener.Method.Linear;
		axisCircle.style = UITweener.Style.Loop;
	}
	/// <summary>
	/// Saves the checkbox state on the chat record so it survives later rebuilds, then redraws the
	/// row. An entry with qwChannel1 of -1 (the whisper channel in M3TabChat.ChatChannel) uses the
	/// whisper layout, and any other entry uses the normal one.
	/// </summary>
	void M3UI_onTransChange()
	{
		int item = mAutoItem;
		var chat = M3CC_CHAT_LIST.GetChat(item);
		if (chat == null) return;
		chat.autotrans = autoTransChecked.isChecked;
		// The background icon shows only when the box is unchecked: checked gives cid 1, so
		// SetTeIconInst gets false.
		int cid = autoTransChecked.value ? 1 : 0;
		M3CC_LABEL.SetTeIconInst(autoTransBot, 0==cid);
		if ((int)chat.qwChannel1 == (-1))
		{
			ToBuild_whisper(item);
		}
		else ToBuild(item);
		M3UIChat.StatsChatBoundsTrans();
		int max = M3CC_CHAT_LIST.GetMAX();
		// The boss and game chat views are scrolled to their end only when the toggled entry is
		// the last one. With max 20 that is item 19; Mathf.Max keeps the target at 0 when max is
		// 0.
		if (item == Mathf.Max(0, max - 1))
		{
			M3BossChannel.ToSetBossChatLast();
			M3UIGame.ToSetGameChatLast();
		}
	}
	/// <summary>
	/// Puts the checkbox in line with chat.autotrans. onChange is swapped for a no-op during the
	/// assignment so that M3UI_onTransChange does not fire. M3TabChat calls this before ToBuild,
	/// while mAutoItem still holds the previous index, so firing then would save the state to the
	/// wrong entry and rebuild it.
	/// </summary>
	public void ToBuild_check1st(int item)
	{
		var chat = M3CC_CHAT_LIST.GetChat(item);
		if (chat == null) return;

		EventDelegate.Set(autoTransChecked.onChange, ()=>{ return; });
		autoTransChecked.isChecked = chat.autotrans;
		int autotransInst = chat.autotrans ? 1:0;
		M3CC_LABEL.SetTeIconInst(autoTransBot, 0==autotransInst);
		EventDelegate.Set(autoTransChecked.onChange, M3UI_onTransChange);

		//!! something wrong after assgin isChecked. reset it to orginal label setting. 
		var hs = TeChatLabel.GetComponent<StretchedLabel>();
		// Only a StretchedLabel that is present and enabled is restarted and stretched again.
		if (hs != null && hs.enabled)
		{
			hs.ForceStartIt();
			hs.DOStretch();
		}
	}
	/// <summary>
	/// chat.To selects the prefix: 3 is a system line with no name, 2 uses the "from" format with
	/// szName3, and any other value uses the "to" format. The text is translated only when the
	/// entry's own toggle and the global ChatData.CheckAutoTrans() both allow it, and
	/// TranslateManager.Trans reports its state through autotransInst.
	/// </summary>
	public void ToBuild_whisper(int item)
	{
		var chat = M3CC_CHAT_LIST.GetChat(item);
		if (chat == null) return;

		mAutoItem = item;
		string name = string.Empty;
		if (chat.To==3) name = string.Empty;
		else if (chat.To==2) 
		{
			string s0 = mb.GetLangByTag("chat_whisper_from");
			name = string.Format(s0, chat.szName3);
		}
		else 
		{
			string s1 = mb.GetLangByTag("chat_whisper_to");
			name = string.Format(s1, chat.szName3);
		}

		//=== fill @trans
		int autotransInst = 0;
		string langInst = chat.szSubstance;
		if (chat.autotrans && ChatData.CheckAutoTrans()) 
			langInst = TranslateManager.Trans(langInst, out autotransInst);

		//=== fill @words
		string icon = string.Empty;
		string words = string.Empty;
		if (chat.To==3) 
		{
			icon = mb.GetLangByTag("chat_system_icon");
			// [DD00DD]...[-] is NGUI colour markup, so only the icon is tinted. System lines force
			// autotransInst to 3, which hides both translate icons further down.
			words = string.Format("[DD00DD]{0}[-] {1}", icon, langInst);
			autotransInst = 3;
		}
		else 
		{
			icon = mb.GetLangByTag("chat_whisper_icon");
			words = string.Format("[DD00DD]{0}[-]{1}: {2}", icon, name, langInst);
		}
		// Used only when TeChatTag exists; the two-label layout needs the prefix separately from
		// the message.
		string fronts = string.Format("[DD00DD]{0}[-]{1}", icon, name);

		if (TeChatTag == null) 
		{
			TeChatLabel.text = words;
		}
		else
		{
			TeChatTag.text = fronts;
			TeChatLabel.text = langInst;
		}

		// autotransInst 1 shows the spinning circle and hides the translate button. Any other
		// value hides the circle.
		if (autotransInst == 1)
		{
			M3CC_LABEL.SetButtonIcon(circle, true);
			M3CC_LABEL.SetButtonIcon(trans, false);
		}
		else 
		{
			// Example: a value of 3 gives index 1, so the translate button is hidden; a value of 0
			// gives index 0, so the button is shown.
			int index = autotransInst == 3 ? 1: 0;
			M3CC_LABEL.SetButtonIcon(trans, 0==index);
			M3CC_LABEL.SetButtonIcon(circle, false);
		}

		//translate on screen.
		M3CC_LABEL.SetTeLabelInst(TeChatLabel, true);
		M3CC_LABEL.SetTeLabelInst(TeChatTag, true);
		// Runs after the text is set, because it measures the label's rendered bounds.
		CheckSetIcon_trans();
	}

	/// <summary>
	/// Sets BotDis's vertical scale to both labels' combined height plus 7, rounded up. For
	/// example, 40 + 20 + 7 gives 67. Both bounds are multiplied by TeChatLabel's scale.
	/// </summary>
	void CheckSetIcon_Trans_common()
	{
		//setting dist
		Transform trLabel = TeChatLabel.transform;
		Bounds bndLabel = NGUIMath.CalculateRelativeWidgetBounds(trLabel);
		Vector3 vecLabel = trLabel.localScale;
		// CalculateRelativeWidgetBounds returns bounds in the label's own space; multiplying by
		// localScale converts them to the parent's units.
		bndLabel.min = Vector3.Scale(bndLabel.min, vecLabel);
		bndLabel.max = Vector3.Scale(bndLabel.max, vecLabel);
		
		Transform trLabelTag = TeChatTag.transform;
		Bounds bndLabelTag = NGUIMath.CalculateRelativeWidgetBounds(trLabelTag);
		bndLabelTag.min = Vector3.Scale(bndLabelTag.min, vecLabel);
		bndLabelTag.max = Vector3.Scale(bndLabelTag.max, vecLabel);
		
		Transform TF = BotDis.transform;
		float x = TF.localScale.x;
		float y = Mathf.CeilToInt(bndLabel.size.y + bndLabelTag.size.y + 7.0f);
		TF.localScale = new Vector3(x, y, 1.0f);
	}
	/// <summary>
	/// Centres the translate button and the circle vertically on the label: dist = -ceil((height -
	/// 18) / 2). A height of 54 gives -18, and a height of 18 gives 0. Both objects take the
	/// button's x position.
	/// </summary>
	void CheckSetIcon_trans()
	{
		//setting dist
		Transform trLabel = TeChatLabel.transform;
		Bounds bndLabel = NGUIMath.CalculateRelativeWidgetBounds(trLabel);
		Vector3 vecLabel = trLabel.localScale;
		bndLabel.min = Vector3.Scale(bndLabel.min, vecLabel);
		bndLabel.max = Vector3.Scale(bndLabel.max, vecLabel);

		Transform trCol = trans.transform;
		Vector3 V3 = trCol.localPosition;
		float dist = Mathf.CeilToInt((bndLabel.size.y-18.0f)*0.5f) * (-1.0f);
		trCol.localPosition = new Vector3(V3.x, dist, 0.0f);

		Transform trLock = circle.transform;
		trLock.localPosition = new Vector3(V3.x, dist, 0.0f);
	}

	/// <summary>
	/// Sizes TeCol's box so it covers only the text after an icon prefix. Widths come from the
	/// font's printed size times the label's x scale, and the line count is ceil(width / 305). A
	/// 610-wide string gives 2 lines and a collider height of 2 * scale.
	/// </summary>
	void TransShare(string szIcon)
	{
		//translate on screen.
		string szWhole = TeChatLabel.text;
		float scale = TeChatLabel.cachedTransform.localScale.x;
		Vector2 sz0 = TeChatLabel.font.CalculatePrintedSize(szWhole, true, TeChatLabel.symbolStyle);
		Vector2 sz1 = TeChatLabel.font.CalculatePrintedSize(szIcon, true, TeChatLabel.symbolStyle);
		float whole_width = sz0.x*scale;
		float icon_width = sz1.x*scale;
		float text_width = whole_width - icon_width;

		BoxCollider bxCol = (BoxCollider)TeCol.collider;
		float limitline = Mathf.Ceil(whole_width/305.0f); 
		bxCol.size = new Vector3(text_width, limitline*scale, 1.0f);
		// The centre x of icon_width + text_width / 2 makes the box start where the icon ends; z
		// of -3 sets its depth offset.
		bxCol.center = new Vector3(icon_width+text_width/2, 0.0f, -3.0f);
	}
	/// <summary>
	/// ChatList.SetChatIconInst fills both labels and returns the translate state and link strings
	/// by ref. The share collider is sized and enabled only when chat.szShare4 is non-empty, and
	/// disabled otherwise.
	/// </summary>
	public void ToBuild(int item)
	{
		var chat = M3CC_CHAT_LIST.GetChat(item);
		if (chat == null) return;

		// Passed by ref; whatever text it holds afterwards is measured as the icon width that the
		// collider leaves out.
		string url_icon = "...";
		string url_msg = string.Empty;
		string url_find = string.Empty;
		mAutoItem = item;
		int autotransInst = 0;

		//fill @trans
		ChatList.SetChatIconInst(TeChatTag, TeChatLabel, chat, ref autotransInst, ref url_icon, ref url_msg, ref url_find);
		M3CC_LABEL.SetTeLabelInst(TeChatTag, true);
		M3CC_LABEL.SetTeLabelInst(TeChatLabel, true);

		if (autotransInst == 1)
		{
			M3CC_LABEL.SetButtonIcon(circle, true);
			M3CC_LABEL.SetButtonIcon(trans, false);
		}
		else 
		{
			int index = autotransInst == 3 ? 1: 0;
			M3CC_LABEL.SetButtonIcon(trans, 0==index);
			M3CC_LABEL.SetButtonIcon(circle, false);
		}

		//fill @meg
		if (!string.IsNullOrEmpty(chat.szShare4))
		{
			//translate on screen.
			string szWhole = TeChatLabel.text;
			float scale = TeChatLabel.cachedTransform.localScale.x;
			Vector2 sz0 = TeChatLabel.font.CalculatePrintedSize(szWhole, true, TeChatLabel.symbolStyle);
			Vector2 sz1 = TeChatLabel.font.CalculatePrintedSize(url_icon, true, TeChatLabel.symbolStyle);
			float whole_width = sz0.x*scale;
			float icon_width = sz1.x*scale;
			float text_width = whole_width - icon_width;

			BoxCollider bxCol = (BoxCollider)TeCol.collider;
			float limitline = Mathf.Ceil(whole_width/305.0f); 
			bxCol.size = new Vector3(text_width, limitline*scale, 1.0f);
			bxCol.center = new Vector3(icon_width+text_width/2, 0.0f, -3.0f);
			M3CC_LABEL.SetTeColInst(TeCol, true);
		}
		else 
		{
			M3CC_LABEL.SetTeColInst(TeCol, false);
		}
		CheckSetIcon_trans();
	}
	/// <summary>
	/// Places TeCol at the label's y minus half its y scale and sizes the box to the label's full
	/// scaled bounds, starting at x 0.
	/// </summary>
	void CheckTransSubTagShare()
	{
		Transform trWhole = TeChatLabel.transform;
		Vector3 V3 = trWhole.localPosition;
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(trWhole);
		Vector3 scale = trWhole.localScale;
		bounds.min = Vector3.Scale(bounds.min, scale);
		bounds.max = Vector3.Scale(bounds.max, scale);

		Transform trColSub = TeCol.transform;
		BoxCollider bxCol = (BoxCollider)TeCol.collider;
		trColSub.localPosition = new Vector3(0.0f, V3.y-scale.y*0.5f, 0.0f);
		bxCol.size = new Vector3(bounds.size.x, bounds.size.y, 1.0f);
		bxCol.center = new Vector3(bounds.size.x/2, 0.0f, -3.0f);
	}
	/// <summary>
	/// System entries (qwChannel1 -2) are ignored. Sender data is requested only for world entries
	/// (0), whispers (-1) or entries whose qwChannel1 matches the player's own qwHordeID91. The
	/// callback is a single static slot assigned before the request, so the latest click replaces
	/// any earlier handler.
	/// </summary>
	void M3UI_onItemHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		int item = mAutoItem;
		var chat = M3CC_CHAT_LIST.GetChat(item);
		if (chat == null) return;

		if ((int)chat.qwChannel1 == (-2)) 
		{
			return;
		}

		bool bSelfHorde = ChaID.sData.qwHordeID91 == chat.qwChannel1;
		bool bWhisper = (int)chat.qwChannel1 == (-1);
		if (chat.qwChannel1==0 || bWhisper || bSelfHorde) 
		{
			ChatData.onAckGetChaChatRst = this.M3UI_onAckGetChaChatRst;
			ChatData.ReqGetChaInChat(chat.szName3);
		}
	}
	/// <summary>
	/// Touch input is blocked until the popup's show animation finishes. Set1stOnFinished puts the
	/// release first, ahead of the scaler and fader updates. Build(1) is k_clickon_chat, so its
	/// whisper button reuses the open chat window.
	/// </summary>
	void M3UI_onAckGetChaChatRst()
	{
		var gID = M3UI2DParent.GetOrCreateFrame<M3SIDChat>();
		if (gID == null) return;

		M3GameTe.TouchProtect(true);
		gID.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
		gID.AddOnFinished(gID.M3UI_DOUpdateScaler, true);
		gID.AddOnFinished(gID.M3UI_DOUpdateFader, true);
		gID.Build(1);
		float depth = M3UI2DParent.GetNearDEPTH<M3UIChat>(M3UI2DParent.DEPTH_TOP3);
		gID.Popup(depth);
	}
	/// <summary>
	/// Sends the command text "share &lt;szShare4&gt;" through xd_gameware.doStrCmd.
	/// </summary>
	void M3UI_onGetMailHandler(GameObject go)
	{
		int item = mAutoItem;
		var chat = M3CC_CHAT_LIST.GetChat(item);
		if (chat == null) return;
		
		const string szShareData = "share {0}";
		string param = string.Format(szShareData, chat.szShare4);
		xd_gameware.doStrCmd(param);
	}
	public static void ShowShareWindow(string param)
	{
		//data flush
		if (!string.IsNullOrEmpty(param))
		{
			// Only null or empty input is screened; ulong.Parse throws on text that is not numeric
			// or is out of range.
			ulong qwMID = ulong.Parse(param);
			MailData.onAckGetMailDataRst = M3UI_onAckGetMailDataRst;
			MailData.ReqGetMailData(0, 0, 0, qwMID);
		}
	}
	/// <summary>
	/// Uses the cached mail for the id if there is one, otherwise s_MailShare. Page type 5 opens
	/// the arena view bound with 7, and 99 opens M3MailTe bound with 8; other types open nothing.
	/// </summary>
	static void M3UI_onAckGetMailDataRst(ulong qwMailID)
	{
		MailSCard sData = null;
		if (MailData.s_MailMap.ContainsKey(qwMailID))
		{
			sData = MailData.s_MailMap[qwMailID];
		}
		else sData = MailData.s_MailShare;
		if (sData == null) return;

		float depth = M3UI2DParent.GetNearDEPTH<M3UIChat>(M3UI2DParent.DEPTH_TOP3);
		if (sData.byPageType == 5) //arena mail
		{
			MailData.UnpackMail_combat_arena(sData, depth);
			var ma = M3UI2DParent.Find<M3MailArena>();
			if (ma == null) return;
			ma.BindFromGUI(7);
		}
		else if (sData.byPageType == 99)
		{
			MailData.UnpackMail_combat_te(sData, depth);
			var md = M3UI2DParent.Find<M3MailTe>();
			if (md == null) return;
			md.BindFromGUI(sData,8);
		}
	}
}

/// <summary>
/// Popup card for the character held in the static ChaChatSCard fields. SID_clickon records which
/// screen opened it, and that decides what the whisper button does.
/// </summary>
public class M3SIDChat : M3UI2DFrame
{
	public const int k_clickon_0 = 0;
	public const int k_clickon_chat = 1;
	public const int k_clickon_arena = 2;

	public GameObject TopIntro;
	public UISprite chaIcon;
	private UILabel NamedLabel;
	private UILabel PowerLabel;
	private UILabel PowerNumLabel;

	private UILabel GuildLabel;
	private UILabel GuildNamed;
	int SID_clickon;

	public UILabel biaoTi;
	private UILabel editButtonLabel;
	private UILabel chatButtonLabel;
	private UILabel bestButtonLabel;
	private UILabel badButtonLabel;
	public GameObject copyButton;
	public GameObject editButton;
	public GameObject chatButton;
	public GameObject bestButton;
	public GameObject badButton;
	public GameObject closeButton;

	TabScaler SScaler = new TabScaler();
	public GameObject GE;
	public GameObject MaskGE;
	/// <summary>
	/// Filled from the "rankName" text in InitTabBiaoTi. Build indexes it with byRank5, so the rank
	/// must be lower than its length.
	/// </summary>
	string[] RankNames = new string[0];

	IconAtlasList STabAtlas;
	HordeSignet mSignet;

	//=======================================================================
	//					base-override
	//=======================================================================
	void Awake() 
	{
		Init();
	}

	//=======================================================================
	//					common
	//=======================================================================
	void Init()
	{
		// InitTabIntro must run before InitTabBiaoTi, because the latter writes to PowerLabel and
		// GuildLabel, which the former looks up.
		InitTabIntro();
		InitTabBiaoTi();
		InitTabSignet();
		SScaler.Init(GE);
		SFader_s.Init(MaskGE);
		SID_clickon = k_clickon_0;
		InitGUIButtons();

		//disable frined-button and sync to test.
		M3CC_LABEL.SetButtonIcon(bestButton, false);
		M3CC_LABEL.SetButtonIcon(badButton, false);
	}
	void InitTabIntro()
	{
		this.PowerNumLabel = M3CC_LABEL.FindCall_labelX(TopIntro, "PowerNum");
		this.NamedLabel = M3CC_LABEL.FindCall_labelX(TopIntro, "chaName");
		this.PowerLabel = M3CC_LABEL.FindCall_labelX(TopIntro, "Power");
		
		this.GuildLabel = M3CC_LABEL.FindCall_labelX(TopIntro, "GuildLabel");
		this.GuildNamed = M3CC_LABEL.FindCall_labelX(TopIntro, "GuildNamed");
	}
	void InitGUIButtons()
	{
		UIEventListener.Get(editButton).onClick = this.M3SID_onEditButtonHandler;
		UIEventListener.Get(chatButton).onClick = this.M3SID_onChatButtonHandler;
		UIEventListener.Get(bestButton).onClick = this.M3SID_onBestButtonHandler;
		UIEventListener.Get(badButton).onClick = this.M3SID_onBadButtonHandler;
		UIEventListener.Get(closeButton).onClick = this.M3UI_onCloseGUI;
		UIEventListener.Get(copyButton).onClick = M3SID_onCopyButtonHandler;
	}

	void InitTabSignet()
	{
		// Without the prefab the method returns early, mSignet stays null, and Build skips the
		// signet setup.
		GameObject prefab = M3CC_LABEL.LoadUI("Icon/SignetIconAtlas");
		if (prefab == null) return;

		GameObject go = NGUITools.AddChild(base.gameObject, prefab);
		go.name = "IconAtlas";
		STabAtlas = go.GetComponent<IconAtlasList>();
		mSignet = this.GetComponent<HordeSignet>();
		if (mSignet != null)
		{
			mSignet.SetSAtlas(STabAtlas);
			mSignet.Init();
		}
	}

	/// <summary>
	/// Blocks touch, scales out, and then runs DismissPanel followed by the touch release; the
	/// fade-out runs alongside.
	/// </summary>
	void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		M3GameTe.TouchProtect(true);
		SScaler.SetOnFinished(DismissPanel, true);
		SScaler.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		M3CC_LABEL.ForceScaleOut(SScaler);
		M3CC_LABEL.ForceFadeOut(ref SFader_s);
	}

	void InitTabBiaoTi()
	{
		editButtonLabel = editButton.GetComponentInChildren<UILabel>();
		editButtonLabel.text = mb.GetLangByTag("player_message_info_email");
		M3CC_LABEL.SetTeLabelScale(editButtonLabel, M3CC_LABEL.FONT_BUTTON);
		
		chatButtonLabel = chatButton.GetComponentInChildren<UILabel>();
		chatButtonLabel.text = mb.GetLangByTag("player_message_info_whisper");
		M3CC_LABEL.SetTeLabelScale(chatButtonLabel, M3CC_LABEL.FONT_BUTTON);
		
		bestButtonLabel = bestButton.GetComponentInChildren<UILabel>();
		bestButtonLabel.text = mb.GetLangByTag("social_add_friend");
		M3CC_LABEL.SetTeLabelScale(bestButtonLabel, M3CC_LABEL.FONT_BUTTON);
		
		badButtonLabel = badButton.GetComponentInChildren<UILabel>();
		badButtonLabel.text = mb.GetLangByTag("social_add_black_list");
		M3CC_LABEL.SetTeLabelScale(badButtonLabel, M3CC_LABEL.FONT_BUTTON);
		
		//@L1
		PowerLabel.text = mb.GetLangByTag("player_message_info_power");
		M3CC_LABEL.SetTeLabelScale(PowerLabel, M3CC_LABEL.FONT_TABLABEL);
		GuildLabel.text = mb.GetLangByTag("player_message_info_alliance");
		M3CC_LABEL.SetTeLabelScale(GuildLabel, M3CC_LABEL.FONT_TABLABEL);

		//@L2
		biaoTi.text = mb.GetLangByTag("player_message_info_title");
		M3CC_LABEL.SetTeLabelScale(biaoTi, M3CC_LABEL.FONT_HEAD_002);
		
		M3CC_LABEL.SetTeLabelScale(PowerNumLabel, M3CC_LABEL.FONT_DESC_002);
		M3CC_LABEL.SetTeLabelScale(NamedLabel, M3CC_LABEL.FONT_HEAD_003);
		M3CC_LABEL.SetTeLabelScale(GuildNamed, M3CC_LABEL.FONT_DESC_002);

		string sz = mb.GetLangByTag("rankName");
		RankNames = xd_gameware.load_string_dot(sz);
	}
	
	/// <summary>
	/// The name line combines name, level and rank name. Icon 1 or 2 indexes byChaIconNames, and
	/// values above 50 map to "photo_icon_" + (n - 50), so 53 gives photo_icon_3. Any other value
	/// leaves the previous sprite in place.
	/// </summary>
	public void Build(int byClickon)
	{
		SID_clickon = byClickon;
		string fmtName = mb.GetLangByTag("player_message_info_name");
		string rankName = RankNames[ChaChatSCard.byRank5];
		NamedLabel.text = string.Format(fmtName, ChaChatSCard.szCharName2, ChaChatSCard.byLevel4, rankName);
		PowerNumLabel.text = Currency.get_dot_2(ChaChatSCard.nPower6);

		int nChaIconInst = ChaChatSCard.byIcon3;
		if (nChaIconInst == 1 || nChaIconInst == 2)
			chaIcon.spriteName = M3InfoBar.byChaIconNames[nChaIconInst];
		else if (nChaIconInst > 50)
			chaIcon.spriteName = "photo_icon_" +GCBetter.X_IntToString( nChaIconInst - 50);

		// With no horde name, a placeholder text is shown and the signet is hidden.
		bool bHasHorde = !string.IsNullOrEmpty(ChaChatSCard.szHordeName8);
		string FDGuild = ChaChatSCard.szHordeName8;
		if (!bHasHorde)
		{
			FDGuild = mb.GetLangByTag("alliance_info_content");
		}
		GuildNamed.text = FDGuild;
		M3CC_LABEL.SetSignetIcon(mSignet, bHasHorde);
		if (mSignet != null)
		{
			mSignet.SetSignet(ChaChatSCard.szHordeNick, 
			                  ChaChatSCard.byIconColor, 
			                  ChaChatSCard.byIconShape,
			                  ChaChatSCard.byIconPat);
		}
	}

	/// <summary>
	/// Mail to oneself is refused with a notice. Otherwise a mail writer addressed to the character
	/// opens at this frame's depth minus DEPTH_OFFSET, with touch blocked until it finishes.
	/// </summary>
	void M3SID_onEditButtonHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		if (ChaID.isSelf(ChaChatSCard.szCharName2)) 
		{
			const string sFT = "player_message_info_tip1";
			string sz = mb.GetLangByTag(sFT);
			M3UIAck.GO_ack(sz);
			return;
		}

		var gEdit = M3UI2DParent.GetOrCreateFrame<M3MailWriter>();
		if (gEdit == null) return;

		M3GameTe.TouchProtect(true);
		gEdit.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		gEdit.Build(0, ChaChatSCard.szCharName2);
		float depth = GetDepth()-M3UI2DParent.DEPTH_OFFSET;
		gEdit.Popup(depth);
	}
	public void M3UI_DOUpdateFader()
	{
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}
	public void M3UI_DOUpdateScaler()
	{
		M3CC_LABEL.ForceScaleTo(SScaler);
	}
	/// <summary>
	/// Whispering to oneself is refused. When opened from chat (1), the existing chat window
	/// switches to whisper and this popup closes. When opened from arena (2), a chat window is
	/// created or reused and slides in, dismissing this panel after the slide. From 0, nothing
	/// happens.
	/// </summary>
	void M3SID_onChatButtonHandler(GameObject go)
	{
		if (ChaID.isSelf(ChaChatSCard.szCharName2)) 
		{
			const string sFT = "player_message_info_tip2";
			string sz = mb.GetLangByTag(sFT);
			M3UIAck.GO_ack(sz);
			return;
		}

		//sub-slot only.
		if (SID_clickon == k_clickon_chat)
		{
			M3UIChat gUIChat = M3UI2DParent.Find<M3UIChat>();
			if (gUIChat != null) 
			{
				M3CC_CHAT_LIST.ToWhisperName = ChaChatSCard.szCharName2;
				gUIChat.ToBuild_whisper();
			}
			this.M3UI_onCloseGUI(closeButton);
		}
		else if (SID_clickon == k_clickon_arena) 
		{
			var gUIChat = M3UI2DParent.GetOrCreateFrame<M3UIChat>();
			if (gUIChat == null) return;

			M3CC_CHAT_LIST.ToWhisperName = ChaChatSCard.szCharName2;
			M3GameTe.TouchProtect(true);
			gUIChat.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
			gUIChat.AddOnSlideTo(gUIChat.M3UI_DOFrameStatusDis, true);
			gUIChat.AddOnSlideTo(DismissPanel, true);
			gUIChat.ToBuild_whisper();
			float depth = GetDepth()-M3UI2DParent.DEPTH_OFFSET;
			gUIChat.ToSlide(depth);
		}
	}
	void M3SID_onBestButtonHandler(GameObject go)
	{
		if (ChaID.isSelf(ChaChatSCard.szCharName2)) 
		{
			const string sFT = "can_not_add_myself_friends_list";
			string sz = mb.GetLangByTag(sFT);
			M3UIAck.GO_ack(sz);
			return;
		}
	}
	void M3SID_onBadButtonHandler(GameObject go)
	{
		if (ChaID.isSelf(ChaChatSCard.szCharName2)) 
		{
			const string sFT = "can_not_add_myself_black_list";
			string sz = mb.GetLangByTag(sFT);
			M3UIAck.GO_ack(sz);
			return;
		}
	}

	void M3SID_onCopyButtonHandler(GameObject go)
	{
		ClipboardManager.CopyToClipboard(ChaChatSCard.szCharName2);
	}
}

/// <summary>
/// chatChannel follows ChatChannel: -1 whisper, 0 world, 1 alliance. Rows come from TextList's
/// pool.
/// </summary>
public class M3TabChat : MonoBehaviour
{
	public enum ChatChannel
	{
		chat_channel_sys = (-2),
		chat_channel_whisper = (-1),
		chat_channel_world = 0,
		chat_channel_other = 1,
	}

	public GameObject ChatBot;
	public ChatList TextList;
	public UIInput Inputer;
	public UIInput SendTo;
	public GameObject SubmitButton;
	public M3SV_cr TeSV;
	UISprite autoTransBot;
	UILabel arabicLabel;

	public int chatChannel;
	public M3UIScrollObjects Table;
	TabFader SFader = new TabFader();
	UISprite autoChatIcon;
	static string[] ChatIconTags = new string[]
	{
		"chat__sceme_world",
		"chat_scene_alliance",
	};
	/// <summary>
	/// TeSV.Init gets 35 for the whisper tab and 34 for other tabs. Only channels 0 and 1 get an
	/// icon from ChatIconTags.
	/// </summary>
	public void Init()
	{
		TextList.Init();
		if (chatChannel == (-1)) TeSV.Init(35);
		else TeSV.Init(34);
		Table.Init();
		SFader.Init(this.gameObject);

		UIEventListener.Get(SubmitButton).onClick = this.M3UI_onSubmitHandler;
		arabicLabel = M3CC_LABEL.FindCall_labelX(Inputer.gameObject, "arabicLabel");
		M3CC_LABEL.SetTeLabelInst(arabicLabel, false);

		autoChatIcon = M3CC_LABEL.FindCall_imgX(ChatBot, "Background");
		if (chatChannel == 0 || chatChannel == 1) autoChatIcon.spriteName = ChatIconTags[chatChannel];
	}
	public void ToSetTop()
	{
		if (this.Table == null) return;
		this.Table.ResetPosition(false);
	}
	/// <summary>
	/// Order matters: input direction first, then the world messages are copied into the shared
	/// list, translations refreshed, and the rows filled from that list.
	/// </summary>
	public void ToBuild_world()
	{
		ToBuild_RTL_pivot();
		M3CC_CHAT_LIST.CopyChatToList_world();
		ChatList.GetCurLangTrans();
		ToFill();
	}

	/// <summary>
	/// Repositions only when there are entries and a table.
	/// </summary>
	public void M3UI_DOUpdateBounds()
	{
		//advance NGUI to re-calculate bounds on arabic.
		int max = M3CC_CHAT_LIST.GetMAX();
		if (max > 0 && this.Table != null)
		{
			Table.RepositionNow();
		}
	}
	/// <summary>
	/// When the language is "ara", typed text is mirrored into arabicLabel through ArabicFixer on
	/// submit, and the input's own label is hidden. For any other language this is undone and
	/// onSubmit is cleared.
	/// </summary>
	private void ToBuild_RTL_pivot()
	{
		GameObject inputObj = this.Inputer.gameObject;
		string szLang = xd_gameware.GetCurLang();
		if (string.Compare(szLang, "ara") == 0)
		{
			M3CC_LABEL.SetTeLabelInst(arabicLabel, true);
			M3CC_LABEL.SetTeLabelInst(Inputer.label, false);
			UIEventListener.Get(inputObj).onSubmit = M3UI_onArabicSupport;
		}
		else 
		{
			M3CC_LABEL.SetTeLabelInst(arabicLabel, false);
			M3CC_LABEL.SetTeLabelInst(Inputer.label, true);
			UIEventListener.Get(inputObj).onSubmit = null;
		}
	}
	void M3UI_onArabicSupport(GameObject go)
	{
		string origin = Inputer.text;
		if (arabicLabel != null) 
		{
			arabicLabel.text = ArabicFixer.Fix(origin);
		}
	}
	public void ToBuild_whisper()
	{
		ToBuild_RTL_pivot();
		M3CC_CHAT_LIST.CopyChatToList_whisper();
		ChatList.GetCurLangTrans();
		SendTo.text = M3CC_CHAT_LIST.ToWhisperName;
		ToFill_whisper();
	}
	public void ToBuild_guild()
	{
		ToBuild_RTL_pivot();
		M3CC_CHAT_LIST.CopyChatToList_guild();
		ChatList.GetCurLangTrans();
		ToFill();
	}
	/// <summary>
	/// With true, the bounds update runs when the fade starts; with false, it runs at once.
	/// </summary>
	public void ToFadeUpdateBounds(bool b)
	{
		if (b)
		{
			SFader.SetOnStarted(M3UI_DOUpdateBounds, true);
			M3CC_LABEL.ForceFadeTo(ref SFader);
		}
		else M3UI_DOUpdateBounds();
	}
	/// <summary>
	/// Pool slot 0 gets the last list index. With max 3, slots 0, 1 and 2 show items 2, 1 and 0,
	/// and the remaining slots are hidden. The pool must hold at least max rows.
	/// </summary>
	private void ToFill()
	{
		int max = M3CC_CHAT_LIST.GetMAX();
		int id = 0;
		for (int i = max - 1; i >= 0; i--)
		{
			M3ChatItem mail = TextList.GetTab()[id++];
			SetChatInst(mail, true);
			mail.ToBuild_check1st(i);
			mail.ToBuild(i);
		}
		//注意补全没有被初始化的规格
		for (int i = TextList.GetTab().Length, j = id; j < i; j++)
		{
			M3ChatItem mail = TextList.GetTab()[j];
			SetChatInst(mail, false);
		}
	}
	/// <summary>
	/// Same filling order as ToFill, but each row uses the whisper layout.
	/// </summary>
	private void ToFill_whisper()
	{
		int max = M3CC_CHAT_LIST.GetMAX();
		int id = 0;
		for (int i = max - 1; i >= 0; i--)
		{
			M3ChatItem mail = TextList.GetTab()[id++];
			SetChatInst(mail, true);
			mail.ToBuild_check1st(i);
			mail.ToBuild_whisper(i);
		}
		//注意补全没有被初始化的规格
		for (int i = TextList.GetTab().Length, j = id; j < i; j++)
		{
			M3ChatItem mail = TextList.GetTab()[j];
			SetChatInst(mail, false);
		}
	}
	private void SetChatInst(M3ChatItem s, bool inst)
	{
		NGUITools.SetActive(s.gameObject, inst);
	}
	/// <summary>
	/// Empty text only shows a prompt. Channel 0 sends with index 1 and channel 1 with index 3;
	/// whispers go to the name typed in SendTo. The input is cleared only when the send is
	/// acknowledged.
	/// </summary>
	void M3UI_onSubmitHandler(GameObject go)
	{
		string str = Inputer.text;
		if (string.IsNullOrEmpty(str))
		{
			string sz = mb.GetLangByTag("null_message_prompt");
			M3UIAck.GO_ack(sz);
			return;
		}
		ChatData.onAckSendChatRst = this.M3UI_onAckSendRst;
		if (chatChannel == 0) 
		{
			int index = 1;
			ChatData.ReqSendChat(index, str);
		}
		else if (chatChannel == 1) 
		{
			int index = 3;
			ChatData.ReqSendChat(index, str);
		}
		else if (chatChannel == (-1)) 
		{
			string account = SendTo.text;
			ChatData.ReqWhisperChat(account, str);
		}
		Inputer.selected = false;
	}
	/// <summary>
	/// After the ack: scroll to the top, rebuild this channel, then clear the input and its Arabic
	/// mirror.
	/// </summary>
	void M3UI_onAckSendRst()
	{
		if (chatChannel == 0)
		{
			ToSetTop();
			ToBuild_world();
		}
		else if (chatChannel == (-1)) 
		{
			ToSetTop();
			ToBuild_whisper();
		}
		else if (chatChannel == 1)
		{
			ToSetTop();
			ToBuild_guild();
		}
		Inputer.selected = false;
		Inputer.text = string.Empty;
		if (arabicLabel != null) 
		{
			arabicLabel.text = string.Empty;
		}
	}
}
