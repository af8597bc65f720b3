/// <summary>
/// Kinds of alliance help request (HordeHelpSCard.byType2, and the type asked for in
/// HordeData.ReqOpHordeHelpGot): 0 none, 1 a building upgrade, 2 a research.
/// </summary>
public static class ghordehelp
{
	public const int k_hordehelp_0 = 0;		//!< no kind, the tab's value before one is set
	public const int k_hordehelp_build = 1;	//!< building upgrade
	public const int k_hordehelp_tech = 2;	//!< research
}
