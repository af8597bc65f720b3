/// <summary>
/// Names of scroll view layouts that the screens pass to M3SV_cr.Init, as rows of M3CC_SV.SV_data.
/// </summary>
public static class M3ScrollView
{
	public enum SV_CID
	{
		//! The fight report mail scrolls with the mail layout.
		TeFightReport	= (int)M3CC_SV.Disp.disp_arena_mail,
	}
}
