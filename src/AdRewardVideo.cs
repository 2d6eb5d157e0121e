/*
 * Shows a rewarded video ad and reports, through a one-shot callback, whether the player earned
 * the reward. ShowIfPossible clears isReward, stores the callback and starts a coroutine that
 * waits for the load and then shows the ad. Rewarded sets isReward. Close runs on closing or on a
 * failed load; it unhooks every handler, passes isReward to the callback, then clears the
 * callback.
 */
using UnityEngine;
using System.Collections;
using GoogleMobileAds.Api;
using System;
using System.Collections.Generic;

public class AdRewardVideo : MonoBehaviour
{
	
	public static AdRewardVideo Instance;
	private RewardBasedVideoAd rewardVideo;
	void Awake(){
		if (Instance == null)
			Instance = this;
	}
	//보상형광고 준비동작
	public void Prepare(){
		TLog.Log("RewardBaseVideoAd.Prepare:" + rewardVideo);
		rewardVideo = AdManager.Instance.NewRewardVideo();
	}
	//load 확인
	public bool IsLoaded(){
		return (rewardVideo != null && rewardVideo.IsLoaded());
	}
	//닫힘 callback에 연동
	void Close(object sender, EventArgs e)
	{
		TLog.Log("RewardBaseVideoAd.Close");
		rewardVideo.OnAdClosed -= Close;
		rewardVideo.OnAdRewarded -= Rewarded;
		rewardVideo.OnAdFailedToLoad -= Close;
		
		m_CallBack(isReward);
		m_CallBack = null;
	}
	public System.Action<bool> m_CallBack;
	public bool isReward;
	void Rewarded(object sender, Reward e){
		TLog.Log("RewardBaseVideoAd.Rewarded");
		isReward = true;
	}
	//재생 동작
	void Show(){
		if(rewardVideo!=null){
			TLog.Log("RewardBaseVideoAd.OnEnable:"+rewardVideo.IsLoaded());
			rewardVideo.OnAdClosed += Close;
			rewardVideo.OnAdRewarded += Rewarded;
		}
		rewardVideo.Show();
	}
	
	IEnumerator ShowWhenReady(){
		// Does nothing unless Prepare ran earlier, so the callback is never called if no ad object
		// exists yet.
		if (rewardVideo != null){
			// Hooked before loading, so a failed load closes (no reward) and ends the wait.
			rewardVideo.OnAdFailedToLoad += Close;
			//미리 load하지 않은 경우 load할때까지 대기
			if (!rewardVideo.IsLoaded()) Prepare();
			// m_CallBack is cleared in Close, so a null callback is the signal to stop waiting and
			// skip Show.
			while (m_CallBack != null && !rewardVideo.IsLoaded()){
				yield return null;
			}
			if (m_CallBack != null) Show();
		}
	}
	public void ShowIfPossible(System.Action<bool> callback){
		isReward = false;
		m_CallBack = callback;
		TLog.Log("ShowIfPossible : " + IsLoaded());
		StartCoroutine(ShowWhenReady());
	}
}
