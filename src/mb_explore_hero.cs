/// <summary>
/// The highest values a hero reaches (table "explore_hero").
/// </summary>
public class mb_explore_hero
{
	public int nID;
	public int Weapon_Max;
	public int Heat_Max;
	public int EMP_Max;
	public int Bomb_Max;

	public mb_explore_hero() { }
}
