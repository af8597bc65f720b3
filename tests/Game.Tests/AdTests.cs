using System;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

/// <summary>The rewarded video ad: no ad ever loads here, so a tap on the gift panel's ad icon asks the server,
/// the ad then fails to load, and the icon is back to free with no spinner and no reward.</summary>
public class AdTests : JobTest
{
	[Fact]
	public void AdThatNeverLoadsLeavesTheIconFree()
	{
		EnterAsCharacter("Viewer");
		int failed = 0;
		EventHandler<AdFailedToLoadEventArgs> count = (s, e) => failed++;
		RewardBasedVideoAd.Instance.OnAdFailedToLoad += count;
		try
		{
			TapShown("/UIRoot/M3GiftShake/shareIcon");
			Assert.True(RunUntil(() => failed == 1, 5));
			Player.Run(0.5f);
			Assert.Equal("ads_free", GameObject.Find("/UIRoot/M3GiftShake/shareIcon/Background").GetComponent<UISprite>().spriteName);
			Assert.False(M3GameTe.shakeUI.spinner.activeSelf);

			// the icon takes a tap again, and no ad loads again
			Tap("/UIRoot/M3GiftShake/shareIcon");
			Assert.True(RunUntil(() => failed == 2, 5));
			Assert.Equal(server.StockGems, ChaID.sData.nGem13);
		}
		finally
		{
			RewardBasedVideoAd.Instance.OnAdFailedToLoad -= count;
		}
		AssertNoScriptException();
	}
}
