// Stand-in for the Google Mobile Ads Unity plug-in (GoogleMobileAds.Api): RewardBasedVideoAd. There is no ad service
// here: no ad ever loads, each LoadAd raises OnAdFailedToLoad, so no video shows and no reward is granted.
using System;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// The one rewarded-video ad of the app. Only a test's own call (TestRaiseReward) raises OnAdRewarded.
	/// </summary>
	public class RewardBasedVideoAd
	{
		private static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();

		public static RewardBasedVideoAd Instance
		{
			get { return instance; }
		}

		private RewardBasedVideoAd()
		{
		}

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		/// <summary>
		/// No ad can be had here: raises OnAdFailedToLoad at once, as the SDK does when no ad fills the request.
		/// </summary>
		public void LoadAd(AdRequest request, string adUnitId)
		{
			EventHandler<AdFailedToLoadEventArgs> handler = OnAdFailedToLoad;
			if (handler != null)
				handler(this, new AdFailedToLoadEventArgs { Message = "No fill" });
		}

		/// <summary>
		/// Never: no ad loads here.
		/// </summary>
		public bool IsLoaded()
		{
			return false;
		}

		/// <summary>
		/// Shows the loaded ad; none ever is, so nothing shows.
		/// </summary>
		public void Show()
		{
		}

		/// <summary>
		/// For tests only: raises OnAdRewarded as a watched video would. Nothing in the game calls it.
		/// </summary>
		public void TestRaiseReward(string type, double amount)
		{
			EventHandler<Reward> handler = OnAdRewarded;
			if (handler != null)
				handler(this, new Reward { Type = type, Amount = amount });
		}
	}
}
