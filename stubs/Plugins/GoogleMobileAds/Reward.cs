// Stand-in for the Google Mobile Ads Unity plug-in (GoogleMobileAds.Api): Reward, what a watched video grants.
using System;

namespace GoogleMobileAds.Api
{
	public class Reward : EventArgs
	{
		public string Type { get; set; }

		public double Amount { get; set; }
	}
}
