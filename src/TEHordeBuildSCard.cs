/// <summary>
/// A march of the player's on an alliance building (building, raiding or mining it), built from a
/// TEHordeBuild record or locally when the march is sent. nTimeout7 is the absolute end time and
/// nTotalTime8 the whole duration. TEShip holds the six fleet slots, heroData the hero ID followed
/// by its items (empty without a hero), and FarmData the resources carried, indexed by resource
/// type 1 to 5.
/// </summary>
public class TEHordeBuildSCard
{
	public ulong qwID1;
	public ulong qwCombatID3;
	public int wPosX4;
	public int wPosY5;
	public int byStatus6;
	public int nTimeout7;
	public int nTotalTime8;
	public int byPos9;
	public int byLevel10;
	public int byBuildID;
	public int byCombatType;
	public int nTruckNum;
	public string szName;
	public TECombatAShip[] TEShip = new TECombatAShip[0];
	public int[] heroData = new int[0];
	public int[] FarmData = new int[6];
}
