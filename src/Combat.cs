/// <summary>
/// One fleet slot of a combat as the server sends it: twelve of these, slots 0 to 5 the attacker
/// and 6 to 11 the defender, follow CombatLogData or fill a combat mail's data. A class, because
/// CombatSim keeps each one in its CombatFleet and lowers nLife6, nAttack5 and wNum2 in place as
/// the fight runs; wNumInit13 keeps the count at the start. Position 15 is not read by the client
/// and has no field here.
/// </summary>
public class Combat
{
	public ushort		wShipID1;					//!< ship template ID, 0 for an empty slot
	public ushort		wNum2;						//!< ship count
	public byte		byType3;					//!< ship type
	public byte		bySlot4;					//!< slot, 1 to 6
	public uint		nAttack5;					//!< attack
	public int		nLife6;						//!< hit points
	public byte		byHit7;						//!< hit, in percent
	public byte		byDodge8;					//!< dodge, in percent
	public byte		byCrit9;					//!< crit, in percent
	public byte		byResist10;					//!< resist, in percent
	public byte		byDmg11;					//!< damage bonus, in percent
	public byte		byAntiDmg12;				//!< damage reduction, in percent
	public ushort		wNumInit13;					//!< ship count at the start
	public byte		byDoubleAttack14;			//!< chance of a second attack, in percent
	public int		nBuff16;					//!< buffs shown, one bit each for buffs 0 to 11
	public ushort		wBuffID17;					//!< buff the ship's attacks carry, 0 for the ship's own skill
	public int		nBuffData18;				//!< that buff's value
	public ushort		wBuffProb19;				//!< that buff's chance, out of 10000
}
