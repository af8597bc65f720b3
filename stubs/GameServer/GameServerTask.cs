// Stand-in for the game's servers: a character's tasks, from the game's task table (mb.task_map,
// read as the client reads it): the lists of each kind, finishing one with its reward, the daily
// task's counts and the started daily's progress.
using System;
using System.Collections.Generic;

/// <summary>
/// The daily task's counts of a character (the tasks themselves are in tasks).
/// </summary>
public partial class GameServerChar
{
	public int nDailyDoneTimes;		//!< daily tasks finished since the last reset
	public int nDailyResetTimes;	//!< resets of the daily count bought
	public int nDailyTaskVal;		//!< the started daily task's count toward its condition
}

public static partial class GameServerWorld
{
	//! A task the character has: one of the table's tasks of its kind, not finished yet.
	static List<mb_task> TasksOf(GameServerChar ch, int byType)
	{
		List<mb_task> all = new List<mb_task>();
		foreach (mb_task t in mb.task_map.Values)
		{
			if (t.nType == byType && !(ch.tasks.ContainsKey(t.nID) && ch.tasks[t.nID] == GameServerChar.k_task_done))
			{
				all.Add(t);
			}
		}
		all.Sort((a, b) => a.nSortVal != b.nSortVal ? a.nSortVal.CompareTo(b.nSortVal) : a.nID.CompareTo(b.nID));
		return all;
	}

	/// <summary>
	/// cts_task_recv: the tasks of that kind, at most byNum3 (all when 0), one int a task after the
	/// reply; for the dailies also the one begun and the counts. byFlush4 1 buys a new list of
	/// dailies, 2 a reset of the daily count, paid in gems (cmndef 49 and 50; rst 1 and 2 tell the
	/// client to take them too).
	/// </summary>
	static void TaskList(GameServerChar ch, cts_task_recv_t req, object reply, List<byte[]> extra)
	{
		if (req.byType2 == (byte)cts_task_recv_t.type.type_daily && req.byFlush4 != 0)
		{
			int cost = (int)xd_gameware.GetCmndef(req.byFlush4 == (byte)cts_task_recv_t.flush.flush_reset ? 50 : 49);
			if (req.byFlush4 == (byte)cts_task_recv_t.flush.flush_reset && ch.nDailyResetTimes >= (int)xd_gameware.GetCmndef(51, 5))
			{
				SetField(reply, "byRst", -3);
			}
			else if (ch.data.nGem13 < cost)
			{
				SetField(reply, "byRst", -2);
			}
			else
			{
				ch.data.nGem13 -= (uint)cost;
				SetField(reply, "byRst", req.byFlush4);
				if (req.byFlush4 == (byte)cts_task_recv_t.flush.flush_reset)
				{
					// the daily tasks finished come back
					++ch.nDailyResetTimes;
					ch.nDailyDoneTimes = 0;
					foreach (mb_task t in mb.task_map.Values)
					{
						if (t.nType == req.byType2)
						{
							ch.tasks.Remove(t.nID);
						}
					}
				}
			}
		}
		List<mb_task> tasks = TasksOf(ch, req.byType2);
		int n = Math.Min(req.byNum3 > 0 ? req.byNum3 : 255, tasks.Count);
		for (int i = 0; i < n; ++i)
		{
			extra.Add(BitConverter.GetBytes(tasks[i].nID));
		}
		SetField(reply, "byNum", n);
		SetField(reply, "nDailyTaskID", StartedDaily(ch));
		SetField(reply, "byDailyTaskVal", ch.nDailyTaskVal);
		SetField(reply, "byDailyDoneTimes", ch.nDailyDoneTimes);
		SetField(reply, "byDailyResetTimes", ch.nDailyResetTimes);
	}

	//! The daily task begun, 0 for none.
	static int StartedDaily(GameServerChar ch)
	{
		int started = 0;
		foreach (KeyValuePair<int, byte> t in ch.tasks)
		{
			if (t.Value == GameServerChar.k_task_started)
			{
				started = t.Key;
			}
		}
		return started;
	}

	/// <summary>
	/// A timer's end of that stc_char_dealte type (and fight's kind) that the started daily's first
	/// condition counts, as the client checks it (M3CC_MISSION.IsDealteInCondits), counts one more,
	/// up to the condition's count.
	/// </summary>
	static void CountDaily(GameServerChar ch, int nType, byte byCombatType)
	{
		mb_task t;
		if (mb.task_map.TryGetValue(StartedDaily(ch), out t) && M3CC_MISSION.IsDealteInCondits(t.doneConditions[0], nType, byCombatType))
		{
			ch.nDailyTaskVal = Math.Min(ch.nDailyTaskVal + 1, t.doneConditions[1]);
		}
	}

	/// <summary>
	/// cts_task_fin: a task the character has is finished and its reward given, as the client
	/// gives it (MissionData.AckGetAwardToBundle); byGem3 1 pays the daily task's gems instead of
	/// its conditions (cmndef 48 a unit of its first condition), else the started daily needs its
	/// count.
	/// </summary>
	static void TaskFin(GameServerChar ch, cts_task_fin_t req, object reply)
	{
		mb_task t;
		if (!mb.task_map.TryGetValue(req.nTaskID2, out t))
		{
			SetField(reply, "byRst", -2);
			return;
		}
		int gems = req.byGem3 == 0 || t.doneConditions.Length < 2 ? 0 : (int)xd_gameware.GetCmndef(48) * t.doneConditions[1];
		bool uncounted = t.nType == (int)cts_task_recv_t.type.type_daily && req.byGem3 == 0 && !(t.nID == StartedDaily(ch) && ch.nDailyTaskVal >= t.doneConditions[1]);
		if (!TasksOf(ch, t.nType).Contains(t) || ch.data.nGem13 < gems || uncounted)
		{
			SetField(reply, "byRst", -1);
			return;
		}
		if (ch.tasks.ContainsKey(t.nID) && ch.tasks[t.nID] == GameServerChar.k_task_started)
		{
			ch.nDailyDoneTimes = Math.Min(ch.nDailyDoneTimes + 1, (int)xd_gameware.GetCmndef(30, 5));
		}
		ch.tasks[t.nID] = GameServerChar.k_task_done;
		ch.data.nGem13 = ch.data.nGem13 - (uint)gems + (uint)t.giveGem;
		ch.data.wHonor11 += (ushort)t.giveHonor;
		ch.data.nGold14 += (uint)t.giveGold;
		ch.data.nMetal15 += (uint)t.giveMetal;
		ch.data.nOil16 += (uint)t.giveOil;
		ch.data.nSilicon17 += (uint)t.giveSilicon;
		ch.data.nUranium18 += (uint)t.giveUnranium;
		ch.data.nExp4 += (uint)t.giveExp;
		for (int i = 0; i + 1 < t.giveShip.Length; i += 2)
		{
			ch.AddShips((ushort)t.giveShip[i], t.giveShip[i + 1]);
		}
		for (int i = 0; i + 1 < t.giveItem.Length; i += 2)
		{
			ch.AddItems(t.giveItem[i], t.giveItem[i + 1]);
		}
	}

	/// <summary>
	/// cts_task_done: the tasks finished (byMode 1, the whole list), one int a task after the reply.
	/// </summary>
	static void TasksDone(GameServerChar ch, object reply, List<byte[]> extra)
	{
		int n = 0;
		foreach (KeyValuePair<int, byte> t in ch.tasks)
		{
			if (t.Value == GameServerChar.k_task_done)
			{
				extra.Add(BitConverter.GetBytes(t.Key));
				++n;
			}
		}
		SetField(reply, "wNum", n);
	}
}
