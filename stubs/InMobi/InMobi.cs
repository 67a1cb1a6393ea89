// Stand-in for the InMobi SDK (InMobiAds.Api): an ad with a placement id loads on a later frame (OnAdReceived,
// OnAdLoadSucceeded), one without fails (OnAdLoadFailed); Show prints what it showed. A banner shows when it loads.
using System;
using UnityEngine;

namespace InMobiAds.Api {
	/// <summary>
	/// Every ad type shares InterstitialAd's logic: LoadAd defers through
	/// GoogleMobileAds.AdLoader.Later, and Show raises the will-display, displayed and dismissed
	/// events in one call and clears ready, so each showing needs a new LoadAd.
	/// </summary>
	public class InMobiPlugin {
		public InMobiPlugin(string accountId) {
			Debug.Log("InMobi initialized: " + accountId);
		}
	}

	public class AdLoadFailedEventArgs : EventArgs {
		public string Error;
	}

	public class AdInteractionEventArgs : EventArgs {
		public string Message;
	}

	public class AdRewardActionCompletedEventArgs : EventArgs {
		public string Rewards;
	}

	public class InterstitialAd {
		protected string id, kind = "interstitial";
		bool ready;
		public EventHandler<EventArgs> OnAdLoadSucceeded, OnAdReceived, OnAdWillDisplay, OnAdDisplayed, OnAdDismissed, OnAdDisplayFailed, OnUserLeftApplication;
		public EventHandler<AdLoadFailedEventArgs> OnAdLoadFailed;
		public EventHandler<AdInteractionEventArgs> OnAdInteraction;

		public InterstitialAd(string id) {
			this.id = id;
		}

		public void LoadAd() {
			GoogleMobileAds.AdLoader.Later(() => {
				ready = !string.IsNullOrEmpty(id);
				if (!ready) {
					OnAdLoadFailed?.Invoke(this, new AdLoadFailedEventArgs { Error = "no placement id" });
					return;
				}
				OnAdReceived?.Invoke(this, EventArgs.Empty);
				OnAdLoadSucceeded?.Invoke(this, EventArgs.Empty);
				if (this is BannerAd) {
					Debug.Log("InMobi banner shown: " + id);
				}
			});
		}

		public bool isReady() {
			return ready;
		}

		public void Show() {
			OnAdWillDisplay?.Invoke(this, EventArgs.Empty);
			Debug.Log("InMobi " + kind + " shown: " + id);
			ready = false;
			OnAdDisplayed?.Invoke(this, EventArgs.Empty);
			OnAdDismissed?.Invoke(this, EventArgs.Empty);
		}
	}

	public class RewardedVideoAd : InterstitialAd {
		public EventHandler<AdRewardActionCompletedEventArgs> OnAdRewardActionCompleted;

		public RewardedVideoAd(string id) : base(id) {
			kind = "rewarded video";
		}
	}

	public class BannerAd : InterstitialAd {
		public BannerAd(string id, int width, int height, int position) : base(id) {
		}

		public void SetRefreshInterval(int seconds) {
		}

		public void SetEnableAutoRefresh(bool enable) {
		}
	}
}
