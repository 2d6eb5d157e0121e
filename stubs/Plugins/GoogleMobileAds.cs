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

	public class AdFailedToLoadEventArgs : EventArgs { }

	public class Reward : EventArgs { }

	public class InterstitialAd
	{
		private bool m_Loaded;

		public InterstitialAd(string adUnitId) { }

		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public void LoadAd(AdRequest request)
		{
			m_Loaded = StandIn.HostSettings.AdAvailable;
			if (!m_Loaded) OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs());
		}

		public bool IsLoaded() { return m_Loaded; }

		public void Show()
		{
			if (!m_Loaded) return;
			m_Loaded = false;
			MobileAds.Shown.Add("interstitial");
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

		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<Reward> OnAdRewarded;

		public void LoadAd(AdRequest request, string adUnitId)
		{
			m_Loaded = StandIn.HostSettings.AdAvailable;
			if (!m_Loaded) OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs());
		}

		public bool IsLoaded() { return m_Loaded; }

		// The reward if the host says the user watched to the end, then closed; the ad is used up.
		public void Show()
		{
			if (!m_Loaded) return;
			m_Loaded = false;
			MobileAds.Shown.Add("rewarded");
			if (StandIn.HostSettings.AdRewarded) OnAdRewarded?.Invoke(this, new Reward());
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}
}
