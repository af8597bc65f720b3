/*
 * Keeps a static cache of one player's combat-log kill entries, and turns a combat-log reply into
 * either that cache or a replayable battle. ReqCombatLogKill sends the request. The reply bytes
 * are passed to AckCombatLogRst, which skips a one-byte prefix and reads the result header. When
 * the header's qwID3 is zero, it rebuilds the best, first and recent id fields and
 * KillMap_gamelvl, then fires onAckCombatKillRst. A nonzero qwID3 routes the same bytes to
 * AckCombatLogDataRst_sim, which fills the static CombatSCard state, runs the listener stored by
 * SetOnCombatDataRst and opens the combat dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One kill entry as kept in KillMap_gamelvl: its id, decoded name and level, copied from a
/// CombatLog record.
/// </summary>
public class KillSCard
{
	public ulong qwID1;

	public string szName;

	public int byLevel;
}

public class KillData : MonoBehaviour
{
	public delegate void F_onAckCombatKillRst();

	public static ulong SID_BestKill_gamelvl = 0uL;

	public static ulong SID_1stKill_gamelvl = 0uL;

	public static ulong SID_recent1Kill_gamelvl = 0uL;

	public static ulong SID_recent2Kill_gamelvl = 0uL;

	public static ulong SID_recent3Kill_gamelvl = 0uL;

	/// <summary>
	/// Keyed by entry id and holding the entries from all three reply lists together, so each SID_
	/// field above is a key into it.
	/// </summary>
	public static Dictionary<ulong, KillSCard> KillMap_gamelvl = null;

	/// <summary>
	/// Cleared at the end of every AckCombatLogRst, failed replies included, so a caller must
	/// assign it again before each request it wants to hear about.
	/// </summary>
	public static F_onAckCombatKillRst onAckCombatKillRst;

	private static List<EventDelegate> onAckCombatLogDataRst;

	static KillData()
	{
		KillMap_gamelvl = null;
		onAckCombatLogDataRst = new List<EventDelegate>();
		KillMap_gamelvl = new Dictionary<ulong, KillSCard>(4);
	}

	public static void SetOnCombatDataRst(EventDelegate.Callback del)
	{
		// Set with oneShot true replaces any listener already held, and the new one is dropped
		// after it runs once in AckCombatLogDataRst_sim.
		EventDelegate.Set(onAckCombatLogDataRst, del, true);
	}

	public static void ReqCombatLogKill(ulong sID, int op, ulong qwID)
	{
		cts_char_combatlog_t data = default(cts_char_combatlog_t);
		data.byCmd1 = 127;
		data.qwSubID2 = sID;
		data.byType3 = (byte)op;
		data.qwID4 = qwID;
		// The same value 127 goes to M3UIWaiting and into byCmd1, so the waiting entry matches the
		// command sent; op is truncated to a byte, e.g. 258 becomes 2.
		M3UIWaiting.AddWaitingCmd(127);
		net.Send(data);
	}

	public static void AckCombatLogRst(byte[] data)
	{
		// Offset 1 skips the first byte of the buffer; every later offset in this class counts
		// from the same start as 1 plus the header size plus what follows.
		stc_char_combatlog_rst_t rst = xd_pack.ByteToStruct<stc_char_combatlog_rst_t>(data, 1);
		if (rst.byRst2 == 0)
		{
			int rstSize = xd_gameware.getsize<stc_char_combatlog_rst_t>();
			int logSize = xd_gameware.getsize<CombatLog>();
			if (rst.qwID3 == 0)
			{
				// Example with an assumed 20-byte header and 40-byte CombatLog: the best list
				// starts at 21, and two best entries move the first-kill list to 101.
				int offset = rstSize + 1;
				SID_BestKill_gamelvl = 0uL;
				SID_1stKill_gamelvl = 0uL;
				SID_recent1Kill_gamelvl = 0uL;
				SID_recent2Kill_gamelvl = 0uL;
				SID_recent3Kill_gamelvl = 0uL;
				// All five ids are zeroed and the map emptied first, so a list with count zero
				// leaves its id at zero instead of an old value.
				KillMap_gamelvl.Clear();
				int count = rst.byBestNum4;
				if (count > 0)
				{
					CombatLog[] bestLogs = xd_pack.ByteToStructArray<CombatLog>(data, offset, count);
					SID_BestKill_gamelvl = bestLogs[0].qwID1;
					for (int i = 0; i < count; i++)
					{
						KillSCard card = new KillSCard();
						card.qwID1 = bestLogs[i].qwID1;
						card.szName = xd_gameware.BytesToStr(bestLogs[i].szName3);
						card.byLevel = bestLogs[i].byLevel4;
						// Dictionary.Add throws on a repeated key, so the reply must not carry the
						// same id twice, within a list or across the three lists.
						KillMap_gamelvl.Add(card.qwID1, card);
					}
					offset += logSize * count;
				}
				count = rst.byInitNum5;
				if (count > 0)
				{
					CombatLog[] firstLogs = xd_pack.ByteToStructArray<CombatLog>(data, offset, count);
					SID_1stKill_gamelvl = firstLogs[0].qwID1;
					for (int j = 0; j < count; j++)
					{
						KillSCard card2 = new KillSCard();
						card2.qwID1 = firstLogs[j].qwID1;
						card2.szName = xd_gameware.BytesToStr(firstLogs[j].szName3);
						card2.byLevel = firstLogs[j].byLevel4;
						KillMap_gamelvl.Add(card2.qwID1, card2);
					}
					offset += logSize * count;
				}
				count = rst.byLastNum6;
				if (count > 0)
				{
					CombatLog[] recentLogs = xd_pack.ByteToStructArray<CombatLog>(data, offset, count);
					// Only the first three recent entries get their own id fields; any further
					// entries are kept only in the map.
					SID_recent1Kill_gamelvl = recentLogs[0].qwID1;
					if (count > 1)
					{
						SID_recent2Kill_gamelvl = recentLogs[1].qwID1;
					}
					if (count > 2)
					{
						SID_recent3Kill_gamelvl = recentLogs[2].qwID1;
					}
					for (int k = 0; k < count; k++)
					{
						KillSCard card3 = new KillSCard();
						card3.qwID1 = recentLogs[k].qwID1;
						card3.szName = xd_gameware.BytesToStr(recentLogs[k].szName3);
						card3.byLevel = recentLogs[k].byLevel4;
						KillMap_gamelvl.Add(card3.qwID1, card3);
					}
				}
				// Listeners fire only for a successful summary reply; a replay reply or a nonzero
				// byRst2 skips them.
				if (onAckCombatKillRst != null)
				{
					onAckCombatKillRst();
				}
			}
			else if (rst.qwID3 > 0)
			{
				AckCombatLogDataRst_sim(ref data);
			}
		}
		onAckCombatKillRst = null;
		// Runs for every reply, whether it succeeded or not.
		M3Debuger.Log("stc_char_combatlog_rst_t:{0}", GCBetter.X_SByteToString(rst.byRst2));
	}

	private static void AckCombatLogDataRst_sim(ref byte[] data)
	{
		int rstSize = xd_gameware.getsize<stc_char_combatlog_rst_t>();
		// Layout after the one-byte prefix: result header, CombatLogData, twelve Combat records,
		// then byHeroDataASize8 bytes of hero text.
		CombatLogData combatLogData = xd_pack.ByteToStruct<CombatLogData>(data, 1 + rstSize);
		// A wDataSize7 below 1 returns before any CombatSCard field is touched, and no dialog
		// opens.
		if (combatLogData.wDataSize7 < 1)
		{
			return;
		}
		int nCheckSum = combatLogData.nCheckSum6;
		int logDataSize = xd_gameware.getsize<CombatLogData>();
		Combat[] combats = xd_pack.ByteToStructArray<Combat>(data, 1 + rstSize + logDataSize, 12);
		CombatSCard.byXianShou = 1;
		CombatSCard.sFleets.Clear();
		byte numA = 0;
		byte numD = 0;
		int i = 0;
		// Slots 0 to 5 are side A and 6 to 11 side D; a slot with wShipID1 zero is skipped, so 4 A
		// ships and 3 D ships give byNumA 4, byNumD 3 and seven sFleets entries, A first.
		for (i = 0; i < 6; i++)
		{
			if (combats[i].wShipID1 != 0)
			{
				numA++;
				CombatSCard.sFleets.Add(combats[i]);
			}
		}
		for (; i < 12; i++)
		{
			if (combats[i].wShipID1 != 0)
			{
				numD++;
				CombatSCard.sFleets.Add(combats[i]);
			}
		}
		CombatHero combatHero = null;
		if (combatLogData.byHeroDataASize8 > 0)
		{
			int heroDataSize = combatLogData.byHeroDataASize8;
			combatHero = new CombatHero();
			int combatSize = xd_gameware.getsize<Combat>();
			// The hero text sits after all twelve Combat records, empty slots included.
			int srcOffset = 1 + rstSize + logDataSize + combatSize * 12;
			byte[] heroBytes = new byte[heroDataSize];
			Array.Copy(data, srcOffset, heroBytes, 0, heroDataSize);
			string heroText = xd_gameware.BytesToStr(heroBytes);
			// The text must hold at least seven numbers, since indexes 0 to 6 are read without a
			// length check.
			int[] heroValues = xd_gameware.load_int_dot(heroText);
			combatHero.nHeroID = heroValues[0];
			combatHero.device1 = heroValues[1];
			combatHero.device2 = heroValues[2];
			combatHero.device3 = heroValues[3];
			combatHero.device4 = heroValues[4];
			combatHero.device5 = heroValues[5];
			combatHero.device6 = heroValues[6];
		}
		CombatSCard.HeroDataA = combatHero;
		// Only side A can carry a hero in a replay; side D gets none, the noDefend tag as its
		// name, level 14 and no assist.
		CombatSCard.HeroDataD = null;
		CombatSCard.byNumA = numA;
		CombatSCard.byNumD = numD;
		CombatSCard.wUseItem7 = new int[2];
		// The cast keeps the bits, so a negative checksum such as -1 becomes 4294967295.
		CombatSCard.nCheckSum6 = (uint)nCheckSum;
		CombatSCard.nSeed = combatLogData.nCombatSeed4;
		CombatSCard.byCombatRst = combatLogData.byCombatRst5;
		CombatSCard.Clear();
		string a_sideName = xd_gameware.BytesToStr(combatLogData.szName2);
		CombatSCard.A_sideName = a_sideName;
		CombatSCard.A_sideLvl = combatLogData.byLevel3;
		CombatSCard.D_sideName = mb.GetLangByTag("noDefend");
		CombatSCard.D_sideLvl = 14;
		CombatSCard.D_sideAssist = string.Empty;
		// Listeners run before the dialog is built, so they see the filled CombatSCard.
		if (EventDelegate.IsValid(onAckCombatLogDataRst))
		{
			EventDelegate.Execute(onAckCombatLogDataRst);
		}
		if (M3CC_COMBAT.CombatType == 2)
		{
			int chaptID = M3CC_CHECKPOINT.s_ChaptID;
			// For CombatType 2, which M3CheckPoint sets before a level fight, the map index is the
			// chapter id modulo 5, e.g. chapter 7 gives 2.
			M3CC_shift.IDs_ShiftMap = chaptID % 5;
		}
		M3UICombat combatFrame = M3UI2DParent.CreateDialogFrame<M3UICombat>();
		// Touch protection stays on from here until the dialog reports it has finished.
		M3GameTe.TouchProtect(true);
		combatFrame.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		combatFrame.Build();
		combatFrame.Popup(M3UI2DParent.DEPTH_TOP2);
	}
}
