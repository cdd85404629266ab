/*
 * Plays a rewarded video ad once the ad service reports it ready, and calls the caller's callback
 * only when the ad plays to the end. ShowRewardedAd stores the callback and starts a polling
 * coroutine. The result handler clears both the callback and the coroutine handle for every
 * outcome, so the next request can start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class AdService : MonoBehaviour
{
	private Action _onAdFinished;
	private Coroutine _coroutineAd;

	private void Start()
	{
		Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
	}

	public void ShowRewardedAd(Action onAdFinished)
	{
		// A request made while another is still pending is ignored, and its callback is never
		// stored.
		if (_coroutineAd != null)
		return;

		_onAdFinished = onAdFinished;
		_coroutineAd = StartCoroutine(ShowAdWhenReady());
	}

	private void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				Debug.Log("The ad was successfully shown.");				
				if (_onAdFinished != null)
				{
					_onAdFinished();
				}
				_onAdFinished = null;
				_coroutineAd = null;
				break;
			case ShowResult.Skipped:
				Debug.Log("The ad was skipped before reaching the end.");
				_onAdFinished = null;
				_coroutineAd = null;
				break;
			case ShowResult.Failed:
				Debug.LogError("The ad failed to be shown.");
				_onAdFinished = null;
				_coroutineAd = null;
				break;
		}
	}

	private IEnumerator ShowAdWhenReady()
	{
		// Checks readiness once per frame, with no time limit.
		while (!Advertisement.IsReady("rewardedVideo"))
			yield return null;

		var options = new ShowOptions
		{
			resultCallback = HandleShowResult
		};
		Advertisement.Show("rewardedVideo", options);
	}
}
