/*
 * Copies the values of AssistData.s_TEAssistDMap into a list so the assist window can address rows
 * by index. The copy changes only when CopyAssistToList or Clear runs, and GetTE returns null for
 * any index outside it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class M3CC_ASSIST
{
	static List<TEAssistSCard> IDs_d;

	public M3CC_ASSIST()
	{
	}

	static M3CC_ASSIST()
	{
		IDs_d = new List<TEAssistSCard>(8);
	}

	public static void CopyAssistToList()
	{
		IDs_d.Clear();
		Dictionary<UInt64, TEAssistSCard>.Enumerator enumerator = AssistData.s_TEAssistDMap.GetEnumerator();
		while (enumerator.MoveNext())
		{
			IDs_d.Add(enumerator.Current.Value);
		}
	}

	public static int GetMAX()
	{
		return IDs_d.Count;
	}

	public static TEAssistSCard GetTE(int item)
	{
		int num = IDs_d.Count;
		if (item < 0 || item > num - 1)
		{
			return null;
		}
		return IDs_d[item];
	}

	public static void Clear()
	{
		IDs_d.Clear();
	}
}
