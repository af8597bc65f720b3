/// <summary>
/// Row ids of the command definition table (mb.cmndef_map), used directly as its int keys.
/// </summary>
public static class _CMNDEF_ID_
{
	public const int ALLIANCE_GONGXIANDU_CREATE = 57;	//!< contribution needed to found an alliance
}
