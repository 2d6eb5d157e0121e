// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): no network; an ad loads only when StandIn.HostSettings.AdAvailable, a rewarded video rewards only when AdRewarded; shown ads are recorded.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public class MobileAds
	{
		public static readonly List<string> Shown = new List<string>();  // "interstitial" / "rewarded", as the user saw them

		public static void Initialize(string appId) { }
	}

	public class AdRequest
	{
		private AdRequest() { }

		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class BannerView { }

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public class InterstitialAd
	{
		private bool m_Loaded;

		public InterstitialAd(string adUnitId) { }

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public void LoadAd(AdRequest request)
		{
			m_Loaded = StandIn.HostSettings.AdAvailable;
			if (m_Loaded) OnAdLoaded?.Invoke(this, EventArgs.Empty);
			else OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
		}

		public bool IsLoaded() { return m_Loaded; }

		public void Show()
		{
			if (!m_Loaded) return;
			m_Loaded = false;
			MobileAds.Shown.Add("interstitial");
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}

		public void Destroy() { m_Loaded = false; }
	}

	public class RewardBasedVideoAd
	{
		internal static RewardBasedVideoAd s_Instance = new RewardBasedVideoAd();
		private bool m_Loaded;

		internal RewardBasedVideoAd() { }

		public static RewardBasedVideoAd Instance { get { return s_Instance; } }

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<Reward> OnAdRewarded;

		public void LoadAd(AdRequest request, string adUnitId)
		{
			m_Loaded = StandIn.HostSettings.AdAvailable;
			if (m_Loaded) OnAdLoaded?.Invoke(this, EventArgs.Empty);
			else OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
		}

		public bool IsLoaded() { return m_Loaded; }

		// Opening, then the reward if the host says the user watched to the end, then closed; the ad is used up.
		public void Show()
		{
			if (!m_Loaded) return;
			m_Loaded = false;
			MobileAds.Shown.Add("rewarded");
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			if (StandIn.HostSettings.AdRewarded) OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}
}
