// Stand-in for the Google Mobile Ads Unity plug-in (GoogleMobileAds.Api): AdRequest and its Builder.
namespace GoogleMobileAds.Api
{
	/// <summary>
	/// An ad request; the game sets nothing on it.
	/// </summary>
	public class AdRequest
	{
		private AdRequest()
		{
		}

		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}
}
