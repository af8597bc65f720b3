/*
 * Shows the details of a selected map tile and offers actions on it: scout, attack, bookmark,
 * assist and copy the name. Awake builds the labels, the alliance signet, the open/close tweens
 * and the button bindings once. Callers then fill the frame with Build, or with BuildGuest for a
 * view with no actions; both write the shared name and coordinate lines, then show or hide widgets
 * by entry.byType. Button handlers read the target from the static M3CC_COMBAT fields, so those
 * must describe the tile before any button is pressed. Server replies come back through callbacks
 * that are stored on static data classes just before each request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using ArabicSupport;


/// <summary>	GUI 岛屿模块相关操作处理
///			1. 加载侦查模块
///			2. 加载战斗模块
/// </summary>

public class M3Isle : M3UI2DFrame
{
	/// <summary>
	/// Scaling tween on GE. M3UI_DOUpdateScaler replaces its finished callbacks, while the close
	/// handler only adds to them.
	/// </summary>
	private TabScaler SScaler = new TabScaler();
	/// <summary>
	/// Holds the name stored by SetToBaseInfo. It stays empty until a Build call, and while it is
	/// empty the copy button does nothing.
	/// </summary>
	private string SaveToClipboardStr = string.Empty;

	/// button
	public GameObject scoutButton;
	public GameObject attackButton;
	public GameObject closeButton;
	public GameObject collectButton;
	public GameObject assistButton;
	public GameObject copyButton;

	/// tab
	public GameObject IconBorder;
	public GameObject WildsIntro;

	public UILabel biaoTi;
	private UILabel mWildsName;
	private UILabel mWildsCoords;
	private UILabel mScoutLabel;
	private UILabel mAttackLabel;
	public UILabel tbStayLabel;
	public UILabel alliesLabel;
	public UILabel allianceName;
	public UILabel powerLabel;
	public UILabel protectLabel;

	private UILabel assistBtnLabel;

	private UISprite chaIcon;

	private IconAtlasList STabAtlas;
	private HordeSignet mSignet;

	public GameObject GE;
	public GameObject MaskGE;

	/// <summary>
	/// Runs Init once when the component wakes, so the label references exist before Build or
	/// BuildGuest use them.
	/// </summary>
	private void Awake()
	{
		Init();
	}

	private void Init()
	{
		InitTabSignet();

		InitTabBiaoTi();

		SScaler.Init(GE);
		SFader_s.Init(MaskGE);

		InitGUIButton();



		// RankNames is static, so every instance shares it, and each Init reloads it from the
		// language table.
		string getStr = mb.GetLangByTag("rankName");
		RankNames = xd_gameware.load_string_dot(getStr);
	}
	private static string[] RankNames = new string[] { };


	private void InitTabBiaoTi()
	{
		M3CC_LABEL.SetTeLabelScale(biaoTi, M3CC_LABEL.FONT_HEAD_002);
		biaoTi.text = mb.GetLangByTag("city_info_targetInfo");

		mWildsName = M3CC_LABEL.FindCall_labelX(WildsIntro, "TeWildsName");
		M3CC_LABEL.SetTeLabelScale(mWildsName, M3CC_LABEL.FONT_DESC_001);

		mWildsCoords = M3CC_LABEL.FindCall_labelX(WildsIntro, "TeWildsCoord");
		M3CC_LABEL.SetTeLabelScale(mWildsCoords, M3CC_LABEL.FONT_DESC_002);

		M3CC_LABEL.SetTeLabelScale(tbStayLabel, M3CC_LABEL.FONT_DESC_002);
		M3CC_LABEL.SetTeLabelScale(alliesLabel, M3CC_LABEL.FONT_DESC_002);
		alliesLabel.text = mb.GetLangByTag("player_message_info_alliance");

		mScoutLabel = M3CC_LABEL.FindCall_labelX(scoutButton, "Label");
		M3CC_LABEL.SetTeLabelScale(mScoutLabel, M3CC_LABEL.FONT_BUTTON);
		mScoutLabel.text = mb.GetLangByTag("city_info_scout");

		mAttackLabel = M3CC_LABEL.FindCall_labelX(attackButton, "Label");
		M3CC_LABEL.SetTeLabelScale(mAttackLabel, M3CC_LABEL.FONT_BUTTON);
		mAttackLabel.text = mb.GetLangByTag("city_info_attack");

		// Takes the first UILabel anywhere under the assist button, while the scout and attack
		// labels are looked up by the child name "Label".
		assistBtnLabel = assistButton.GetComponentInChildren<UILabel>();
		assistBtnLabel.text = mb.GetLangByTag("city_info_doubleCover");
		M3CC_LABEL.SetTeLabelScale(assistBtnLabel, M3CC_LABEL.FONT_BUTTON);

		M3CC_LABEL.SetTeLabelScale(powerLabel, M3CC_LABEL.FONT_DESC_002);
		M3CC_LABEL.SetTeLabelScale(allianceName, M3CC_LABEL.FONT_DESC_002);
		M3CC_LABEL.SetTeLabelScale(protectLabel, M3CC_LABEL.FONT_DESC_002);

		// chaIcon is the portrait sprite that SetToPhotoIcon changes. Its border starts hidden and
		// only the byType 2 branches show it.
		chaIcon = M3CC_LABEL.FindCall_imgX(IconBorder,"Sprite");


		M3CC_LABEL.SetButtonIcon(IconBorder, false);
	}

	private void InitTabSignet()
	{
		// If the atlas prefab fails to load, the method returns early and STabAtlas and mSignet
		// stay null.
		GameObject IconObject = M3CC_LABEL.LoadUI("Icon/SignetIconAtlas");
		if (IconObject == null)
			return;

		// The atlas instance becomes a child named "IconAtlas". It is handed to the HordeSignet on
		// this object before that signet's Init runs.
		GameObject bgPos = NGUITools.AddChild(gameObject, IconObject);
		bgPos.name = "IconAtlas";

		STabAtlas = bgPos.GetComponent<IconAtlasList>();

		mSignet = GetComponent<HordeSignet>();
		if (mSignet != null)
		{
			mSignet.SetSAtlas(STabAtlas);
			mSignet.Init();
		}
	}

	private void InitGUIButton()
	{
		// Each handler receives the clicked GameObject, but none of them reads it.
		UIEventListener.Get(scoutButton).onClick = M3UI_onScoutHandler;
		UIEventListener.Get(attackButton).onClick = M3UI_onAttackHandler;
		UIEventListener.Get(closeButton).onClick = M3UI_onCloseFrameHandler;
		UIEventListener.Get(collectButton).onClick = M3UI_onCollectHandler;
		UIEventListener.Get(assistButton).onClick = MWBF_onAssistToHandler;
		UIEventListener.Get(copyButton).onClick = MWBF_onClipboardHandler;
	}

	private void MWBF_onClipboardHandler(GameObject go)
	{
		if (string.IsNullOrEmpty(SaveToClipboardStr))
			return;

		ClipboardManager.CopyToClipboard(SaveToClipboardStr);
	}

	/// <summary>
	/// The third format argument, rank, is empty on every path, including the byType 2 branch.
	/// </summary>
	private void SetToBaseInfo(int PosX, int PosY, TiledName entry)
	{
		string ss = mb.GetLangByTag("city_info_playerInfo");
		string rank = string.Empty;
		if (entry.byType == 2)
		{
			rank = string.Empty;
		}

		mWildsName.text = string.Format(ss, M3CC_COMBAT.szName, entry.byLevel3, rank);

		string ssNumber = mb.GetLangByTag("city_info_coordinate");
		ss = mb.GetLangByTag("city_info_coordinate_style");
		// The coordinate line is the prefix text followed by the style string filled with PosX and
		// PosY.
		mWildsCoords.text = ssNumber + string.Format(ss, PosX, PosY);

		// The copied text comes from M3CC_COMBAT.szName, not from entry, so M3CC_COMBAT must be
		// set before Build is called.
		SaveToClipboardStr = M3CC_COMBAT.szName;
	}

	private void SetToPhotoIcon(TiledName entry)
	{
		// Icon 1 or 2 indexes M3InfoBar.byChaIconNames. A value above 50 maps to a numbered
		// sprite, for example 53 gives "photo_icon_3". Any other value, such as 0 or 3 to 50,
		// keeps the previous sprite.
		int values = (int)entry.byIcon;
		if (values == 1 || values == 2)
		{
			chaIcon.spriteName = M3InfoBar.byChaIconNames[values];
		}
		else if (values > 50)
		{
			chaIcon.spriteName = "photo_icon_" + (values - 50);
		}

		string schoolpower = mb.GetLangByTag("city_info_power");
		string powerNumber = Currency.get_dot_2(entry.nPower7);

		powerLabel.text = string.Format("{0}    {1}", schoolpower, powerNumber);

		string unionName = entry.szHordeName;
		// With no alliance name, placeholder text is shown and the signet is hidden. Otherwise the
		// signet is drawn from the nick, colour, shape and pattern.
		if (string.IsNullOrEmpty(entry.szHordeName))
		{
			unionName = mb.GetLangByTag("alliance_info_content");
			M3CC_LABEL.SetSignetIcon(mSignet, false);
		}
		else
		{
			M3CC_LABEL.SetSignetIcon(mSignet, true);
			HordeSignetShortcut.SetSignetX(mSignet, entry.szHordeNick, entry.byIconColor, entry.byIconShape, entry.byIconPat);
		}
		allianceName.text = unionName;

		// The protect label is visible only while nProtectTe is above zero, and its text is set
		// only in that case.
		M3CC_LABEL.SetTeLabelInst(protectLabel, entry.nProtectTe > 0);
		if (entry.nProtectTe > 0)
		{
			protectLabel.text = mb.GetLangByTag("city_info_protected_state");
		}
	}

	/// <summary>
	/// Read-only variant: all four action buttons are hidden. The final else branch leaves
	/// alliesLabel and IconBorder as the last call left them.
	/// </summary>
	public void BuildGuest(int PosX, int PosY, TiledName entry)
	{
		SetToBaseInfo(PosX, PosY, entry);

		M3CC_LABEL.SetButtonIcon(scoutButton, false);
		M3CC_LABEL.SetButtonIcon(attackButton, false);
		M3CC_LABEL.SetButtonIcon(assistButton, false);
		M3CC_LABEL.SetButtonIcon(collectButton, false);
		if (entry.byType == 1)
		{
			M3CC_LABEL.SetTeLabelInst(tbStayLabel, false);
			M3CC_LABEL.SetTeLabelInst(allianceName, false);
			M3CC_LABEL.SetTeLabelInst(alliesLabel, false);
			M3CC_LABEL.SetTeLabelInst(powerLabel, false);
			M3CC_LABEL.SetTeLabelInst(protectLabel, false);

			M3CC_LABEL.SetSignetIcon(mSignet, false);
			M3CC_LABEL.SetButtonIcon(IconBorder, false);

		}
		else if (entry.byType == 4)
		{
			M3CC_LABEL.SetTeLabelInst(tbStayLabel, false);

			M3CC_LABEL.SetTeLabelInst(allianceName, false);
			M3CC_LABEL.SetTeLabelInst(alliesLabel, false);
			M3CC_LABEL.SetTeLabelInst(powerLabel, false);
			M3CC_LABEL.SetTeLabelInst(protectLabel, false);

			M3CC_LABEL.SetSignetIcon(mSignet, false);

			M3CC_LABEL.SetButtonIcon(IconBorder, false);
		}
		else if (entry.byType == 2)
		{
			M3CC_LABEL.SetButtonIcon(IconBorder, true);

			M3CC_LABEL.SetTeLabelInst(allianceName, true);
			M3CC_LABEL.SetTeLabelInst(alliesLabel, true);
			M3CC_LABEL.SetTeLabelInst(powerLabel, true);
			M3CC_LABEL.SetTeLabelInst(tbStayLabel, false);

			SetToPhotoIcon(entry);
		}
		else
		{
			M3CC_LABEL.SetTeLabelInst(allianceName, false);

			M3CC_LABEL.SetTeLabelInst(powerLabel, false);
			M3CC_LABEL.SetTeLabelInst(protectLabel, false);
			M3CC_LABEL.SetTeLabelInst(tbStayLabel, false);

			M3CC_LABEL.SetSignetIcon(mSignet, false);
		}
	}

	public void Build(int PosX, int PosY, TiledName entry)
	{
		SetToBaseInfo(PosX, PosY, entry);

		// Scout, attack and bookmark start visible and assist hidden. Each type branch then
		// adjusts them.
		M3CC_LABEL.SetButtonIcon(scoutButton, true);
		M3CC_LABEL.SetButtonIcon(attackButton, true);
		M3CC_LABEL.SetButtonIcon(assistButton, false);
		M3CC_LABEL.SetButtonIcon(collectButton, true);
		if (entry.byType == 1)
		{
			// For type 1, a tile held by one of the player's own combat entries shows the "owned"
			// label and disables scout and attack.
			bool bIsStayIsle = IsBeStayIsle(PosX, PosY);

			tbStayLabel.text = mb.GetLangByTag("city_info_ownned");

			M3CC_LABEL.SetTeLabelInst(tbStayLabel, bIsStayIsle);

			M3CC_LABEL.SetImageButtonInst(scoutButton, !bIsStayIsle);
			M3CC_LABEL.SetImageButtonInst(attackButton, !bIsStayIsle);

			M3CC_LABEL.SetTeLabelInst(allianceName, false);
			M3CC_LABEL.SetTeLabelInst(alliesLabel, false);
			M3CC_LABEL.SetTeLabelInst(powerLabel, false);
			M3CC_LABEL.SetTeLabelInst(protectLabel, false);
			M3CC_LABEL.SetButtonIcon(assistButton, false);
			M3CC_LABEL.SetSignetIcon(mSignet, false);
			M3CC_LABEL.SetButtonIcon(IconBorder, false);
		}
		else if (entry.byType == 4)
		{
			M3CC_LABEL.SetImageButtonInst(scoutButton, true);
			M3CC_LABEL.SetImageButtonInst(attackButton, true);

			M3CC_LABEL.SetTeLabelInst(tbStayLabel, false);
			M3CC_LABEL.SetTeLabelInst(allianceName, false);
			M3CC_LABEL.SetTeLabelInst(alliesLabel, false);
			M3CC_LABEL.SetTeLabelInst(powerLabel, false);
			M3CC_LABEL.SetTeLabelInst(protectLabel, false);
			M3CC_LABEL.SetButtonIcon(assistButton, false);
			M3CC_LABEL.SetSignetIcon(mSignet, false);

			M3CC_LABEL.SetButtonIcon(IconBorder, false);
		}
		else if (entry.byType == 2)
		{
			M3CC_LABEL.SetButtonIcon(IconBorder, true);

			M3CC_LABEL.SetTeLabelInst(allianceName, true);
			M3CC_LABEL.SetTeLabelInst(alliesLabel, true);
			M3CC_LABEL.SetTeLabelInst(powerLabel, true);
			M3CC_LABEL.SetTeLabelInst(tbStayLabel, false);
			SetToPhotoIcon(entry);

			// Assist is visible only for a target in the player's own alliance, unless no assist
			// record exists. In that case visibility becomes "not self": a target in another
			// alliance shows the button but disabled, and the player's own tile hides it.
			bool isForceJoindUnion = HordeAnnounce.isSameHorde(entry.szHordeName);
			M3CC_LABEL.SetButtonIcon(assistButton, isForceJoindUnion);
			Dictionary<ulong, TEAssistSCard> GetSet = AssistData.s_TEAssistAMap;
			if (!GetSet.ContainsKey(M3CC_COMBAT.qwObjID))
			{
				bool isSelf = M3CC_COMBAT.qwObjID == ChaID.qwCharID;
				M3CC_LABEL.SetImageButtonInst(assistButton, (!isSelf) && isForceJoindUnion);
				// 0 == (isSelf ? 1 : 0) is simply !isSelf.
				M3CC_LABEL.SetButtonIcon(assistButton, (0 == ((isSelf) ? 1 : 0)));
			}
			else
			{
				M3CC_LABEL.SetImageButtonInst(assistButton, false);
			}

			// Scout and attack are disabled for the player's own tile or for a protected target. 0
			// == (protectIsle ? 1 : 0) means !protectIsle.
			bool IsSelfIsle = M3CC_COMBAT.qwObjID == (UInt64)ChaID.qwCharID;
			bool protectIsle = IsSelfIsle || (entry.nProtectTe > 0);
			M3CC_LABEL.SetImageButtonInst(scoutButton, 0 == (protectIsle ? 1 : 0));
			M3CC_LABEL.SetImageButtonInst(attackButton, 0 == (protectIsle ? 1 : 0));
		}
		else
		{
			// For any other type, bookmark and assist are hidden, while scout and attack stay
			// visible from the start of Build.
			M3CC_LABEL.SetButtonIcon(collectButton, false);
			M3CC_LABEL.SetButtonIcon(assistButton, false);

			M3CC_LABEL.SetTeLabelInst(allianceName, false);

			M3CC_LABEL.SetTeLabelInst(powerLabel, false);
			M3CC_LABEL.SetTeLabelInst(protectLabel, false);
			M3CC_LABEL.SetTeLabelInst(tbStayLabel, false);

			M3CC_LABEL.SetSignetIcon(mSignet, false);
		}
	}

	public void M3UI_DOUpdateFader()
	{
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}
	public void M3UI_DOUpdateScaler()
	{
		// Input is blocked during the open tween. SetOnFinished replaces earlier callbacks, so
		// unblocking runs first and the guide check runs after it.
		M3GameTe.TouchProtect(true);
		SScaler.SetOnFinished(M3GameTe.TouchProtect_dis);
		SScaler.AddOnFinished(M3UI_onAckGotoGuideIsleState);
		M3CC_LABEL.ForceScaleTo(SScaler);
	}

	/// <summary> 完成岛屿引导阶段
	/// </summary>
	private static void M3UI_onAckGotoGuideIsleState()
	{
		// The guide step runs only when the viewed server is the player's own. It is skipped once
		// the stored flag is 1; any other stored value, including the default 0, continues.
		bool getIsMyIsle = ChaID.sGuestServerId == ChaID.sServerId;
		if (!getIsMyIsle) return;

		int getValues = checkState();
		if (getValues == 1) return;


		Dictionary<int, HintNewbie> hints = GuideData.newbie_hint_map;
		int load_id = 1081;

		// Hint 1081 must exist in the newbie map, and DOGotcur must return non-null, before the
		// hint ID is set and the guide point is triggered.
		if (!hints.ContainsKey(load_id)) return;

		HintNewbie nHint = hints[load_id];

		GuideData.k_GUIDE_POINT = string.Format("guide_{0}", nHint.guideIndex);
		if (GuideData.DOGotcur() == null)
			return;

		GuideData.k_GUIDE_HINT = nHint.nID;

		// 新手指引类型
		M3TaskGoto.DONewbeiGotPoint();

	}

	/// <summary>
	/// Flag key per character, for example qwCharID 42 gives "GUIDE-42:M3Isle", read from
	/// PlayerPrefs with default 0.
	/// </summary>
	private static string GotoGuide_Isle_State = "GUIDE-{0}:M3Isle";
	private static int checkState()
	{
		string byValue = string.Format(GotoGuide_Isle_State, ChaID.qwCharID);
		return PlayerPrefs.GetInt(byValue, 0);
	}

	/// <summary>
	/// Writing 1 here makes M3UI_onAckGotoGuideIsleState skip the guide from then on.
	/// </summary>
	public static void SetOnGuidePass(int n)
	{
		string byValue = string.Format(GotoGuide_Isle_State, ChaID.qwCharID);
		PlayerPrefs.SetInt(byValue, n);
	}


	/// <summary>
	/// Scans every combat entry and returns true at the first one with status 4 whose position
	/// matches exactly. An empty map gives false.
	/// </summary>
	public static bool IsBeStayIsle(int PosX, int PosY)
	{
		foreach (TECombatASCard entry in CombatData.s_TeCombatAMap.Values)
		{
			Byte dbStatus = (Byte)entry.byStatus6;
			if (dbStatus == 4)
			{
				if (PosX == entry.wPosX4 && PosY == entry.wPosY5)
				{
					return true;
				}
			}
		}

		return false;
	}
	private void M3UI_onScoutHandler(GameObject go)
	{
		// Cost rule: use the target level, or for ScoutType 3 convert it with GetNpclvlForScout,
		// then look up the gold price. M3UI_onAckScoutTeRst repeats this rule, so the two must
		// stay in step.
		int nLevel7 = M3CC_COMBAT.byLevel;
		if (M3CC_COMBAT.ScoutType == 3)
		{
			nLevel7 = xd_gameware.GetNpclvlForScout(M3CC_COMBAT.byLevel);
		}
		int nNeedMoney = xd_gameware.GetGoldForScout(nLevel7);

		int getMoney = (int)ChaID.sData.nGold14;
		// Not enough gold shows a message with the required amount and stops before any confirm
		// dialog opens.
		if (getMoney < nNeedMoney)
		{
			string szCoord_Gold = mb.GetLangByTag("city_info_not_enough_money");
			string msg = string.Format(szCoord_Gold, nNeedMoney);
			M3UIAck.GO_ack(msg, null);
			return;
		}

		string packs = mb.GetLangByTag("city_info_scout_tip");
		string zhth = string.Format(packs, nNeedMoney);

		M3UIConfirm com = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
		if (com == null)
			return;

		// Touch stays blocked until the confirm frame runs its first finished callback.
		M3GameTe.TouchProtect(true);
		com.Set1stOnFinished(M3GameTe.TouchProtect_dis);
		com.AddOnFinished(com.M3UI_DOUpdateFader);
		com.AddOnFinished(com.M3UI_DOUpdateScaler);
		com.M3UC_SetChoice(1);
		com.Build(zhth, M3UI_onScout_OkDeleage);

		com.Popup(M3UI2DParent.DEPTH_TOP3);
	}

	/// <summary>
	/// Clears s_ScoutType and registers the reply callback before the request is sent, using the
	/// type and coordinates from M3CC_COMBAT.
	/// </summary>
	private void M3UI_onScout_OkDeleage()
	{
		ScoutData.s_ScoutType = 0;
		ScoutData.onAckScoutTeRst = M3UI_onAckScoutTeRst;
		ScoutData.ReqScoutTe(M3CC_COMBAT.ScoutType, M3CC_COMBAT.PosX, M3CC_COMBAT.PosY);
	}

	/// <summary>
	/// Copies the scouted character name and byAct3 into the cached tile. It does nothing if that
	/// tile is not cached.
	/// </summary>
	private void SetScoutResIsle()
	{
		TiledName getEntry = TiledStorgeCacheData.GetTiled(M3CC_COMBAT.PosX, M3CC_COMBAT.PosY);
		if (getEntry == null)
			return;

		getEntry.szCharName = xd_gameware.BytesToStr(ScoutData.s_ScoutRes.szCharName5);
		getEntry.byBeCapture = ScoutData.s_ScoutRes.byAct3;
	}

	private void M3UI_onAckScoutTeRst()
	{
		// Only scout types 1, 2 and 3 are handled. Any other type returns before gold is deducted
		// or a frame opens.
		bool onAck = M3CC_COMBAT.ScoutType == 1 ||
			M3CC_COMBAT.ScoutType == 2 ||
			M3CC_COMBAT.ScoutType == 3;
		if (!onAck)
			return;

		int nLevel7 = M3CC_COMBAT.byLevel;
		if (M3CC_COMBAT.ScoutType == 3)
		{
			nLevel7 = xd_gameware.GetNpclvlForScout(M3CC_COMBAT.byLevel);
		}
		int nNeedMoney = xd_gameware.GetGoldForScout(nLevel7);
		// Gold is deducted locally here, on the reply, not when the request is sent.
		M3GameTe.Deduct_gold(nNeedMoney);

		// 走动画，重令
		M3UIScout frame = M3UI2DParent.GetOrCreateFrame<M3UIScout>();
		if (frame == null)
			return;

		M3GameTe.TouchProtect(true);
		frame.Set1stOnFinished(M3GameTe.TouchProtect_dis);
		frame.AddOnFinished(frame.M3UI_DOUpdateFader);
		// When the scout frame's finished callbacks run, this frame is destroyed after the fade.
		frame.AddOnFinished(MSF_onSwitchFinished);

		if (M3CC_COMBAT.ScoutType == 2)
		{
			frame.Build_player();
			frame.Popup(M3UI2DParent.DEPTH_TOP2);
		}
		else if (M3CC_COMBAT.ScoutType == 1)
		{
			// The island result updates the tile cache before the frame is built, so Build_island
			// can see the new values.
			SetScoutResIsle();
			frame.Build_island();
			frame.Popup(M3UI2DParent.DEPTH_TOP2);
		}
		else if (M3CC_COMBAT.ScoutType == 3)
		{
			frame.Build_npc();
			frame.Popup(M3UI2DParent.DEPTH_TOP2);
		}
	}

	private void MSF_onSwitchFinished()
	{
		M3UI2DParent.DestroyFrame<M3Isle>();
	}

	private void M3UI_onAttackHandler(GameObject go)
	{
		// Player targets (ScoutType 2) are refused while the player is assisting that object. If
		// the player's own protection is still running, a warning confirm appears whose OK calls
		// the same delegate. Otherwise the fleet screen opens at once.
		bool go_FleetToIsle = true;
		if (M3CC_COMBAT.ScoutType == 2)
		{
			var get = AssistData.s_TEAssistAMap;
			if (get.ContainsKey(M3CC_COMBAT.qwObjID))
			{
				string getString = mb.GetLangByTag("troop_assisting");
				M3UIAck.GO_ack(getString, null);
				return;
			}

			if (ChaID.sData.nProtectTe75 > 0)
			{
				int now = xd_gameware.GetCurTime();
				int getSecs = M3CC_BUFF.BUFF_ProtectTeEndTimeSecs;
				// Example: protection end 1000 and now 990 give 10, which is above 0, so the
				// warning appears. At 1000 or later the attack goes straight through.
				int minSecs = getSecs - now;
				if (minSecs > 0)
				{
					M3UIConfirm frame = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
					if (frame == null)
						return;

					M3GameTe.TouchProtect(true);
					frame.Set1stOnFinished(M3GameTe.TouchProtect_dis);
					frame.AddOnFinished(frame.M3UI_DOUpdateFader);
					frame.AddOnFinished(frame.M3UI_DOUpdateScaler);

					string getZZ = mb.GetLangByTag("attack_warning");

					frame.M3UC_SetChoice(1);
					frame.Build(getZZ, M3UI_FleetToIsleOkDelegate);

					frame.Popup(M3UI2DParent.DEPTH_TOP3);

					go_FleetToIsle = false;
				}
			}
		}

		if (go_FleetToIsle)
		{
			M3UI_FleetToIsleOkDelegate();
		}
	}
	private void M3UI_FleetToIsleOkDelegate()
	{

		// Ship and hero selections are zeroed before the defended frame is built. After it slides
		// in, touch is unblocked, the marker updates and this frame is destroyed.
		M3CC_SHIP_DEFIND.COMBAT_SetZero();
		M3CC_SHIP_DEFIND.COMBAT_SetHeroZero();

		M3UIDefended Def = M3UI2DParent.GetOrCreateFrame<M3UIDefended>();
		if (Def == null)
			return;

		M3GameTe.TouchProtect(true);
		FormXDefault.STLast();
		Def.SetSelectState(2);
		Def.Set1stOnSlideTo(M3GameTe.TouchProtect_dis);
		Def.AddOnSlideTo(Def.M3UI_DOUpdateMarker);
		Def.AddOnSlideTo(CheckFrameOnDis);
		Def.Build();
		Def.ToSlide(M3UI2DParent.DEPTH_TOP2);
	}

	/// <summary>
	/// Static so it can be passed as a slide callback. It destroys whichever M3Isle frame is open.
	/// </summary>
	public static void CheckFrameOnDis()
	{
		M3UI2DParent.DestroyFrame<M3Isle>();
	}

	private void M3UI_onCollectHandler(GameObject go)
	{
		int getNum = CollectData.s_CollectMap_private.Count;
		// The bookmark limit comes from GetCmndef(701, 10). Once the private bookmark count
		// reaches it, a message shows the limit and no request is sent.
		int getMax = (int)xd_gameware.GetCmndef(701, 10);
		if (getMax <= getNum)
		{
			string getma = mb.GetLangByTag("collect_border_max_num");
			M3UIAck.GO_ack(String.Format(getma, getMax), null);
			return;
		}

		int bySrcTypes = 1;
		int nTag6 = M3CC_COMBAT.GetBookTag();
		int obj = M3CC_COMBAT.BookObj;

		// The reply callback is registered before the request, so the reply cannot arrive before
		// it is set.
		CollectData.onAckSetCollectDataRst = M3UI_onAckSetCollectDataRst;
		CollectData.ReqSetMapCollect(bySrcTypes, obj, M3CC_COMBAT.qwObjID, nTag6);
	}

	private void M3UI_onAckSetCollectDataRst(int bySrcType, int byTag, int byObjType, UInt64 qwID, int nTime)
	{
		// Builds the bookmark from the reply values plus the position, name, level and SID from
		// M3CC_COMBAT. Byte casts keep only the low 8 bits of larger values.
		CollectSCard kCollectSCard = new CollectSCard();
		kCollectSCard.bySrcType = (byte)bySrcType;
		kCollectSCard.byTag6 = (byte)byTag;
		kCollectSCard.byLevel3 = (byte)M3CC_COMBAT.byLevel;
		kCollectSCard.qwID = qwID;
		kCollectSCard.byObjType = (byte)byObjType;
		kCollectSCard.wPosX4 = M3CC_COMBAT.PosX;
		kCollectSCard.wPosY5 = M3CC_COMBAT.PosY;
		kCollectSCard.name2 = M3CC_COMBAT.szName;
		kCollectSCard.nID1 = M3CC_COMBAT.GetSID();
		kCollectSCard.nTime = nTime;

		// Stored under the source type and nID1 before the success message is shown.
		CollectData.SetMapCollect(bySrcType, kCollectSCard.nID1, kCollectSCard);

		#region hide
		string byslString = mb.GetLangByTag("add bookMark success");
		M3UIAck.GO_ack(byslString, null);
		#endregion

	}

	private void M3UI_onCloseFrameHandler(GameObject go)
	{
		// Close: touch is blocked, then unblocking and DismissPanel are appended to the scaler's
		// callbacks, and the scale-out and fade-out start together.
		M3CC_LABEL.PlayCloseSound();

		M3GameTe.TouchProtect(true);
		SScaler.AddOnFinished(M3GameTe.TouchProtect_dis);
		SScaler.AddOnFinished(DismissPanel);

		M3CC_LABEL.ForceScaleOut(SScaler);
		M3CC_LABEL.ForceFadeOut(ref SFader_s);


	}


	/// <summary>
	/// Same route as M3UI_FleetToIsleOkDelegate, except CombatType is set to 7 first, after the
	/// selections are zeroed.
	/// </summary>
	private void MWBF_onAssistToHandler(GameObject go)
	{
		M3CC_SHIP_DEFIND.COMBAT_SetZero();
		M3CC_SHIP_DEFIND.COMBAT_SetHeroZero();
		M3CC_COMBAT.CombatType = 7;

		M3UIDefended Def = M3UI2DParent.GetOrCreateFrame<M3UIDefended>();
		if (Def == null)
			return;

		M3GameTe.TouchProtect(true);
		FormXDefault.STLast();
		Def.SetSelectState(2);
		Def.Set1stOnSlideTo(M3GameTe.TouchProtect_dis);
		Def.AddOnSlideTo(Def.M3UI_DOUpdateMarker);
		Def.AddOnSlideTo(CheckFrameOnDis);
		Def.Build();
		Def.ToSlide(M3UI2DParent.DEPTH_TOP2);

	}

	/// <summary>
	/// Returned when no M3Isle is open. Callers must check the length before reading two entries.
	/// </summary>
	private static int[] PixelGotoZero = new int[] { };
	/// <summary>
	/// Finds the open frame and returns the scout button's position within its parents, rounded up.
	/// For example (12.2, -3.7) gives {13, -3}.
	/// </summary>
	public static int[] Guide_GotoScoutButton_1st()
	{
		M3Isle frame = M3UI2DParent.Find<M3Isle>();
		if (frame == null)
			return PixelGotoZero;

		Vector3 local = GuideData.LocalInParents(frame.scoutButton);
		int[] pixel = new int[2];
		pixel[0] = Mathf.CeilToInt(local.x);
		pixel[1] = Mathf.CeilToInt(local.y);

		return pixel;
	}

	/// <summary>
	/// Same lookup and rounding as the scout version, for the attack button.
	/// </summary>
	public static int[] Guide_GotoAttackButton_1st()
	{
		M3Isle frame = M3UI2DParent.Find<M3Isle>();
		if (frame == null)
			return PixelGotoZero;

		Vector3 local = GuideData.LocalInParents(frame.attackButton);
		int[] pixel = new int[2];
		pixel[0] = Mathf.CeilToInt(local.x);
		pixel[1] = Mathf.CeilToInt(local.y);

		return pixel;
	}

	/// <summary>
	/// Same lookup and rounding as the scout version, for the bookmark button.
	/// </summary>
	public static int[] Guide_GotoBookmarkButton_1st()
	{
		M3Isle frame = M3UI2DParent.Find<M3Isle>();
		if (frame == null)
			return PixelGotoZero;

		Vector3 local = GuideData.LocalInParents(frame.collectButton);
		int[] pixel = new int[2];
		pixel[0] = Mathf.CeilToInt(local.x);
		pixel[1] = Mathf.CeilToInt(local.y);

		return pixel;
	}


}
