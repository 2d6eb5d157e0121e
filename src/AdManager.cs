/*
 * Plain singleton, created on first access to Instance, that initializes the mobile ads SDK once
 * and hands out ads that are already loading. The single AdRequest built in Init is reused for
 * every load.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdManager
{
	private static AdManager instance;
	private AdRequest request;
	private BannerView bannerView;
	private InterstitialAd interstitial;
	private RewardBasedVideoAd rewardVideo;
	private string adAppId = "YOUR_ADMOB_APP_ID";
	
	private string adUnitIdForBanner = string.Empty;
	private string adUnitIdForInterstitial = string.Empty;
	private string adUnitIdForReward = "YOUR_ADMOB_REWARD_AD_UNIT_ID";
	
	public static AdManager Instance{
		get{
			if(instance == null){
				instance = new AdManager();
				instance.Init();
			}
			return instance;
		}
	}

	private void Init(){
		TLog.Log("AdManager Init");
		MobileAds.Initialize(adAppId);
		request = new AdRequest.Builder ().Build ();
    }
	//전면광고 기본 객체 생성 
	public InterstitialAd NewInterstitial(){
		// Only one interstitial is kept: the previous one is destroyed here, so any reference a
		// caller still holds to it is dead.
		if (interstitial != null) interstitial.Destroy();
		interstitial = new InterstitialAd(adUnitIdForInterstitial);
		interstitial.LoadAd(request);
		return interstitial;
	}
	public RewardBasedVideoAd NewRewardVideo(){
		if(rewardVideo==null){
			// The reward video is the SDK's shared instance, so each call reloads that same object
			// rather than creating a new one.
			rewardVideo = RewardBasedVideoAd.Instance;
		}
		rewardVideo.LoadAd(request, adUnitIdForReward);
		return rewardVideo;
	}
}
