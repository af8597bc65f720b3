/// <summary>
/// The base values of a hero and its device slots.
/// </summary>
public class mb_hero_new
{
	public int nID;
	public int nHit;
	public int nDodge;
	public int nCrit;
	public int nResist;
	public int nAP;
	public int nHP;
	public int nPrimarySlots;
	public int nSecondarySlots;

	public mb_hero_new() { }
}
