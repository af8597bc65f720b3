/*
 * Builds the chat panel: a loaded board with three toggle tabs, each showing its own M3TabChat for
 * world, whisper or guild chat. Choosing a tab refreshes that tab's list and stores the channel in
 * the static SavedChatChannel. Build uses that value to reopen the last channel on a later panel.
 * Static tab references let the static refresh methods update whichever tab is visible when
 * messages or bounds change, and OnDestroy clears them. Closing plays a sound, blocks touch and
 * slides the panel out before dismissing it.
 */
using UnityEngine;

public class M3UIChat : M3UI2DFrame {
	
	private const int k_chat_channel_world = 1;
	private const int k_chat_channel_horde = 2;
	private const int k_caht_channel_whisper = 3;
	/// <summary>
	/// Holds the k_ values 1, 2 and 3, which differ from the chatChannel values 0, -1 and 1 given
	/// to the tab components. It is static, so it survives the panel being destroyed.
	/// </summary>
	private static int SavedChatChannel = k_chat_channel_world;
	
	public GameObject TeChatPrefab;
	public GameObject TeWhisperPrefab;

	private static M3TabChat mTabWorldChat;
	private static M3TabChat mTabWhisper;
	private static M3TabChat mTabGuild;
	
	M3UIBoard boardUI;
	bool preCloseFrameStatus; //是否退出帧事件

	void Awake () {
		Init();
	}

