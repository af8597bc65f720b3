/// <summary>
/// Row ids of the command definition table (xd_gameware.GetCmndef) read at login.
/// </summary>
public enum defineCmndef
{
	k_setSDKUsePer = 82,	//!< login through the SDK (an xd_gameware.FuncPer value)
}
