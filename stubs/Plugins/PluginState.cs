// Stand-in plumbing: the plug-in stand-ins' static state, dropped when the host or a test resets the engine (Engine.Reset).
namespace StandIn
{
	internal static class PluginState
	{
		internal static void Reset()
		{
			PathologicalGames.PoolManager.Pools.Clear();
			UnityEngine.Purchasing.StandInStore.s_PaidAnswers = 0;
			UnityEngine.Purchasing.StandInStore.s_PaidReceipts.Clear();
			GoogleMobileAds.Api.RewardBasedVideoAd.s_Instance = new GoogleMobileAds.Api.RewardBasedVideoAd();
			GoogleMobileAds.Api.MobileAds.Shown.Clear();
			GooglePlayGames.PlayGamesPlatform.sInstance = null;
			if (UnityEngine.Social.Active is GooglePlayGames.PlayGamesPlatform) UnityEngine.Social.Active = new UnityEngine.SocialPlatforms.Local();
			KeyChainBinding.s_Uuid = KeyChainBinding.s_Value = null;
			UnityEngine.EventSystems.EventSystem.current = null;
		}
	}
}
