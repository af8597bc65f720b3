// Stands in for the AnySDK bridge of the phone's login platforms (account switch, the platform's
// own center). No phone and no platform SDK here: the calls do nothing.

/// <summary>
/// Calls into the AnySDK login platform.
/// </summary>
public static class M3AnySDK
{
	/// <summary>
	/// Lets the platform log out and switch account.
	/// </summary>
	public static void accountSwitch()
	{
	}

	/// <summary>
	/// Opens the platform's own center.
	/// </summary>
	public static void enterPlatform()
	{
	}
}
