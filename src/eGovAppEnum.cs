/// <summary>
/// Answers of xd_gameware.GetGovAppCheck: 0 for the normal build.
/// </summary>
public enum eGovAppEnum
{
	CheckMuch = 1,	//!< the build under store review, with its own top-up texts
}
