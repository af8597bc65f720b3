/*
 * Holds one arena entry: its id, player id, name and level.
 */
using UnityEngine;

public class ArenaSCard
{
	public int nID1 = 0;				// ID
	public ulong qwChaID2 = 0;			// player id
	public string szName3;
	public int byLevel5 = 0;
}
