/// <summary>
/// One of the player's buildings, kept in BuildData.s_BuildingMap under
/// mb.PosAndIDToU16(byBuildID1, byPos2).
/// </summary>
public struct Build
{
	public byte		byBuildID1;					//!< building template ID
	public byte		byPos2;						//!< building site
	public byte		byLevel3;					//!< building level
}
