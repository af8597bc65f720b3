using UnityEngine;

/// <summary>
/// Popup scouting an alliance elite (a challenge of mb_horde_sp.horde_challenge_map): its name,
/// stars, the fleets it still has, the medals it gives and the contribution it takes, and an
/// attack button that opens the formation screen for that fight.
/// </summary>
public class M3UIScoutElite : M3UI2DFrame
{
	public GameObject		MaskGE;
	public GameObject		closeButton;
	public UILabel			biaoTi;
	public UILabel			starLabel;
	public UILabel			medalLabel;
	public UILabel			gongxianLabel;
	public ScoutFleetList	tabRoot;
	public GameObject		attackButton;

	UILabel					attackBtnLabel;

	/// <summary>
	/// The elite tapped last; set by the caller before Build and read again by the attack.
	/// </summary>
	public static int		SID = 0;

	void Awake()
	{
		Init();
	}

	void Init()
	{
		SFader_s.Init(MaskGE);
		InitTabBiaoTi();

		float[] t2_cols = new float[] { -110f, 50f };
		float t2_row = -110.0f;
		tabRoot.Init();
		tabRoot.ToSetCols(ref t2_cols, t2_row);
	}

	void InitTabBiaoTi()
	{
		M3CC_LABEL.SetTeLabelScale(biaoTi, M3CC_LABEL.FONT_HEAD_002);
		M3CC_LABEL.SetTeLabelScale(starLabel, M3CC_LABEL.FONT_COUNT_003);
		M3CC_LABEL.SetTeLabelScale(medalLabel, M3CC_LABEL.FONT_DESC_002);
		M3CC_LABEL.SetTeLabelScale(gongxianLabel, M3CC_LABEL.FONT_DESC_002);

		attackBtnLabel = M3CC_LABEL.FindCall_labelX(attackButton, "Label");
		attackBtnLabel.text = mb.GetLangByTag("attack");
		M3CC_LABEL.SetTeLabelScale(attackBtnLabel, M3CC_LABEL.FONT_BUTTON);

		UIEventListener.Get(closeButton).onClick = M3UI_onCloseGUI;
		UIEventListener.Get(attackButton).onClick = M3UI_onAttackHandler;
	}

	void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		M3GameTe.TouchProtect(true);
		SFader_s.SetOnFinished(M3GameTe.TouchProtect_dis, true);
		SFader_s.AddOnFinished(DismissPanel, true);
		M3CC_LABEL.ForceFadeOut(ref SFader_s);
	}

	public void M3UI_DOUpdateFader()
	{
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}

	/// <summary>
	/// Shows the elite SID with the ships it has left (M3CC_CHEST.BOSS_Horde_Scout). Every fleet
	/// slot is hidden first, then the slots the elite fills are shown; an unknown elite shows no
	/// fleet and no attack.
	/// </summary>
	public void Build()
	{
		M3FleetScout[] t2_list = tabRoot.GetTab();
		for (int i = 1; i < t2_list.Length; i++)
		{
			ScoutFleetList.SetScoutCtrl(t2_list[i], false);
		}

		mb_horde_challenge card = null;
		if (!mb_horde_sp.horde_challenge_map.TryGetValue(SID, out card))
		{
			biaoTi.text = string.Empty;
			M3CC_LABEL.SetButtonIcon(attackButton, false);
			return;
		}

		M3CC_CHEST.BOSS_Horde_Scout(SID);
		biaoTi.text = M3CC_CHEST.s_HordeBossName;
		starLabel.text = GCBetter.X_IntToString(card.nStars);
		medalLabel.text = string.Format(mb.GetLangByTag("alliance_challenge_award"), card.giveMedal);
		gongxianLabel.text = string.Format(mb.GetLangByTag("alliance_gongxiandu_limit"), card.gongxiandu);

		SetDefense_gamelvl[] t2_map = M3CC_CHEST.s_Fleets;
		for (int i = 0; i < t2_map.Length; i++)
		{
			SetDefense_gamelvl t2_se = t2_map[i];
			// byPos is the slot number from 1, the index into the scout list.
			if (t2_se.byPos < 1 || t2_se.byPos >= t2_list.Length)
			{
				continue;
			}
			M3FleetScout t2_fleet = t2_list[t2_se.byPos];
			ScoutFleetList.SetScoutCtrl(t2_fleet, true);
			t2_fleet.ToBuild_gamelvl(t2_se);
		}

		M3CC_LABEL.SetButtonIcon(attackButton, true);
	}

	/// <summary>
	/// The fight is set up as an alliance elite combat (gcombat.k_combat_pve_hordechest) against
	/// SID, with every other combat value reset, and the formation screen slides in over the
	/// alliance frames.
	/// </summary>
	void M3UI_onAttackHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		if (!mb_horde_sp.horde_challenge_map.ContainsKey(SID))
		{
			return;
		}

		CombatSCard.SID_gamelvl = 0;
		M3CC_COMBAT.PosX = 0;
		M3CC_COMBAT.PosY = 0;
		M3CC_COMBAT.CombatType = gcombat.k_combat_pve_hordechest;
		M3CC_COMBAT.szName = M3CC_CHEST.s_HordeBossName;
		M3CC_COMBAT.qwObjID = (ulong)SID;
		M3CC_COMBAT.ScoutType = 0;
		M3CC_COMBAT.BookObj = 0;
		M3CC_COMBAT.byResByAct = 0;
		M3CC_COMBAT.byFarm = 0;
		M3CC_COMBAT.wUseItem1 = 0;
		M3CC_COMBAT.wUseItem2 = 0;
		M3CC_SHIP_DEFIND.COMBAT_SetZero();
		M3CC_SHIP_DEFIND.COMBAT_SetHeroZero();

		M3UIDefended kWin = M3UI2DParent.GetOrCreateFrame<M3UIDefended>();
		if (kWin == null)
		{
			return;
		}

		M3GameTe.TouchProtect(true);
		// The checkpoint state has to be set before SetSelectState and Build, which read it.
		M3CC_CHECKPOINT.CHECKPOINT_STLast();
		kWin.SetSelectState(2);
		kWin.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
		kWin.AddOnSlideTo(kWin.M3UI_DOUpdateMarker, true);
		kWin.Build();
		float nearDepth = M3UI2DParent.GetNearDEPTH<M3UIScoutElite>(M3UI2DParent.DEPTH_TOP3);
		kWin.ToSlide(nearDepth);
	}
}
