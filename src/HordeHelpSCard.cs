/// <summary>
/// A request for alliance help, from a HordeHelp record. byType2 is ghordehelp.k_hordehelp_build or
/// _tech, nID4 the building or tech it speeds up and nData5 its level. nTime3 is the absolute end
/// time of the task, and szFrom the player asking.
/// </summary>
public class HordeHelpSCard
{
	public ulong qwID1;
	public byte byType2;
	public int nTime3;
	public int nID4;
	public int nData5;
	public string szFrom;
}
