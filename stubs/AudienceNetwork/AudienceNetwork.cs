// Stand-in for the Facebook Audience Network SDK: an ad delivers its callbacks through the AdHandler of the
// GameObject it is registered on; with a placement id it loads on a later frame (the DidLoad callback), without
// one it fails (DidFailWithError). Show prints what it showed and logs an impression.
using System;
using System.Collections;
using UnityEngine;

namespace AudienceNetwork {
	public enum AdSize { BANNER_HEIGHT_50 }

	public class Ad {
		protected string id;
		AdHandler handler;
		bool disposed;

		public Ad(string id) {
			this.id = id;
		}

		public void Register(GameObject gameObject) {
			handler = gameObject.GetComponent<AdHandler>();
			if (!handler) {
				handler = gameObject.AddComponent<AdHandler>();
			}
		}

		// The answer waits a frame, then goes through the handler's queue, which its Update runs.
		protected void Load(Action didLoad, Action<string> didFail) {
			handler.StartCoroutine(Answer(didLoad, didFail));
		}

		IEnumerator Answer(Action didLoad, Action<string> didFail) {
			yield return null;
			handler.executeOnMainThread(() => {
				if (disposed) {
					return;
				}
				if (string.IsNullOrEmpty(id)) {
					didFail("no placement id");
				} else {
					didLoad();
				}
			});
		}

		public void Dispose() {
			disposed = true;
		}

		public static implicit operator bool(Ad ad) {
			return ad != null && !ad.disposed;
		}
	}

	public class AdView : Ad {
		public Action AdViewDidLoad, AdViewWillLogImpression, AdViewDidClick;
		public Action<string> AdViewDidFailWithError;

		public AdView(string id, AdSize size) : base(id) {
		}

		public void LoadAd() {
			Load(() => AdViewDidLoad?.Invoke(), error => AdViewDidFailWithError?.Invoke(error));
		}

		public void Show(double y) {
			Debug.Log("Audience Network banner shown at y " + y + ": " + id);
			AdViewWillLogImpression?.Invoke();
		}
	}

	public class InterstitialAd : Ad {
		public Action InterstitialAdDidLoad, InterstitialAdWillLogImpression, InterstitialAdDidClick;
		public Action<string> InterstitialAdDidFailWithError;

		public InterstitialAd(string id) : base(id) {
		}

		public void LoadAd() {
			Load(() => InterstitialAdDidLoad?.Invoke(), error => InterstitialAdDidFailWithError?.Invoke(error));
		}

		public void Show() {
			Debug.Log("Audience Network interstitial shown: " + id);
			InterstitialAdWillLogImpression?.Invoke();
		}
	}

	public class NativeAd : Ad {
		public Action NativeAdDidLoad, NativeAdWillLogImpression, NativeAdDidClick;
		public Action<string> NativeAdDidFailWithError;
		public string IconImageURL, CoverImageURL, Title, SocialContext, CallToAction;

		public NativeAd(string id) : base(id) {
		}

		public void RegisterGameObjectForImpressionTest(GameObject gameObject, Camera camera) {
			Register(gameObject);
		}

		public void LoadAd() {
			Load(() => {
				IconImageURL = "http://an.facebook.example/native/icon.png";
				CoverImageURL = "http://an.facebook.example/native/cover.png";
				Title = "Promo Pulsa Hemat";
				SocialContext = "Isi ulang pulsa lebih murah hari ini";
				CallToAction = "Pasang Sekarang";
				NativeAdDidLoad?.Invoke();
			}, error => NativeAdDidFailWithError?.Invoke(error));
		}

		public void ProcessImpressionExternal() {
			NativeAdWillLogImpression?.Invoke();
		}

		public void ProcessClickExternal() {
			Debug.Log("Audience Network native ad clicked: " + Title);
			NativeAdDidClick?.Invoke();
		}
	}
}
