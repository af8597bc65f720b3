/// <summary>
/// A buff running on a fleet during CombatSim's fight. The counters (attacks, hits taken, turns)
/// are raised as the fight runs until the mb_ship_buff limits remove the buff; byDmgPct,
/// byAntiDmgPct and nStatus are what it adds to its CombatFleet, and are taken off again when it
/// goes.
/// </summary>
public class CombatBuff
{
	public int nBuffID;
	public ushort wTurnBegin;	// first turn the buff counts in
	public int nData;			// damage a damage-over-time buff deals each turn
	public sbyte byDmgPct;
	public sbyte byAntiDmgPct;
	public int nStatus;
	public byte byAttackNum;
	public byte byBehitNum;
	public byte byTurnNum;
}
