/*
 * Wraps one interstitial ad in a scene component reached through the static Instance. Ads always
 * come from AdManager.NewInterstitial, which also starts loading them. Show hooks Close to the
 * close, load-failure and leave-app events. Close destroys the ad and prepares a new one, so the
 * next ad starts loading right after each showing.
 */
using UnityEngine;
using System.Collections;
using GoogleMobileAds.Api;
using System;

//전면광고
public class AdInterstitial : MonoBehaviour
{
	/// <summary>
	/// Only the first instance to run Awake is stored here; later copies leave it unchanged.
	/// </summary>
	public static AdInterstitial Instance;
	private InterstitialAd interstitial;
	void Awake(){
		if(Instance == null)
			Instance = this;
	}
	//전면광고 준비동작
	public void Prepare(){
		TLog.Log("InterstitialAd.Prepare:"+interstitial);
		interstitial = AdManager.Instance.NewInterstitial();
	}
	//load 확인
	public bool IsLoaded(){
		return (interstitial !=null && interstitial.IsLoaded());
	}
	//광고비활성시 destroy
	public void Destroy(){
		if (interstitial != null){
			interstitial.Destroy();
		}
	}
	//닫힘 callback에 연동
	void Close(object sender, EventArgs e)
	{
		TLog.Log("InterstitialAd.Close");
		//닫고 다시 준비 수행
		if (interstitial != null)
			interstitial.Destroy();
		Prepare();
	}
	//재생 동작
	public void Show(){
		if(Instance == null)
			return;
		
		if (interstitial == null)	Prepare();

		if(interstitial!=null){
			TLog.Log("InterstitialAd.OnEnable:"+interstitial.IsLoaded());
			interstitial.OnAdClosed += Close;
			interstitial.OnAdFailedToLoad += Close;
			interstitial.OnAdLeavingApplication += Close;
		}
		interstitial.Show();
	}

	IEnumerator ShowWhenReady(){
		// Does nothing unless Prepare or Show has already created an ad object.
		if (interstitial != null){
			//미리 load하지 않은 경우 load할때까지 대기
			if (!interstitial.IsLoaded()) Prepare();
			while (!interstitial.IsLoaded()){
				yield return null;
			}
			Show();
		}
	}
	public void ShowIfPossible(){
		TLog.Log("ShowIfPossible : " + IsLoaded());
		StartCoroutine(ShowWhenReady());
	}
}
