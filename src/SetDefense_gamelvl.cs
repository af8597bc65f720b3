/*
 * One level defense entry: position, ship id, health, AP and n.
 */
using UnityEngine;

public class SetDefense_gamelvl  {
	
	public int		byPos;
	public int		nShipID;
	public int		nHealth;
	public int		nAP;
	public int		n;
}; 
