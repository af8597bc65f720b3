/*
 * Routes each in-world server message to the data class that reads it. The stc command is taken
 * from byte 1, the client's wait for that command is cleared through M3UIWaiting, and a switch
 * calls one static Ack handler per known command. Messages too short to hold a command are dropped
 * with nothing cleared, and commands with no case are only logged. Several classes, such as
 * MailData, ArenaData, HordeData and KingsData, answer commands from more than one group, so find
 * a handler by its command, not by the group headings.
 */
using UnityEngine;

/// <summary>
/// The game's in-world messages (GPC_DATABASE_CMD_RST, stc_gms_data): byte 0 is that message
/// code, byte 1 the stc command of the reply or push that follows (the stc enum). Each is handed,
/// whole, to the data class that reads it (they read their struct from offset 1), after its
/// command is struck off the waiting list.
/// </summary>
public static class gcmdin
{
	/// <summary>
	/// msg must not be null. Its first byte is not checked here, so any message that reaches this
	/// method is treated as the in-world kind.
	/// </summary>
	public static void AckCmdIn(byte[] msg)
	{
		// Fewer than two bytes means there is no command byte; returning here, before
		// CheckCmdReturn, leaves the waiting list as it was.
		if (msg.Length < 2)
		{
			return;
		}
		// Widened to int so the same value can go to CheckCmdReturn and, cast back, to the stc
		// switch; a byte with no stc member falls to default.
		int cmd = msg[1];
		// This runs before the switch, so the wait for a command clears even when the command has
		// no handler or its handler throws.
		M3UIWaiting.CheckCmdReturn(cmd);

		switch ((stc)cmd)
		{
			// -------- char --------
			case stc.stc_char_load_rst:			UpgradeData.AckChaLoadRst(msg);			break;
			// Building replies are split. Adding and deleting go to BuildData, while the load and
			// the cancel and finish of building timers go to UpgradeData.
			case stc.stc_char_addbuild_rst:		BuildData.AckBuildUpgradeRst(msg);		break;
			case stc.stc_char_cancelte_rst:		UpgradeData.AckTEBuildCancelRst(msg);	break;
			case stc.stc_char_finte_rst:		UpgradeData.AckTEBuildFiniteRst(msg);	break;
			case stc.stc_char_madeship_rst:		ShipData.AckMadeShipRst(msg);			break;
			case stc.stc_char_setdefense_rst:	ShipData.AckSetDefenseRst(msg);			break;
			case stc.stc_char_getmail_rst:		MailData.AckGetMailDataRst(msg);		break;
			// stc_char_dealte has no _rst suffix, like stc_map_chat, stc_combat_start,
			// stc_combat_data and stc_char_hordebuild_data, but it is routed the same way.
			case stc.stc_char_dealte:			TeDealData.AckTeDealRst(msg);			break;
			case stc.stc_char_delbuild_rst:		BuildData.AckDelBuildRst(msg);			break;
			case stc.stc_char_addmail_rst:		MailData.AckSendMailRst(msg);			break;
			case stc.stc_char_opmail_rst:		MailData.AckOpMailRst(msg);				break;
			case stc.stc_char_addtech_rst:		TechData.AckAddTechRst(msg);			break;
			case stc.stc_char_addskill_rst:		SkillData.AckUpgradeSkillRst(msg);		break;
			case stc.stc_char_madeitem_rst:		PropData.AckPropMadeRst(msg);			break;
			case stc.stc_char_getlad_rst:		ForbesData.AckGetLadRst(msg);			break;
			case stc.stc_char_useitem_rst:		PropData.AckUsePropRst(msg);			break;
			case stc.stc_char_buyitem_rst:		PropData.AckBuyPropRst(msg);			break;
			case stc.stc_char_refit_rst:		RefitData.AckRefitShipRst(msg);			break;
			case stc.stc_char_stone_rst:		StarlabData.AckStoneShiftRst(msg);		break;
			case stc.stc_char_boost_rst:		BoostData.AckBoostDataRst(msg);			break;

			// -------- map --------
			case stc.stc_map_getdesc_rst:		TiledStorgeCacheData.AckTiledDataRst(msg);	break;
			case stc.stc_map_scout_rst:			ScoutData.AckScoutTeRst(msg);			break;
			case stc.stc_map_chat:				ChatData.AckChatDataRst(msg);			break;
			case stc.stc_map_collect_get_rst:	CollectData.AckGetMapCollectRst(msg);	break;
			case stc.stc_map_collect_set_rst:	CollectData.AckSetMapCollectRst(msg);	break;
			// ChatData reads both chat lines and character descriptions.
			case stc.stc_map_chardesc_rst:		ChatData.AckGetChaDescRst(msg);			break;

			// -------- task --------
			case stc.stc_task_done_rst:			MissionData.AckMissionDoneRst(msg);		break;
			case stc.stc_task_recv_rst:			MissionData.AckGetMissionRst(msg);		break;
			case stc.stc_task_fin_rst:			MissionData.AckMissionFiniRst(msg);		break;
			case stc.stc_task_start_rst:		MissionData.AckMissionStartRst(msg);	break;
			// The daily reward goes to LottoData and the star reward to StoryData, not to
			// MissionData.
			case stc.stc_task_daily_rst:		LottoData.AckGetDayAwardRst(msg);		break;
			case stc.stc_task_star_rst:			StoryData.AckGetStarRst(msg);			break;

			// -------- combat --------
			case stc.stc_combat_start:			CombatData.AckStartCombatRst(msg);		break;
			// Combat start and combat data go to different classes: CombatData and StoryData.
			case stc.stc_combat_data:			StoryData.AckCombatDataRst(msg);		break;

			// -------- char, second range --------
			case stc.stc_char_resetskill_rst:	SkillData.AckSkillResetRst(msg);		break;
			case stc.stc_char_buyxx_rst:		ShopData.AckReqBuyxxRst(msg);			break;
			case stc.stc_char_repair_rst:		ShipData.AckBrokenRepairRst(msg);		break;
			case stc.stc_char_rank_rst:			SkillData.AckUpgradeRankRst(msg);		break;
			case stc.stc_char_sendtogm_rst:		MailData.AckSendToGMRst(msg);			break;
			case stc.stc_char_getmaillist_rst:	MailData.AckGetMailListRst(msg);		break;
			case stc.stc_char_lotget_rst:		LottoData.AckGetLottoRst(msg);			break;
			case stc.stc_char_lotstart_rst:		LottoData.AckLottoStartRst(msg);		break;
			case stc.stc_char_actget_rst:		ArenaData.AckGetActListRst(msg);		break;
			case stc.stc_char_arenaget_rst:		ArenaData.AckGetArenaRst(msg);			break;
			case stc.stc_char_arenaset_rst:		ArenaData.AckSetArenaRst(msg);			break;
			case stc.stc_char_arenabonus_rst:	ArenaData.AckArenaBonusRst(msg);		break;
			case stc.stc_horde_getlist_rst:		HordeData.AckGetHordeListRst(msg);		break;
			case stc.stc_horde_get_rst:			HordeData.AckGetHordeDataRst(msg);		break;
			case stc.stc_horde_create_rst:		HordeData.AckCreateHordeRst(msg);		break;
			case stc.stc_horde_setword_rst:		HordeData.AckSetHordeWord(msg);			break;
			case stc.stc_horde_op_rst:			HordeData.AckHordeOperateRst(msg);		break;
			case stc.stc_char_gotxx_rst:		UpgradeData.AckGotxxRst(msg);			break;
			case stc.stc_char_bindmail_rst:		SettingsData.AckBindAccountRst(msg);	break;
			case stc.stc_char_shoplog_rst:		PropData.AckShopLogRst(msg);			break;
			case stc.stc_horde_data_rst:		HordeData.AckHordeDataRst(msg);			break;
			case stc.stc_char_combatlog_rst:	KillData.AckCombatLogRst(msg);			break;
			case stc.stc_char_repass_rst:		SettingsData.AckRepassAccountRst(msg);	break;
			case stc.stc_char_gamelvllog_rst:	StoryData.AckGamelvlLogRst(msg);		break;
			case stc.stc_char_actpush_rst:		ArenaData.AckActPushRst(msg);			break;
			case stc.stc_char_exploreget_rst:	HeroSData.AckGetExploreRst(msg);		break;
			case stc.stc_char_explorerst_rst:	HeroSData.AckExploreChoiceRst(msg);		break;
			case stc.stc_char_heroget_rst:		HeroSData.AckGetHeroRst(msg);			break;
			case stc.stc_char_herotrain_rst:	HeroSData.AckTrainHeroRst(msg);			break;
			case stc.stc_char_heroconfirm_rst:	HeroSData.AckTrainConfirmRst(msg);		break;
			case stc.stc_char_apns_rst:			SettingsData.AckApnsProduceRst(msg);	break;
			case stc.stc_char_assist_rst:		AssistData.AckTEAssistRst(msg);			break;
			case stc.stc_char_bossget_rst:		BossData.AckBossGotRst(msg);			break;
			case stc.stc_char_bossdata_rst:		BossData.AckBossDataRst(msg);			break;
			case stc.stc_char_channel_rst:		BossData.AckBossChannelRst(msg);		break;
			// The exchange reply is read by OnlineData.AckGotGiftCoupon, and stc_char_te_rst below
			// is read by ShopData.AckPropFiniteRst.
			case stc.stc_char_xchg_rst:			OnlineData.AckGotGiftCoupon(msg);		break;
			case stc.stc_char_te_rst:			ShopData.AckPropFiniteRst(msg);			break;
			case stc.stc_char_fund_rst:			FundSData.AckGetFundData(msg);			break;
			case stc.stc_char_rename_rst:		OnlineData.AckStatsRename(msg);			break;
			case stc.stc_char_seticon_rst:		OnlineData.AckStatsSetIcon(msg);		break;
			case stc.stc_char_setoffice_rst:	KingsData.AckStatsSetOffice(msg);		break;
			case stc.stc_char_getoffice_rst:	KingsData.AckStatsGetOffice(msg);		break;
			case stc.stc_char_movecity_rst:		TiledStorgeCacheData.AckMoveCityToWorldRst(msg);	break;
			case stc.stc_char_getformat_rst:	CombatForm.AckGetFormatDataRst(msg);	break;
			case stc.stc_char_setformat_rst:	CombatForm.AckSetFormatRst(msg);		break;
			case stc.stc_char_tryiap_rst:		HotGiftData.AckTryIAPRst(msg);			break;
			case stc.stc_char_getkingwarlog_rst:	KingsData.AckGetKingLogRst(msg);	break;
			case stc.stc_char_getkinggift_rst:	KingsData.AckGetKingsGiftRst(msg);		break;
			case stc.stc_char_setkinggift_rst:	KingsData.AckSetKingsGiftRst(msg);		break;
			case stc.stc_char_mech_rst:			MechSData.AckMadeMechRst(msg);			break;
			case stc.stc_char_hordebuild_rst:	FortressData.AckHordeBuildDataRst(msg);	break;
			// Both alliance-building messages go to FortressData, the _rst one and the _data one
			// to separate methods.
			case stc.stc_char_hordebuild_data:	FortressData.AckAllianceWarDataRst(msg);	break;
			case stc.stc_char_hordetroop_rst:	FortressData.AckGetHordeTroopRst(msg);	break;
			case stc.stc_char_herodev_rst:		HeroSData.AckHeroDevSLOTRst(msg);		break;
			case stc.stc_char_herokill_rst:		HeroSData.AckKillHeroRst(msg);			break;
			case stc.stc_char_ad_rst:			OnlineData.AckGoogleADRst(msg);			break;

			// An unknown command has already had its wait cleared above; after the log line, the
			// message is dropped.
			default:
				// cmd is logged as a number, so a defined stc with no case here shows as its code,
				// not its name.
				M3Debuger.Log("gcmdin: no handler for stc {0}", cmd);
				break;
		}
	}
}
