using System.Collections.Generic;

/// <summary>
/// The rows the fund windows list (fund, level gift or daily recharge ids, lowest first) and
/// whether the player has bought the growth fund.
/// </summary>
public static class M3CC_FUNDIN
{
	public static List<int> IDs_fund = new List<int>();

	/// <summary>
	/// True once the growth fund is bought; FundSData sets it from the server's replies.
	/// </summary>
	public static bool SFundIsStarted = false;

	/// <summary>
	/// The level gift steps are the rows of the level gift table.
	/// </summary>
	public static void CopyLvlupToList()
	{
		CopyKeysToList(mb_fund_sp.level_gift_map.Keys);
	}

	/// <summary>
	/// The daily recharge steps are the rows of the recharge table.
	/// </summary>
	public static void CopyRechargeToList()
	{
		CopyKeysToList(mb_fund_sp.recharge_map.Keys);
	}

	private static void CopyKeysToList(IEnumerable<int> keys)
	{
		IDs_fund.Clear();
		foreach (int nID in keys)
		{
			IDs_fund.Add(nID);
		}
		IDs_fund.Sort();
	}

	/// <summary>
	/// The id at item, or 0 when item is outside the list.
	/// </summary>
	public static int GetFundID(int item)
	{
		if (item < 0 || item >= IDs_fund.Count)
		{
			return 0;
		}
		return IDs_fund[item];
	}
}
