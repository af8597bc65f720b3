using UnityEngine;

/// <summary>
/// Scene-wide UI settings: the root object of the game scene, and the fit of an NGUI root to the
/// device's screen.
/// </summary>
public static class M3UIRoot
{
	//! Root of the game scene (M3AreaRoot); null outside it.
	public static GameObject	sSceneRoot	= null;

	/// <summary>
	/// Fits the layout's full width on screen: a screen narrower than 720:1280 gets a taller
	/// virtual height (e.g. 1080x2340 gives 1560), a wider one keeps 1280. The adapted sizes go to
	/// M3UI2DParent.MANUAL_HEIGHT_n / MANUAL_WIDTH_n (e.g. 768 wide on a 480x800 screen).
	/// </summary>
	public static void	AdaptiveManualHeight(UIRoot root)
	{
		float aspect	= (float)Screen.width / Screen.height;
		int height		= Mathf.Max(M3UI2DParent.MANUAL_HEIGHT, Mathf.CeilToInt(M3UI2DParent.MANUAL_WIDTH / aspect));

		M3UI2DParent.MANUAL_HEIGHT_n	= height;
		M3UI2DParent.MANUAL_WIDTH_n		= Mathf.CeilToInt(height * aspect);

		root.manualHeight = height;
	}
}
