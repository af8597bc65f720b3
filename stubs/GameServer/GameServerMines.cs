// Stand-in for the game's servers: what a character's resource buildings make, as the client counts
// it on its screen (RESOURCE_GrowTe and M3InfoBar.GameTe_callback).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// When the character's resources were last grown (GameServer.Now() seconds, a whole number of
/// the client's growth ticks after its creation).
/// </summary>
public partial class GameServerChar
{
	public uint nGrownAt = GameServer.Now();
}

public static partial class GameServerWorld
{
	const int k_growsecs = 60;	//!< a growth tick, as the client's (M3GameTe.ToStatsMineTe)

	//! The resources' names in CharData's fields, in the order of Resources.
	static readonly string[] k_resources = { "Metal", "Oil", "Silicon", "Uranium", "Gold" };

	/// <summary>
	/// Grows the character's resources (under m_lock) by each growth tick since the last count, as
	/// the client's tick grows them (M3IB_MineGrowOnMetal...): a resource below its capacity gains
	/// the res rows of its buildings and of the command center (M3IB_StatsGrowPoint), more by the
	/// percents of its tech (15 to 19), its campaign buff, a running boost of it, the VIP row and the
	/// office, up to its capacity: the build rows of the same buildings and of the storages
	/// (getStorageCapacity), more by the percents of tech 25 and the office (BUFF_Capacity). The
	/// fortress adds no percent, as the client has it (M3CC_FORTRESS).
	/// </summary>
	static void Grow(GameServerChar ch)
	{
		uint now = GameServer.Now();
		long ticks = (now - (long)ch.nGrownAt) / k_growsecs;
		if (ticks <= 0)
		{
			return;
		}
		ch.nGrownAt += (uint)(ticks * k_growsecs);
		List<Build> cc = ch.builds.FindAll(x => x.byBuildID1 == (int)BUILD_ID.eCommandCenter && x.byPos2 == 1);
		List<Build> stores = ch.builds.FindAll(x => x.byBuildID1 == (int)BUILD_ID.ePortDepot && x.byPos2 < 3);
		mb_office office = (mb_office)Row(mb_kingwar_sp.office_map, ch.data.byOffice113) ?? new mb_office();
		Dictionary<string, FieldInfo> fields = Stems(typeof(CharData));
		long[] have = Resources(ch);
		for (int i = 0; i < have.Length; ++i)
		{
			// a resource's ID is its buildings' (metal 1 ... uranium 4, gold 5)
			List<Build> makers = ch.builds.FindAll(x => x.byBuildID1 == i + 1);
			makers.AddRange(cc);
			int grow = makers.Sum(b => Row(mb.res_map, mb.PosAndIDToU16(b.byBuildID1, b.byLevel3)) is mb_res r ? r.nVal : 0);
			makers.AddRange(stores);
			int cap = makers.Sum(b => Row(mb.build_map, mb.PosAndIDToU16(b.byBuildID1, b.byLevel3)) is mb_build r ? r.nCapacity : 0);
			uint end;
			int boost = ch.boostEnds.TryGetValue("n" + k_resources[i] + "GrowTe", out end) && now < end ? (ushort)fields["w" + k_resources[i] + "Grow"].GetValue(ch.data) : 0;
			int pct = TechUpVal(ch, 15 + i) + (byte)fields["byGameLvlBuff" + k_resources[i]].GetValue(ch.data) + boost + Vip(ch).nResGrowUp + office.nResGrowPct;
			cap += (int)Math.Floor(cap * ((TechUpVal(ch, 25) + office.nResProtectPct) * 0.01f));
			if (have[i] < cap)
			{
				have[i] = Math.Min(cap, have[i] + (grow + (int)Math.Floor(grow * (pct * 0.01f))) * ticks);
			}
		}
		SetResources(ch, have);
	}

	//! The percent of the tech row of the character's level of that tech (M3CC_TECH.CopyToMineGrow).
	static int TechUpVal(GameServerChar ch, int tech)
	{
		byte level;
		ch.techs.TryGetValue(tech, out level);
		return Row(mb.tech_map, mb.PosAndIDToU16(tech, level)) is mb_tech row ? row.nUpVal : 0;
	}
}
