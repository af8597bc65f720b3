/// <summary>
/// A side's hero in a combat replay: the hero ID and the items in its six device slots, read from
/// the hero text that follows the combat data.
/// </summary>
public class CombatHero
{
	public int nHeroID;
	public int device1;
	public int device2;
	public int device3;
	public int device4;
	public int device5;
	public int device6;
}
