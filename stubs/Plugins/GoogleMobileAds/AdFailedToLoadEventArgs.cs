// Stand-in for the Google Mobile Ads Unity plug-in (GoogleMobileAds.Api): AdFailedToLoadEventArgs.
using System;

namespace GoogleMobileAds.Api
{
	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}
}
