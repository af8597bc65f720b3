using System.Collections.Generic;

/// <summary>
/// The player's own alliance as the last reply described it (HordeData fills it from a Horde
/// record, HordePush keeps it current from the pushes). qwHordeID1 is 0 while the player has no
/// alliance. Like OtherHorde, byNum and byLevel are int here; the flag and impeach values stay
/// bytes as in Horde.
/// </summary>
public static class HordeAnnounce
{
	public static ulong qwHordeID1;
	public static int byLevel;
	public static string szName = string.Empty;
	public static string szLeaderName = string.Empty;
	public static string szNick = string.Empty;
	public static int byNum;
	public static int nPower;
	/// <summary>
	/// The player's own contribution to the alliance.
	/// </summary>
	public static int MyGongXianZhi;
	/// <summary>
	/// The player's post: 1 the leader, 2 an officer (HordePush's post names).
	/// </summary>
	public static byte myJob;
	public static string szAnnounce = string.Empty;
	public static string szIntro = string.Empty;
	public static byte byIconColor;
	public static byte byIconShape;
	public static byte byIconPat;
	/// <summary>
	/// 1 when anyone may join without approval.
	/// </summary>
	public static byte byOpen;
	public static byte byImpeachMax;
	public static byte byImpeachNum;
	/// <summary>
	/// 1 once the player has voted to impeach the leader.
	/// </summary>
	public static byte byImpeachSelf;
	public static int nLeaderLastLoginTime22;

	/// <summary>
	/// The officers (post 2) among the members, by character id; the member list's first page
	/// rebuilds it and leaving members are taken out.
	/// </summary>
	public static List<ulong> IDs_boss = new List<ulong>();

	/// <summary>
	/// Forgets what was learnt of the alliance's members and of the player's standing in it (the
	/// officers, post, contribution and impeach state), for the alliance joined, created or left;
	/// the next alliance reply fills them again. Name, leader and announcement are set by the
	/// callers themselves.
	/// </summary>
	public static void CleanUp()
	{
		IDs_boss.Clear();
		myJob = 0;
		MyGongXianZhi = 0;
		byImpeachMax = 0;
		byImpeachNum = 0;
		byImpeachSelf = 0;
		nLeaderLastLoginTime22 = 0;
	}

	/// <summary>
	/// True when szHordeName is the player's alliance; an empty name or no alliance never matches.
	/// </summary>
	public static bool isSameHorde(string szHordeName)
	{
		if (qwHordeID1 == 0 || string.IsNullOrEmpty(szHordeName))
		{
			return false;
		}
		return string.Compare(szHordeName, szName) == 0;
	}

	/// <summary>
	/// True when name is the leader of the player's alliance.
	/// </summary>
	public static bool isHordeLeader(string name)
	{
		if (qwHordeID1 == 0 || string.IsNullOrEmpty(name))
		{
			return false;
		}
		return string.Compare(name, szLeaderName) == 0;
	}

	/// <summary>
	/// A member joined: one more member, and the alliance's power grows by the newcomer's.
	/// </summary>
	public static void DoJoinMan(HordeMan msg)
	{
		byNum += 1;
		nPower += msg.nPower6;
		M3UIHorde.StatsHordeAnnounce_now();
	}

	/// <summary>
	/// A member left or was kicked: one member less. iListID is the member's place in the server's
	/// member list, which the member maps no longer need once HordePush has removed the member.
	/// </summary>
	public static void DoKickMan(int iListID)
	{
		byNum = System.Math.Max(0, byNum - 1);
		M3UIHorde.StatsHordeAnnounce_now();
	}
}
