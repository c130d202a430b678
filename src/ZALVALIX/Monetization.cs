using System;
using GoogleMobileAds.Api;
using UnityEngine;

namespace ZALVALIX
{
	/// <summary>
	/// Interstitials and reward videos through Google Mobile Ads; each ad is loaded again after it
	/// is shown.
	/// </summary>
	public static class Monetization
	{
		private const string INTERSTITIAL_ID = "ca-app-pub-3940256099942544/1033173712";
		private const string REWARD_VIDEO_ID = "ca-app-pub-3940256099942544/5224354917";

		private static InterstitialAd interstitial;
		private static Action onReward;

		static Monetization()
		{
			RewardBasedVideoAd.Instance.OnAdRewarded += (sender, reward) =>
			{
				var rewarded = onReward;
				onReward = null;
				if (rewarded != null) rewarded.Invoke();
			};
			RewardBasedVideoAd.Instance.OnAdFailedToLoad += OnAdFailedToLoad;
			RequestInterstitial();
			RewardBasedVideoAd.Instance.LoadAd(new AdRequest.Builder().Build(), REWARD_VIDEO_ID);
		}

		public static bool isRewardVideoAvaiable
		{
			get { return RewardBasedVideoAd.Instance.IsLoaded(); }
		}

		/// <summary>
		/// Shows a loaded ad of that type; false when none is loaded.
		/// </summary>
		public static bool Show(AdType type)
		{
			if (type != AdType.INTERSTITIAL || !interstitial.IsLoaded())
			{
				return false;
			}
			interstitial.Show();
			RequestInterstitial();
			return true;
		}

		public static void ShowRewardVideo(Action onReward)
		{
			Monetization.onReward = onReward;
			RewardBasedVideoAd.Instance.Show();
			RewardBasedVideoAd.Instance.LoadAd(new AdRequest.Builder().Build(), REWARD_VIDEO_ID);
		}

		private static void RequestInterstitial()
		{
			interstitial = new InterstitialAd(INTERSTITIAL_ID);
			interstitial.OnAdFailedToLoad += OnAdFailedToLoad;
			interstitial.LoadAd(new AdRequest.Builder().Build());
		}

		private static void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
		{
			Debug.Log("Ad failed to load: " + args.Message);
		}
	}
}
