/// <summary>
/// A troop stationed at an alliance building, from a HordeTroop record: the player, the march's
/// combat ID, the building's position and the six fleet slots.
/// </summary>
public class TEHordeTroopSCard
{
	public ulong qwCharID1;
	public string szCharName;
	public ulong qwCombatID3;
	public int PosX;
	public int PosY;
	public TECombatAShip[] TEShip = new TECombatAShip[0];
}
