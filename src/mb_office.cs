/// <summary>
/// A kingdom office and the bonuses (percent) it gives.
/// </summary>
public class mb_office
{
	public int nID;
	public string szName;
	public int nResGrowPct;
	public int nResProtectPct;
	public int nBuildPct;
	public int nTechPct;
	public int nShipMadePct;
	public int nAttackPct;
	public int nHealthPct;
	public int nMarchPct;

	public mb_office() { }
}
