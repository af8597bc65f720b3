/// <summary>
/// A hero of the alliance shop: its price in cups and the alliance level it needs.
/// </summary>
public class mb_horde_hero_limit
{
	public int nHeroID;
	public int nCostCups;
	public int nLimitLevel;

	public mb_horde_hero_limit() { }
}
