// Stand-in for the Google Mobile Ads Unity plug-in (GoogleMobileAds.Api): MobileAds. There is no ad service here.
namespace GoogleMobileAds.Api
{
	public class MobileAds
	{
		/// <summary>
		/// No ad service to start: nothing to do.
		/// </summary>
		public static void Initialize(string appId)
		{
		}

		/// <summary>
		/// Only matters on iOS while an ad shows; no ad ever shows here.
		/// </summary>
		public static void SetiOSAppPauseOnBackground(bool pause)
		{
		}
	}
}