	/// <summary>
	/// Order matters: the board must exist before the tab and title setup, since each of those
	/// returns early when boardUI is null.
	/// </summary>
	void Init() {
		M3CC_CHAT_LIST.InitConfig();
		InitTabBoard();
		InitTabWorldChat();
		InitTabWhisper();
		InitTabGuildChat();
		InitTabBiaoTi();
		SSlide_s.Init(gameObject);
	} //============================================================	
	void OnDestroy() {
		mTabGuild = null;
		mTabWhisper = null;
		mTabWorldChat = null;
		boardUI = null;
	} 
	//============================================================
	void InitTabBoard() {
		// If the board prefab fails to load, boardUI stays null and the panel gets no tabs or
		// titles.
		var bg = M3CC_LABEL.LoadUI("board/M3BoardTab3");
		if(null == bg) {return;}
		var inst = NGUITools.AddChild(gameObject, bg);
		inst.name = "M3BoardTab2";
		boardUI = inst.GetComponent<M3UIBoard>();
		
		UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseUI;
		
		EventDelegate.Add(boardUI.tabCheck1.onToggle, M3UC_onTabCheck1Handler);
		EventDelegate.Add(boardUI.tabCheck2.onToggle, M3UC_onTabCheck2Handler);
		EventDelegate.Add(boardUI.tabCheck3.onToggle, M3UC_onTabCheck3Handler);
		
		EventDelegate.Add(boardUI.tabCheck1.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
		EventDelegate.Add(boardUI.tabCheck2.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
		EventDelegate.Add(boardUI.tabCheck3.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
	} //============================================================
	void InitTabBiaoTi() {
		if(null == boardUI) {return;}
		boardUI.biaoTi.text = mb.GetLangByTag( "chat");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
		
		boardUI.biaoTiTab1.text = mb.GetLangByTag( "chat_world");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab1, M3CC_LABEL.FONT_TABLABEL);
		boardUI.biaoTiTab2.text = mb.GetLangByTag( "chat_private");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab2, M3CC_LABEL.FONT_TABLABEL);
		boardUI.biaoTiTab3.text = mb.GetLangByTag("chat_alliance");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab3, M3CC_LABEL.FONT_TABLABEL);
	} //============================================================
	void InitTabWorldChat() {
		if(null == boardUI) {return;}
		GameObject inst = NGUITools.AddChild(gameObject, TeChatPrefab);
		inst.name = "M3TabWorld";
		// ToBuild_world reads this target's active state to decide whether the tab is already
		// shown.
		boardUI.tabCheck1.target = inst;
		
		mTabWorldChat = inst.GetComponent<M3TabChat>();
		mTabWorldChat.chatChannel = 0; //世界
		mTabWorldChat.Init();
		M3CC_LABEL.SetButtonIcon(inst, false);
	} //============================================================
	void InitTabWhisper() {
		if (null == boardUI) {return; }
		GameObject inst = NGUITools.AddChild(gameObject, TeWhisperPrefab);
		inst.name = "M3TabWhisper";
		boardUI.tabCheck2.target = inst;
		
		mTabWhisper = inst.GetComponent<M3TabChat>();
		mTabWhisper.chatChannel = -1; //私聊
		mTabWhisper.Init();
		M3CC_LABEL.SetButtonIcon(inst, false);
	} //============================================================
	void InitTabGuildChat() {
		if(null == boardUI) {return;}
		GameObject inst = NGUITools.AddChild(gameObject, TeChatPrefab);
		inst.name = "M3TabGuild";
		boardUI.tabCheck3.target = inst;
		
		mTabGuild = inst.GetComponent<M3TabChat>();
		mTabGuild.chatChannel = 1; //公会
		mTabGuild.Init();
		M3CC_LABEL.SetButtonIcon(inst, false);
	} //============================================================
	void M3UC_onTabCheck1Handler() {
		// Acts only while this tab's object is active, so the call is skipped when the tab is
		// hidden. ToFadeUpdateBounds gets true here, whereas the static news refresh passes false.
		if (null == mTabWorldChat) { return; }
		if (NGUITools.GetActive(mTabWorldChat.gameObject)) {
			mTabWorldChat.ToSetTop();
			mTabWorldChat.ToBuild_world();
			mTabWorldChat.ToFadeUpdateBounds(true);
			SavedChatChannel = k_chat_channel_world;
		}
	} //============================================================
	void M3UC_onTabCheck2Handler() {
		if (null == mTabWhisper) { return; }
		if (NGUITools.GetActive(mTabWhisper.gameObject)) {
			mTabWhisper.ToSetTop();
			mTabWhisper.ToBuild_whisper();
			mTabWhisper.ToFadeUpdateBounds(true);
			SavedChatChannel = k_caht_channel_whisper;
		}
	} //============================================================
	void M3UC_onTabCheck3Handler() {
		if (null == mTabGuild) { return; }
		if (NGUITools.GetActive(mTabGuild.gameObject)) {
			mTabGuild.ToSetTop();
			mTabGuild.ToBuild_guild();
			mTabGuild.ToFadeUpdateBounds(true);
			SavedChatChannel = k_chat_channel_horde;
		}
	} //============================================================
	public void Build() {
		if (null == boardUI) { return; }
		// Example: if the guild tab was last chosen, SavedChatChannel is 2, and a new panel's
		// Build opens the guild tab. Any other value builds nothing.
		if (SavedChatChannel == k_chat_channel_world) {
				ToBuild_world();
			} else if (SavedChatChannel == k_chat_channel_horde) {
				ToBuild_horde();
			} else if (SavedChatChannel == k_caht_channel_whisper) {
				ToBuild_whisper();
		}
	} //============================================================
	public void ToBuild_world() {
		if (null == boardUI) { return; }
		// If the tab is already shown, its handler is called directly to rebuild it. Otherwise the
		// toggle is activated instead.
		if (NGUITools.GetActive(boardUI.tabCheck1.target)) {
				M3UC_onTabCheck1Handler();
			} else {
				boardUI.tabCheck1.Activate();
		}
	} //============================================================
	public void ToBuild_horde() {
		if (null == boardUI) { return; }
		if (NGUITools.GetActive(boardUI.tabCheck3.target)) {
				M3UC_onTabCheck3Handler();
			} else {
				boardUI.tabCheck3.Activate();
		}
	} //============================================================
	public void ToBuild_whisper() {
		if (null == boardUI) { return; }
		if (NGUITools.GetActive(boardUI.tabCheck2.target)) {
				M3UC_onTabCheck2Handler();
			} else {
				boardUI.tabCheck2.Activate();
		}
	} //============================================================
	/// <summary>
	/// Touch protection is switched on before the slide. It is switched off by a slide-finish
	/// callback registered after DismissPanel.
	/// </summary>
	void M3UI_onCloseUI(GameObject go) { //关闭注册事件
		M3CC_LABEL.PlayCloseSound();
		
		FrameOnDismissed();
		
		M3GameTe.TouchProtect(true);
		SSlide_s.SetOnFinished(DismissPanel, true);
		SSlide_s.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		M3UI2DFrame.FrameSlideOut(SSlide_s);
	} //============================================================
	public void M3UI_DOFrameStatusDis() { //退出时是否执行动画事件
		preCloseFrameStatus = true;
	} //============================================================
	/// <summary>
	/// Refreshes only the first active tab, checked in world, whisper, guild order, and brings it
	/// to the top. Nothing happens when the panel is absent or in the background.
	/// </summary>
	public static void StatsUpdateChatNews() { //聊天面板聊天栏处理
		M3UIChat uiPanel = M3UI2DParent.Find<M3UIChat>();
		if (null == uiPanel || uiPanel.DepthInBackground) {return;}
		if (NGUITools.GetActive(mTabWorldChat.gameObject)) {
				mTabWorldChat.ToSetTop();
				mTabWorldChat.ToBuild_world();
				mTabWorldChat.ToFadeUpdateBounds(false);
			} else if (NGUITools.GetActive(mTabWhisper.gameObject)) {
				mTabWhisper.ToSetTop();
				mTabWhisper.ToBuild_whisper();
				mTabWhisper.ToFadeUpdateBounds(false);
			} else if (NGUITools.GetActive(mTabGuild.gameObject)) {
				mTabGuild.ToSetTop();
				mTabGuild.ToBuild_guild();
				mTabGuild.ToFadeUpdateBounds(false);
		}
	} //============================================================
	/// <summary>
	/// Works like the news refresh but without ToSetTop: it rebuilds the visible tab and then
	/// updates its bounds.
	/// </summary>
	public static void StatsUpdateChatTrans() { //聊天面板有新消息后tip处理
		M3UIChat uiPanel = M3UI2DParent.Find<M3UIChat>();
		if (null == uiPanel || uiPanel.DepthInBackground) {return;}
		if (NGUITools.GetActive(mTabWorldChat.gameObject)) {
				mTabWorldChat.ToBuild_world();
				mTabWorldChat.M3UI_DOUpdateBounds();
			} else if (NGUITools.GetActive(mTabWhisper.gameObject)) {
				mTabWhisper.ToBuild_whisper();
				mTabWhisper.M3UI_DOUpdateBounds();
			} else if (NGUITools.GetActive(mTabGuild.gameObject)) {
				mTabGuild.ToBuild_guild();
				mTabGuild.M3UI_DOUpdateBounds();
		}
	} //============================================================
	/// <summary>
	/// Only updates bounds. Unlike the two refreshes above, it still runs while the panel is in the
	/// background.
	/// </summary>
	public static void StatsChatBoundsTrans() {
		M3UIChat uiPanel = M3UI2DParent.Find<M3UIChat>();
		if (null == uiPanel) {return;}
		if (NGUITools.GetActive(mTabWorldChat.gameObject)) {
				mTabWorldChat.M3UI_DOUpdateBounds();
			} else if (NGUITools.GetActive(mTabWhisper.gameObject)) {
				mTabWhisper.M3UI_DOUpdateBounds();
			} else if (NGUITools.GetActive(mTabGuild.gameObject)) {
				mTabGuild.M3UI_DOUpdateBounds();
		}
	} //============================================================
}
