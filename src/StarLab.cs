/// <summary>
/// Star lab tabs. Each value is the tab's number, the index into M3UIStarlab's tab and glow tables.
/// </summary>
public static class StarLab
{
	public const int StarlabType_zl = 1;
	public const int StarlabType_qt = 2;
	public const int StarlabType_xy = 3;
	public const int StarlabType_hm = 4;
	public const int StarlabType_mech = 8;
}
