/*
 * Builds the order of tech ids for the tech list. CopyTechToList first lists every tech from
 * mb.tech_limit_map by unlock grade. It then moves each tech that has a record in
 * TechData.s_TechTeMap to the front and stores that record's id in TechUpMap. GetTechID reads the
 * result by row and returns 0 for rows out of range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class M3CC_TECH_LIST
{
	public static int ccTechLevel = 0;

	public static List<int> IDs = new List<int>();

	public static Dictionary<int, ulong> TechUpMap = new Dictionary<int, ulong>(10);

	private static List<mb_tech_limit> IDs_locked = new List<mb_tech_limit>(10);

	public static void CopyTechToList()
	{
		M3CC_TECH_LIST.ccTechLevel = TechData.getTechCenterLevel();
		M3CC_TECH_LIST.IDs_locked.Clear();
		Dictionary<int, mb_tech_limit>.Enumerator enumerator = mb.tech_limit_map.GetEnumerator();
		while (enumerator.MoveNext())
		{
			M3CC_TECH_LIST.IDs_locked.Add(enumerator.Current.Value);
		}
		// List.Sort is not stable, so techs with equal unlock grades may come out in any order.
		M3CC_TECH_LIST.IDs_locked.Sort(new M3CC_TECH_LIST.UnlockLowToHighComparer());
		M3CC_TECH_LIST.IDs.Clear();
		int count = M3CC_TECH_LIST.IDs_locked.Count;
		for (int i = 0; i < count; i++)
		{
			mb_tech_limit mb_tech_limit = M3CC_TECH_LIST.IDs_locked[i];
			M3CC_TECH_LIST.IDs.Add(mb_tech_limit.nID);
		}
		SharedList<TETech> list = SharedList<TETech>.GetList();
		Dictionary<ulong, TETech>.Enumerator enumerator2 = TechData.s_TechTeMap.GetEnumerator();
		while (enumerator2.MoveNext())
		{
			list.Add(enumerator2.Current.Value);
		}
		list.Sort(new SharedList<TETech>.CompareFunc(UpgradeUnlockHighToLowComparer));
		M3CC_TECH_LIST.TechUpMap.Clear();
		count = list.Count;
		for (int i = 0; i < count; i++)
		{
			TETech tETech = list[i];
			M3CC_TECH_LIST.IDs.Remove((int)tETech.nTechID2);
			// Each insert goes to the front, so the last record in sorted order ends up first. The
			// head of the list therefore runs byTEType5 from low to high, then qwID1 from low to
			// high.
			M3CC_TECH_LIST.IDs.Insert(0, (int)tETech.nTechID2);
			// Dictionary.Add throws on a repeated key, so two records for one tech id would throw
			// here.
			M3CC_TECH_LIST.TechUpMap.Add((int)tETech.nTechID2, tETech.qwID1);
		}
		SharedList<TETech>.PutList(list);
	}

	public static int GetTechID(int item)
	{
		int count = M3CC_TECH_LIST.IDs.Count;
		if (item < 0 || item >= count)
		{
			return 0;
		}
		return M3CC_TECH_LIST.IDs[item];
	}

	public static int UpgradeUnlockHighToLowComparer(TETech x1, TETech y1)
	{
		if (y1.byTEType5 == x1.byTEType5)
		{
			// The ulong difference wraps when y is the smaller id, and the int cast keeps its low
			// 32 bits, so y being 3 below x gives -3.
			return (int)(y1.qwID1 - x1.qwID1);
		}
		return (int)(y1.byTEType5 - x1.byTEType5);
	}

	private class UnlockLowToHighComparer : IComparer<mb_tech_limit>
	{
		public int Compare(mb_tech_limit x1, mb_tech_limit y1)
		{
			return x1.nUnlockGrade - y1.nUnlockGrade;
		}
	}
}
