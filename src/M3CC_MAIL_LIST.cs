/*
 * Keeps IDs as a page-filtered, sorted view of MailData.s_MailMap and trims that shared map when a
 * page holds too many mails. CopyMailToList copies every map value into IDs_private, keeps those
 * whose byPageType equals flags, sorts them newest-id first and removes everything past the cap
 * from both IDs and the map. GetMail indexes IDs, so it reflects only the last CopyMailToList
 * call. DeleteAll removes the current view's matching mails from the map and empties IDs.
 */
using System;
using System.Collections.Generic;

public static class M3CC_MAIL_LIST
{
	private static List<ulong> IDs_del = new List<ulong>();

	private static List<MailSCard> IDs_private = new List<MailSCard>();

	public static List<MailSCard> IDs = new List<MailSCard>();

	/// <summary>
	/// Sorts descending by qwMailID1, so ids 7 and 9 come out as 9 then 7. The lowest ids end up at
	/// the tail, which is where the trimming cuts.
	/// </summary>
	public static int MailHighToLowComparer(MailSCard x1, MailSCard y1)
	{
		if (x1.qwMailID1 > y1.qwMailID1)
		{
			return -1;
		}
		if (x1.qwMailID1 < y1.qwMailID1)
		{
			return 1;
		}
		return 0;
	}

	public static void CopyMailToList(int flags)
	{
		M3CC_MAIL_LIST.IDs_private.Clear();
		Dictionary<ulong, MailSCard>.Enumerator enumerator = MailData.s_MailMap.GetEnumerator();
		while (enumerator.MoveNext())
		{
			M3CC_MAIL_LIST.IDs_private.Add(enumerator.Current.Value);
		}
		M3CC_MAIL_LIST.IDs.Clear();
		int count = M3CC_MAIL_LIST.IDs_private.Count;
		for (int i = 0; i < count; i++)
		{
			MailSCard mailSCard = M3CC_MAIL_LIST.IDs_private[i];
			if ((int)mailSCard.byPageType == flags)
			{
				M3CC_MAIL_LIST.IDs.Add(mailSCard);
			}
		}
		int maxCount = (int)xd_gameware.GetCmndef(61, 100f);
		// Page type 5 reads its cap from a different GetCmndef entry.
		if (flags == 5)
		{
			maxCount = (int)xd_gameware.GetCmndef(62, 10f);
		}
		if (M3CC_MAIL_LIST.IDs.Count > 0)
		{
			M3CC_MAIL_LIST.IDs.Sort(new Comparison<MailSCard>(M3CC_MAIL_LIST.MailHighToLowComparer));
			M3CC_MAIL_LIST.IDs_del.Clear();
			int total = M3CC_MAIL_LIST.IDs.Count;
			// With 105 mails and a cap of 100, overflow is 5, and indices 100 to 104 are removed.
			// With a cap of 0, every mail on the page is removed.
			int overflow = total - maxCount;
			if (overflow > 0)
			{
				int start = total - overflow;
				for (int j = start; j < total; j++)
				{
					MailSCard removedMail = M3CC_MAIL_LIST.IDs[j];
					M3CC_MAIL_LIST.IDs_del.Add(removedMail.qwMailID1);
				}
				M3CC_MAIL_LIST.IDs.RemoveRange(start, overflow);
				// IDs_del was cleared before the trim, so it holds exactly overflow ids in the
				// same order.
				for (int k = 0; k < overflow; k++)
				{
					ulong key = M3CC_MAIL_LIST.IDs_del[k];
					if (MailData.s_MailMap.ContainsKey(key))
					{
						MailData.s_MailMap.Remove(key);
					}
				}
			}
		}
	}

	public static MailSCard GetMail(int item)
	{
		int count = M3CC_MAIL_LIST.IDs.Count;
		// Any index outside 0..count-1, including any index on an empty list, yields null.
		if (item < 0 || item > count - 1)
		{
			return null;
		}
		return M3CC_MAIL_LIST.IDs[item];
	}

	public static void DeleteAll(int byPageType)
	{
		List<MailSCard> mails = M3CC_MAIL_LIST.IDs;
		int count = mails.Count;
		for (int i = 0; i < count; i++)
		{
			MailSCard mailSCard = mails[i];
			if (mailSCard.byPageType == (byte)byPageType && MailData.s_MailMap.ContainsKey(mailSCard.qwMailID1))
			{
				MailData.s_MailMap.Remove(mailSCard.qwMailID1);
			}
		}
		// IDs is emptied even when some of its mails had a different byPageType and stayed in the
		// map.
		M3CC_MAIL_LIST.IDs.Clear();
	}
}
