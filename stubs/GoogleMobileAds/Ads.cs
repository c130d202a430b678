// Stand-in for Google Mobile Ads (GoogleMobileAds.Api; AdFailedToLoadEventArgs is in src/): an ad
// loads at once, a shown ad prints what it is, and a reward video grants its reward.
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class Reward : EventArgs
	{
		public string Type;
		public double Amount;
	}

	public class InterstitialAd
	{
		private readonly string adUnitId;
		private bool loaded;

		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			loaded = true;
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public void Show()
		{
			Console.WriteLine("[ad] interstitial " + adUnitId);
			loaded = false;
		}
	}

	public class RewardBasedVideoAd
	{
		private bool loaded;

		public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		public void LoadAd(AdRequest request, string adUnitId)
		{
			loaded = true;
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public void Show()
		{
			Console.WriteLine("[ad] reward video");
			loaded = false;
			OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
		}
	}
}
