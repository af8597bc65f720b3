/// <summary>
/// The count of one kind of warship the player owns. M3CC_MISSION reads it from ShipData.s_ShipMap,
/// whose Ship converts to it.
/// </summary>
public struct WarShip
{
	public ushort		wShipID1;					//!< ship template ID
	public ushort		wNum2;						//!< ship count

	public static implicit operator WarShip(Ship s)
	{
		WarShip w;
		w.wShipID1 = s.wShipID1;
		w.wNum2 = s.wNum2;
		return w;
	}
}
