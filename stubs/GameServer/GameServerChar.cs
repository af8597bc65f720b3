// Stand-in for the game's servers: the little a character keeps between its requests.
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One character of an account in one world: its CharData (sent on every load, changed in place
/// by the requests that set something in it), its buildings, ships, items, techs, tasks, mails,
/// running timers and bookmarks.
/// Tests may read and set all of it.
/// </summary>
public partial class GameServerChar
{
	public ulong qwCharID;
	public string szName;
	public string szAcct;
	public int nWorldID;
	public CharData data;
	public string szHordeName = string.Empty;
	public List<Build> builds = new List<Build>();
	public SortedDictionary<ushort, int> ships = new SortedDictionary<ushort, int>();	//!< ship ID: count
	public SortedDictionary<int, int> items = new SortedDictionary<int, int>();		//!< item ID: count
	public SortedDictionary<int, byte> techs = new SortedDictionary<int, byte>();		//!< tech ID: level
	public SortedDictionary<int, byte> tasks = new SortedDictionary<int, byte>();		//!< task ID: k_task_started or k_task_done
	public List<GameServerMail> mails = new List<GameServerMail>();
	public List<GameServerTimer> timers = new List<GameServerTimer>();
	public List<KeyValuePair<byte, Collect>> collects = new List<KeyValuePair<byte, Collect>>();	//!< the map's bookmarks, by list (1 own, 2 alliance)
	public uint nEnergyAt;		//!< when the next energy point comes (GameServer.Now() seconds), 0 at full

	public const byte k_task_started = 1;
	public const byte k_task_done = 2;

	public GameServerChar(ulong id, string name, string acct, int world, byte icon)
	{
		qwCharID = id;
		szName = name;
		szAcct = acct;
		nWorldID = world;
		data = new CharData();
		data.byLevel3 = 1;
		data.byIcon80 = icon;
		data.byIconCreate114 = icon;
		// no campaign stage cleared yet (the stages count from 10001, the stone stages from 14001, as
		// M3CC_MISSION and M3CheckPoint number them), and its energy full
		data.nGameLvl62 = 10000;
		data.nGameLvlStone97 = 14000;
		data.byEnergy5 = data.byEnergyRT63 = 30;
		// a place of its own on the world map, from its ID
		data.wPosX1 = (ushort)(id * 7 % 500);
		data.wPosY2 = (ushort)(id * 13 % 500);
	}

	/// <summary>
	/// Puts the building at its site at that level (a new one or the one already there). Sites are
	/// numbered per kind of building (the client keys them by building and site), so buildings
	/// of different kinds may share a site number.
	/// </summary>
	public void SetBuild(byte byBuildID, byte byPos, byte byLevel)
	{
		Build b = new Build();
		b.byBuildID1 = byBuildID;
		b.byPos2 = byPos;
		b.byLevel3 = byLevel;
		int i = builds.FindIndex(x => x.byPos2 == byPos && x.byBuildID1 == byBuildID);
		if (i >= 0)
		{
			builds[i] = b;
		}
		else
		{
			builds.Add(b);
		}
	}

	/// <summary>
	/// Takes the building off its site; false when there was none.
	/// </summary>
	public bool DelBuild(byte byBuildID, byte byPos)
	{
		return builds.RemoveAll(x => x.byPos2 == byPos && x.byBuildID1 == byBuildID) > 0;
	}

	/// <summary>
	/// Sets a tech's level, in CharData too for the techs it holds (TechSCard ids, see CharData).
	/// </summary>
	public void SetTech(int nTechID, byte byLevel)
	{
		techs[nTechID] = byLevel;
		switch (nTechID)
		{
		case 1: data.byTechZLAttack45 = byLevel; break;
		case 2: data.byTechZLLife46 = byLevel; break;
		case 3: data.byTechQTAttack47 = byLevel; break;
		case 4: data.byTechQTLife48 = byLevel; break;
		case 5: data.byTechXYAttack49 = byLevel; break;
		case 6: data.byTechXYLife50 = byLevel; break;
		case 7: data.byTechHMAttack51 = byLevel; break;
		case 8: data.byTechHMLife52 = byLevel; break;
		case 15: data.byTechMetalGrow53 = byLevel; break;
		case 16: data.byTechOilGrow54 = byLevel; break;
		case 17: data.byTechSiliconGrow55 = byLevel; break;
		case 18: data.byTechUraniumGrow56 = byLevel; break;
		case 19: data.byTechGoldGrow57 = byLevel; break;
		case 20: data.byTechCombatExp58 = byLevel; break;
		case 22: data.byTechMoveSpeed59 = byLevel; break;
		case 23: data.byTechBuildSpeed60 = byLevel; break;
		case 25: data.byTechResGrow61 = byLevel; break;
		case 26: data.byTechMadeSpeed98 = byLevel; break;
		case 27: data.byTechJJAttack126 = byLevel; break;
		case 28: data.byTechJJLife127 = byLevel; break;
		}
	}

	public void AddShips(ushort wShipID, int n)
	{
		int have;
		ships.TryGetValue(wShipID, out have);
		ships[wShipID] = have + n;
	}

	public void AddItems(int nItemID, int n)
	{
		int have;
		items.TryGetValue(nItemID, out have);
		have += n;
		if (have > 0)
		{
			items[nItemID] = have;
		}
		else
		{
			items.Remove(nItemID);
		}
	}

	/// <summary>
	/// What a new character starts with: gems, and as much of each resource (gold, metal, oil,
	/// silicon, uranium).
	/// </summary>
	public void SetStock(uint nGems, uint nResources)
	{
		data.nGem13 = nGems;
		data.nGold14 = nResources;
		data.nMetal15 = nResources;
		data.nOil16 = nResources;
		data.nSilicon17 = nResources;
		data.nUranium18 = nResources;
	}

	/// <summary>
	/// What a new character holds when made, beside its stock: the command center at level 1, which the tutorial's
	/// first steps upgrade and which opens the shipyard, one hero for its hero step, the hero table's first (nothing
	/// in the code or the tables names another), and one x30 speed-up, which the tutorial's ship steps want before
	/// they build the first ships and speed them up (GuideMakeship; without it they build none).
	/// </summary>
	public void SetStart()
	{
		SetBuild((byte)BUILD_ID.eCommandCenter, 1, 1);
		heroes.Add(mb_explore_sp.explore_hero_app_map.Keys.First());
		AddItems(M3CC_UID.ITEM_ACCEL_X30, 1);
	}

	/// <summary>
	/// A push notice switched on (1) or off (0), by its type as cts_char_apns_t names it: 1 made,
	/// 2 attacked, 3 gifts (the allies' gifts).
	/// </summary>
	public void SetApns(byte byType, byte byOpen)
	{
		switch (byType)
		{
		case 1: data.byApnsMade102 = byOpen; break;
		case 2: data.byApnsCombat103 = byOpen; break;
		case 3: data.byGift116 = byOpen; break;
		}
	}

	/// <summary>
	/// The energy that comes back as the client counts it (M3GameTe.EnergyTe_callback): below byEnergy5, one point
	/// each cmndef 33 seconds, the first that long after it fell below; nEnergyLastTick6 holds the seconds to the next.
	/// </summary>
	public void Regain()
	{
		uint now = GameServer.Now();
		uint every = (uint)xd_gameware.GetCmndef(33, 300);
		if (nEnergyAt == 0)
		{
			nEnergyAt = now + every;
		}
		while (data.byEnergyRT63 < data.byEnergy5 && nEnergyAt <= now)
		{
			data.byEnergyRT63++;
			nEnergyAt += every;
		}
		if (data.byEnergyRT63 >= data.byEnergy5)
		{
			nEnergyAt = 0;
		}
		data.nEnergyLastTick6 = nEnergyAt == 0 ? 0 : nEnergyAt - now;
	}

	public int ItemCount(int nItemID)
	{
		int have;
		items.TryGetValue(nItemID, out have);
		return have;
	}
}
