/*
 * Checks that, with the glue root bound to k_lanucher before its component is added, one second of
 * play brings the launcher up active as the UI root's direct child, its loading bar shown at zero.
 */
using UnityEngine;
using Xunit;

public class LauncherTests : EngineTest
{
	[Fact]
	public void LauncherComesUpUnderTheGlueRoot()
	{
		GameObject root = new GameObject("UI Root");
		root.AddComponent<UIRoot>();
		root.AddComponent<M3UI2DParent>();
		M3GlueRoot.Bind(M3GlueRoot.k_lanucher);
		root.AddComponent<M3GlueRoot>();
		Player.Run(1f);

		M3Lanucher launcher = M3UI2DParent.Find<M3Lanucher>();
		Assert.NotNull(launcher);
		Assert.True(launcher.gameObject.activeInHierarchy);
		Assert.Same(root.transform, launcher.transform.parent);
		Assert.True(launcher.LoadingBar.gameObject.activeSelf);
		Assert.Equal(0f, launcher.LoadingBar.sliderValue);
		AssertNoScriptException();
	}
}
