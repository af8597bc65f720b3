/// <summary>
/// One level of an alliance building; keyed by mb.LvAndIDToInt32(nID, nLevel). Power and MemberNum
/// are the building's two values (a fortress: the power and members it needs; a farm: its capacity
/// and hourly yield); nLevel is the fortress level it needs; nBuffID the buff a cannon gives.
/// </summary>
public class mb_horde_build
{
	public int nID;
	public int nLevel;
	public int Power;
	public int MemberNum;
	public int nBuffID;

	public mb_horde_build() { }
}
