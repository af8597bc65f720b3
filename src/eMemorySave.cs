/// <summary>
/// Scroll view layouts for M3SV_cr.Init: rows of M3CC_SV.SV_data, in the order of M3CC_SV.Disp.
/// </summary>
public enum eMemorySave
{
	Status_Buff = 7,	//!< disp_buff
	Status_Mine = 9,	//!< disp_mine
}
