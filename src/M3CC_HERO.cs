/*
 * Holds the client-side hero records and the hero status constants, and builds ID lists for
 * list-based UI. Each Copy method rebuilds one list from the hero map or a config table, and the
 * paired Get method reads an entry by position, returning 0 for any index out of range.
 */
using System.Collections;
/// <summary>
/// Training state per hero: byConfirm3 is 1 while a training waits for confirmation, and proSkill
/// indexes 1 to 4 hold the trained skills.
/// </summary>
public class HeroSCard
{
	public int				heroID;
	public byte				byStatus2;
	public byte				byConfirm3;
	public byte				bySkillNum4;
	public HeroSkill []		proSkill = new HeroSkill[5];
}

/// <summary>
/// Per-hero state from the server: status, absolute jail and reborn deadlines, and eight device
/// slots indexed through SLOT_TO_IDX.
/// </summary>
public class HeroDevSCard
{
	public int			nHeroID;
	public byte			byStatus2;
	public string		szCharName4;
	public int			nJailTimeout5;
	public int			nRebornTimeout6;
	public HeroDev []	pro = new HeroDev[8];
}

public class HeroJailSCard
{
	public ulong		qwCharID1;
	public int			nHeroID2;
	public string		szCharName;
	public int			nJailTimeout5;
	public string heroName;
}

public class M3CC_HERO
{
	public const int k_hero_status_reborn = 100;
	public const int k_hero_status_catch = 99;
	public const int k_hero_status_march = 1;
	public const int k_hero_status_free = 0;

	public static ArrayList s_WithHeroList = new ArrayList();
	public static ArrayList IDs_hero = new ArrayList();
	public static ArrayList IDs_heroicon = new ArrayList();
	public static ArrayList IDs_hero_horde = new ArrayList();
	public static ArrayList IDs_hero_explore = new ArrayList();

	/// <summary>
	/// The order follows the hero map's key enumeration and is not sorted, unlike the other lists.
	/// </summary>
	public static void CopyHeroToList()
	{
		IDs_hero = new ArrayList(HeroSData.s_HeroDevSMap.Keys);
	}
	
	public static int GetHeroID(int item)
	{
		int count = IDs_hero.Count;
		if (item < 0 || item > count - 1) return 0;
		return (int)IDs_hero[item];
	}
	
	/// <summary>
	/// Collects only heroes whose status is free (0).
	/// </summary>
	public static void COMBAT_ToWithList()
	{
		s_WithHeroList.Clear ();
		
		foreach (HeroDevSCard heroSCard in HeroSData.s_HeroDevSMap.Values)
		{
			if (heroSCard.byStatus2==k_hero_status_free)
				s_WithHeroList.Add(heroSCard.nHeroID);
		}
	}
	
	/// <summary>
	/// Keeps entries with open greater than 0, sorted by ID; CopyExploreToList keeps only open
	/// equal to 2.
	/// </summary>
	public static void CopyPortraitToList()
	{
		IDs_heroicon.Clear();
		foreach (mb_explore_hero_app hero_app in mb_explore_sp.explore_hero_app_map.Values)
		{
			if (hero_app.open > 0) IDs_heroicon.Add(hero_app.nID);
		}
		IDs_heroicon.Sort();
	}
	
	public static int GetHeroIcon(int item)
	{
		int count = IDs_heroicon.Count;
		if (item < 0 || item > count - 1) return 0;
		return (int)IDs_heroicon[item];
	}
	
	public static void CopyExploreToList()
	{
		IDs_hero_explore.Clear();
		foreach (mb_explore_hero_app hero_app in mb_explore_sp.explore_hero_app_map.Values)
		{
			if (hero_app.open == 2) IDs_hero_explore.Add(hero_app.nID);
		}
		IDs_hero_explore.Sort();
	}
	
	public static int GetExploreHeroID(int item)
	{
		int count = IDs_hero_explore.Count;
		if (item < 0 || item > count - 1) return 0;
		return (int)IDs_hero_explore[item];
	}
	
	public static void CopyHordeHeroToList()
	{
		IDs_hero_horde.Clear();
		foreach (mb_horde_hero_limit horde_hero in mb_horde_shop_sp.horde_hero_map.Values)
		{
			IDs_hero_horde.Add(horde_hero.nHeroID);
		}
		IDs_hero_horde.Sort();
	}
	
	public static int GetHordeHeroID(int item)
	{
		int count = IDs_hero_horde.Count;
		if (item < 0 || item > count - 1) return 0;
		return (int)IDs_hero_horde[item];
	}
}
