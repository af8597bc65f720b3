using Xunit;

/// <summary>The timers of the game's HUD (xd_timer, ticked each fixed frame), that the long waits on the HUD rest on.</summary>
public class HudTimerTests : EngineTest
{
	//! A callback that sets the next timer, as the HUD's minute timers do, neither stops the tick nor fires twice.
	[Fact]
	public void CallbackThatAddsATimerFiresOnce()
	{
		xd_timer timer = new xd_timer();
		timer.init();
		te_t first = null, next = null;
		int fired = 0, nextFired = 0;
		timer.add(d => { ++fired; timer.add(e => ++nextFired, 2, ref next); }, 1, ref first);
		for (int i = 0; i < 5; ++i)
			timer.tick();
		Assert.Equal(1, fired);
		Assert.Equal(1, nextFired);
	}
}
