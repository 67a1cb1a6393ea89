// Stand-in for the Google Mobile Ads (AdMob) SDK: an ad with a unit id loads on a later frame and fires OnAdLoaded,
// one without fails with OnAdFailedToLoad; Show prints what it showed. A shown interstitial, or a destroyed ad,
// loads no other ad.
using System;
using System.Collections;
using UnityEngine;

namespace GoogleMobileAds {
	// Delivers the SDK's answers on the next frame, through a hidden object's coroutine (the InMobi stand-in's too).
	public class AdLoader : MonoBehaviour {
		static AdLoader runner;

		public static void Later(Action action) {
			if (!runner) {
				runner = new GameObject("AdLoader").AddComponent<AdLoader>();
			}
			runner.StartCoroutine(Run(action));
		}

		static IEnumerator Run(Action action) {
			yield return null;
			action();
		}
	}
}

namespace GoogleMobileAds.Api {
	public class AdRequest {
		public class Builder {
			public AdRequest Build() {
				return new AdRequest();
			}
		}
	}

	public class AdSize {
		public static readonly AdSize Banner = new AdSize();
	}

	public enum AdPosition { Top, Bottom }

	public class AdFailedToLoadEventArgs : EventArgs {
		public string Message;
	}

	public class InterstitialAd {
		protected string id, kind = "interstitial";
		bool loaded, used;
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		public InterstitialAd(string id) {
			this.id = id;
		}

		public void LoadAd(AdRequest request) {
			if (used) {
				Debug.Log("AdMob " + kind + " objects can only be used once: " + id);
				return;
			}
			GoogleMobileAds.AdLoader.Later(() => {
				loaded = !string.IsNullOrEmpty(id);
				if (loaded) {
					OnAdLoaded?.Invoke(this, EventArgs.Empty);
				} else {
					OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "no ad unit id" });
				}
			});
		}

		public bool IsLoaded() {
			return loaded;
		}

		public void Show() {
			Debug.Log("AdMob " + kind + " shown: " + id);
			loaded = false;
			used = !(this is BannerView);
		}

		public void Destroy() {
			Debug.Log("AdMob " + kind + " destroyed: " + id);
			used = true;
		}
	}

	public class BannerView : InterstitialAd {
		public BannerView(string id, AdSize size, AdPosition position) : base(id) {
			kind = position.ToString().ToLower() + " banner";
		}

		public void Hide() {
			Debug.Log("AdMob " + kind + " hidden: " + id);
		}
	}
}
