using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// What is asked of the server when the character comes into the game (Init, once the game server
/// has sent the character list), and again after a reconnect, when every screen also brings its
/// state up to date (the ReConnUpdateState of each). The RC_Req* are the requests sent again on a
/// reconnect or at the daily reset.
/// </summary>
public static class M3CC_RC
{
	/// <summary>
	/// True until the first character load of this entry into a world is sent: the next Init then
	/// is a fresh entry, not a reconnect. RC_netloadchar_1st sets it again before a change of world.
	/// </summary>
	private static bool s_netloadchar_1st = true;

	/// <summary>
	/// Marks the next Init as a fresh entry (going to another world or back to one's own), so the
	/// screens are not told of a reconnect.
	/// </summary>
	public static void RC_netloadchar_1st()
	{
		s_netloadchar_1st = true;
	}

	/// <summary>
	/// Loads the whole character. After a reconnect (not a fresh entry) the screens bring their
	/// state up to date once the load reply is in.
	/// </summary>
	public static void Init()
	{
		if (!s_netloadchar_1st)
		{
			UpgradeData.AddOnChaLoadRst(RC_ReConnUpdateState, true);
		}
		s_netloadchar_1st = false;

		cts_char_load_t pkt;
		pkt.byCmd1 = (byte)cts.cts_char_load;
		pkt.qwCharID2 = ChaID.qwCharID;
		pkt.byMode3 = (byte)cts_char_load_t.mode.full;
		// Sent while the login is still settling, so without the connected check of net.Send.
		net.RC_Send(pkt);
	}

	/// <summary>
	/// Every screen that keeps state across a reconnect drops or refreshes it.
	/// </summary>
	private static void RC_ReConnUpdateState()
	{
		M3AreaRoot.ReConnUpdateState();
		FactoryFrame.ReConnUpdateState();
		M3UIDefended.ReConnUpdateState();
		M3UIAssist.ReConnUpdateState();
		M3UIBookmark.ReConnUpdateState();
		M3ArenaWars.ReConnUpdateState();
		M3Storyline.ReConnUpdateState();
		M3UILotto.ReConnUpdateState();
		M3UIApns.ReConnUpdateState();
		M3UISettings.ReConnUpdateState();
		M3UIJoin.ReConnUpdateState();
		M3UIHorde.ReConnUpdateState();
		RC_ReConnUpdateState_actpush();
		// Last: the guide replays its pending steps on the refreshed screens.
		M3UIGuide.ReConnUpdateState();
	}

	/// <summary>
	/// The activity pushes before the reconnect are stale: the arena frame closes and its ranking
	/// is fetched anew on the next open.
	/// </summary>
	public static void RC_ReConnUpdateState_actpush()
	{
		M3UIArena.ReConnUpdateState();
	}

	/// <summary>
	/// The alliance buildings are those of the alliance just joined: the old ones are dropped and
	/// the buildable panel reloads on its next open.
	/// </summary>
	public static void RC_ReConnUpdateState_hordebuild()
	{
		FortressData.ResetHordeBuildData();
		M3HordeBuildable.SetOnFirstUpdateFalse();
	}

	public static void RC_ReqGetLotto()
	{
		LottoData.ReqGetLotto();
	}

	public static void RC_ReqGetDayAward()
	{
		LottoData.ReqGetDayAward(0);
	}

	/// <summary>
	/// The full list of task rewards already taken (mode 1 of the done request).
	/// </summary>
	public static void RC_ReqGetHadGot()
	{
		cts_task_done_t pkt;
		pkt.byCmd1 = (byte)cts.cts_task_done;
		pkt.byMode2 = 1;
		M3UIWaiting.AddWaitingCmd((int)cts.cts_task_done);
		net.Send(pkt);
	}

	public static void RC_ReqGetActivity()
	{
		ArenaData.ReqGetActList();
	}

	public static void RC_ReqGetMission(int num, int type)
	{
		MissionData.ReqGetMission(num, type, false);
	}

	public static void RC_ReqGetExplore()
	{
		HeroSData.ReqGetExplore(0);
	}

	public static void RC_ReqGetMyHorde()
	{
		HordeData.ReqGetHordeData(ChaID.sData.qwHordeID91, 1);
	}

	public static void RC_ReqHordeBuildGot()
	{
		FortressData.ReqHordeBuildGet();
	}

	public static void RC_ReqHordeGiftGot()
	{
		HordeGiftData.ReqHordeGiftGot();
	}

	/// <summary>
	/// The first page (10 entries) of the alliance help requests of the kind byType
	/// (ghordehelp.k_hordehelp_build or k_hordehelp_tech).
	/// </summary>
	public static void RC_ReqHordeHelpGot(int byType)
	{
		HordeData.ReqOpHordeHelpGot(byType, 0, 10);
	}
}
