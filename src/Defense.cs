/// <summary>
/// One slot of the defence fleet, kept in ShipData.s_ShipDefenseMap by slot. wNum2 is the count
/// set for the slot and wReal3 the count really there.
/// </summary>
public struct Defense
{
	public ushort		wShipID1;					//!< ship template ID
	public ushort		wNum2;						//!< ship count set
	public ushort		wReal3;						//!< ship count there
}
