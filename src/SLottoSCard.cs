/// <summary>
/// The player's lottery and daily sign-in state. Static like SExplorSCard, so the whole client
/// shares one copy. byLotFree3, byLotAdv4 and wLotAct6 count today's draws of each pool, as in
/// stc_char_lotget_rst_t. wSignin7 counts the days signed in; byBoonCurID is today's sign-in reward
/// and byGot 1 once it is claimed, byBoonNextID tomorrow's. bySignin7d, bySignin15d and bySignin26d
/// are 1 once the bonus for 7, 15 and 26 days is claimed.
/// </summary>
public static class SLottoSCard
{
	public static byte byLotFree3;
	public static byte byLotAdv4;
	public static ushort wLotAct6;
	public static ushort wSignin7;
	public static byte byBoonCurID;
	public static byte byBoonNextID;
	public static byte byGot;
	public static byte bySignin7d;
	public static byte bySignin15d;
	public static byte bySignin26d;

	/// <summary>
	/// True while a sign-in reward can be claimed: today's (once the sign-in state has arrived and
	/// named one), or a day-count bonus whose count is reached (more than 6, 14 or 25 days, as
	/// M3BoonItem shows them) and not yet claimed.
	/// </summary>
	public static bool CanGot()
	{
		if (byBoonCurID > 0 && byGot == 0)
		{
			return true;
		}
		if (wSignin7 > 6 && bySignin7d == 0)
		{
			return true;
		}
		if (wSignin7 > 14 && bySignin15d == 0)
		{
			return true;
		}
		if (wSignin7 > 25 && bySignin26d == 0)
		{
			return true;
		}
		return false;
	}
}
