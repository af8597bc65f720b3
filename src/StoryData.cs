using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The story chapters: the stars won on each level, the tear levels already defeated, the combat
/// data reply of a level fight, and the defending fleet of a level as the scout screen shows it.
/// </summary>
public class StoryData : MonoBehaviour
{
	/// <summary>
	/// Stars (0 to 3) per level id, the best score of each level played.
	/// </summary>
	public static Dictionary<int, Star> s_StarMap = new Dictionary<int, Star>();
	/// <summary>
	/// The tear (stone) levels, ids above 14000, that the player has defeated.
	/// </summary>
	public static Dictionary<int, GamelvlStone> s_TearDefeatMap = new Dictionary<int, GamelvlStone>();

	public delegate void F_AckStoryStarRst();
	/// <summary>
	/// Run once when the stars have come (the story button asks before its first open).
	/// </summary>
	public static F_AckStoryStarRst onAckStoryStarRst;

	static List<EventDelegate> onGamelvlLogRst = new List<EventDelegate>();
	static List<EventDelegate> onCombatDataRst = new List<EventDelegate>();

	public static void SetOnGamelvlLogRst(EventDelegate.Callback del, bool oneShot = false)
	{
		EventDelegate.Set(onGamelvlLogRst, del, oneShot);
	}

	public static void SetOnCombatDataRst(EventDelegate.Callback del, bool oneShot)
	{
		EventDelegate.Set(onCombatDataRst, del, oneShot);
	}

	#region 星星 (stars)
	public static void ReqGetStar()
	{
		cts_task_star_t pkt;
		pkt.byCmd1 = (byte)cts.cts_task_star;
		M3UIWaiting.AddWaitingCmd((int)cts.cts_task_star);
		net.Send(pkt);
	}

	/// <summary>
	/// wNum3 Star records follow the result struct; they replace the stars kept, then the callback
	/// runs once.
	/// </summary>
	public static void AckGetStarRst(byte[] data)
	{
		stc_task_star_rst_t rst = xd_pack.ByteToStruct<stc_task_star_rst_t>(data, 1);
		if (rst.byRst2 == 0)
		{
			s_StarMap.Clear();
			int offset = 1 + xd_gameware.getsize<stc_task_star_rst_t>();
			Star[] stars = xd_pack.ByteToStructArray<Star>(data, offset, rst.wNum3);
			for (int i = 0; i < stars.Length; ++i)
			{
				s_StarMap[stars[i].wID1] = stars[i];
			}
			if (onAckStoryStarRst != null)
			{
				onAckStoryStarRst();
			}
		}
		onAckStoryStarRst = null;
		M3Debuger.Log("stc_task_star_rst_t:{0}", GCBetter.X_SByteToString(rst.byRst2));
	}

	/// <summary>
	/// Sum of the stars of the given levels, e.g. a chapter's level list.
	/// </summary>
	public static int GetStarByChapter(ref int[] list)
	{
		int sum = 0;
		for (int i = 0; i < list.Length; ++i)
		{
			Star st;
			if (s_StarMap.TryGetValue(list[i], out st))
			{
				sum += st.byStar2;
			}
		}
		return sum;
	}

	/// <summary>
	/// Sum of the stars of every level of chapter chaptID (its list in the gamelvl_index table); 0
	/// for a chapter the table does not know.
	/// </summary>
	public static int GetChapterStar_Count(int chaptID)
	{
		mb_gamelvl_index chapter;
		if (!mb_gamelvl_sp.gamelvl_index_map.TryGetValue(chaptID, out chapter))
		{
			return 0;
		}
		return GetStarByChapter(ref chapter.list);
	}

	/// <summary>
	/// Records the score of a level just won; a level keeps its best score, so a lower one changes
	/// nothing.
	/// </summary>
	public static void SetStoryStar_Count(int gamelvl, int nStar)
	{
		Star st;
		if (s_StarMap.TryGetValue(gamelvl, out st))
		{
			if (st.byStar2 >= nStar)
			{
				return;
			}
		}
		st.wID1 = (ushort)gamelvl;
		st.byStar2 = (byte)nStar;
		s_StarMap[gamelvl] = st;
	}
	#endregion

	#region 泪之战 (tear levels)
	/// <summary>
	/// Asks for the list of tear levels defeated (the stone type of the level log).
	/// </summary>
	public static void ReqGetTearlog()
	{
		cts_char_gamelvllog_t pkt;
		pkt.byCmd1 = (byte)cts.cts_char_gamelvllog;
		pkt.byType2 = (byte)cts_char_gamelvllog_t.type.type_stone;
		M3UIWaiting.AddWaitingCmd((int)cts.cts_char_gamelvllog);
		net.Send(pkt);
	}

