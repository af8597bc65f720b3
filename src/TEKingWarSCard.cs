/*
 * Plain data record holding ids, map position, status, timing, type, counts, hero pairs and ships;
 * heroData starts empty and TEShip starts null.
 */
using UnityEngine;

public class TEKingWarSCard{
	public ulong qwID1;
	public ulong qwResID2;
	public ulong qwCombatID3;
	public int wPosX4;
	public int wPosY5;//sbyte
	public int byStatus6;//byte
	public int nTimeout7;
	public int nTotalTime8;
	public int byType9;
	public int nTruckNum;//byte
	public int[] heroData = new int[0]; //max 8*2
	public TECombatAShip[] TEShip; //max 8
	public string szName;
}