	/// <summary>
	/// byNum4 GamelvlStone records follow the result struct; they replace the defeated list, and
	/// the listeners run after.
	/// </summary>
	public static void AckGamelvlLogRst(byte[] data)
	{
		stc_char_gamelvllog_rst_t rst = xd_pack.ByteToStruct<stc_char_gamelvllog_rst_t>(data, 1);
		if (rst.byRst2 == 0)
		{
			if (rst.byType3 == (byte)cts_char_gamelvllog_t.type.type_stone)
			{
				s_TearDefeatMap.Clear();
				int offset = 1 + xd_gameware.getsize<stc_char_gamelvllog_rst_t>();
				GamelvlStone[] stones = xd_pack.ByteToStructArray<GamelvlStone>(data, offset, rst.byNum4);
				for (int i = 0; i < stones.Length; ++i)
				{
					s_TearDefeatMap[stones[i].nID1] = stones[i];
				}
			}
			if (EventDelegate.IsValid(onGamelvlLogRst))
			{
				EventDelegate.Execute(onGamelvlLogRst);
			}
		}
		M3Debuger.Log("stc_char_gamelvllog_rst_t:{0}", GCBetter.X_SByteToString(rst.byRst2));
	}
	#endregion

	#region 战斗 (level fight)
	/// <summary>
	/// The combat data of a fight just started: the header, 12 fleet slots (0 to 5 attacker, 6 to
	/// 11 defender; ship id 0 is an empty slot), byLootSize5 bytes of loot text, then the two heroes
	/// as dotted texts (hero id and six devices). It is put into CombatSCard for the combat screen,
	/// the listeners (which name the sides) run, then the combat screen opens.
	/// </summary>
	public static void AckCombatDataRst(byte[] data)
	{
		stc_combat_data_t rst = xd_pack.ByteToStruct<stc_combat_data_t>(data, 1);
		int offset = 1 + xd_gameware.getsize<stc_combat_data_t>();

		int combatSize = xd_gameware.getsize<Combat>();
		Combat[] combats = xd_pack.ByteToStructArray<Combat>(data, offset, 12);
		offset += combatSize * 12;

		CombatSCard.byXianShou = 1;
		CombatSCard.sFleets.Clear();
		byte numA = 0;
		byte numD = 0;
		int i = 0;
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

		CombatSCard.byLootSize = rst.byLootSize5;
		CombatSCard.szLootsStr = string.Empty;
		if (rst.byLootSize5 > 0)
		{
			byte[] lootBytes = new byte[rst.byLootSize5];
			Array.Copy(data, offset, lootBytes, 0, rst.byLootSize5);
			CombatSCard.szLootsStr = xd_gameware.BytesToStr(lootBytes);
			offset += rst.byLootSize5;
		}

		CombatSCard.HeroDataA = ReadHero(data, ref offset, rst.byHeroDataASize9);
		CombatSCard.HeroDataD = ReadHero(data, ref offset, rst.byHeroDataDSize10);

		CombatSCard.byNumA = numA;
		CombatSCard.byNumD = numD;
		CombatSCard.wUseItem7 = new int[2];
		CombatSCard.wUseItem7[0] = rst.w1UseItem7;
		CombatSCard.wUseItem7[1] = rst.w2UseItem8;
		CombatSCard.byCannon11 = rst.byCannon11;
		CombatSCard.nCheckSum6 = rst.nCheckSum6;
		CombatSCard.nSeed = rst.nCombatSeed2;
		CombatSCard.byCombatRst = rst.byCombatRst3;
		CombatSCard.Clear();

		if (EventDelegate.IsValid(onCombatDataRst))
		{
			EventDelegate.Execute(onCombatDataRst);
		}

		// then the combat screen plays the fight, as for a replayed one (KillData, MailData)
		M3UICombat frame = M3UI2DParent.CreateDialogFrame<M3UICombat>();
		M3GameTe.TouchProtect(true);
		frame.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		frame.Build();
		frame.Popup(M3UI2DParent.DEPTH_TOP2);
	}

	/// <summary>
	/// One hero text of size bytes at offset (moved past it): the hero id then six devices; null
	/// when there is none.
	/// </summary>
	static CombatHero ReadHero(byte[] data, ref int offset, int size)
	{
		if (size < 1)
		{
			return null;
		}
		byte[] heroBytes = new byte[size];
		Array.Copy(data, offset, heroBytes, 0, size);
		offset += size;
		// The text must hold at least seven numbers.
		int[] v = xd_gameware.load_int_dot(xd_gameware.BytesToStr(heroBytes));
		CombatHero hero = new CombatHero();
		hero.nHeroID = v[0];
		hero.device1 = v[1];
		hero.device2 = v[2];
		hero.device3 = v[3];
		hero.device4 = v[4];
		hero.device5 = v[5];
		hero.device6 = v[6];
		return hero;
	}

	/// <summary>
	/// Adds the loot of a won level fight to the player (and shows it where M3CC_LOOTS does).
	/// </summary>
	public static void SetLootsToBundle_gamelvl(string szLoots)
	{
		if (string.IsNullOrEmpty(szLoots))
		{
			return;
		}
		M3CC_LOOTS.StatsLootToBundle_x2(szLoots);
	}
	#endregion

	/// <summary>
	/// The defending fleet of a level from its table numbers, five a ship: site, ship id, count,
	/// attack, health (the same layout as the alliance boss fleets, M3CC_CHEST.ToSetDefense).
	/// </summary>
	public static SetDefense_gamelvl[] ToSetDefense(ref int[] fleets)
	{
		return M3CC_CHEST.ToSetDefense(ref fleets);
	}
}
