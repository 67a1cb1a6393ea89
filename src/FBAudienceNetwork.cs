/*
 * Loads Facebook Audience Network banner, interstitial and native ads from one component kept as a
 * singleton. Update works as a retry timer for each ad type: while that type is not loaded, its
 * countdown drops by the frame time. Once the countdown is below zero and the id is non-empty, the
 * matching Create method runs and resets the countdown to maxTimeToRefreshNativeAd. Load callbacks
 * set the loaded flags that stop the countdowns; a loaded banner is shown at once, and a loaded
 * native ad is handed to AdWrapperManager. UpdateFANIdFromServer swaps in new ids and rebuilds all
 * three ads.
 */
using UnityEngine;
using UnityEngine.UI;
using AudienceNetwork;
using Facebook.Unity;

public class FBAudienceNetwork : MonoBehaviour {
	/// <summary>
	/// Set in Awake to the first component that wakes; any later copy destroys its own GameObject.
	/// </summary>
	public static FBAudienceNetwork instance;

	AdView adView;
	/// <summary>
	/// Becomes true in the banner load callback and false again only in UpdateFANIdFromServer;
	/// while false, Update keeps retrying the banner.
	/// </summary>
	bool isAdviewLoaded = false;
	private InterstitialAd interstitialAd;
	/// <summary>
	/// Set by the load callback and cleared when ShowInterstitial shows the ad, which restarts the
	/// Update countdown for a new interstitial.
	/// </summary>
	private bool isInterstitialLoaded = false;
	public NativeAd nativeAd;
	private bool isNativeLoaded = false;
	public string fbBannerId;
	public string fbInterstitialId;
	public string fbNativeId;
	/// <summary>
	/// The last ids applied by UpdateFANIdFromServer, compared with incoming ids so that an
	/// unchanged set is ignored.
	/// </summary>
	public string fbBannerServerId;
	public string fbInterstitialServerId;
	public string fbNativeServerId;
	public string linkNativeIndication;
	/// <summary>
	/// Countdowns in seconds. Starting at 0, the first Update goes below zero and tries creation;
	/// each Create method then resets its countdown to maxTimeToRefreshNativeAd (30 by default), so
	/// an unloaded ad is retried about every 30 seconds.
	/// </summary>
	public float currentTimeSinceLastBannerCreationAttempt = 0;
	public float currentTimeSinceLastInterstitialCreationAttempt = 0;
	public float currentTimeSinceLastNativeCreationAttempt = 0;
	public float maxTimeToRefreshNativeAd = 30.0f;
	public Camera camera;
	public bool isshown = false;

	void Awake(){
		if (FBAudienceNetwork.instance != null && FBAudienceNetwork.instance != this) {
			GameObject.Destroy(gameObject);
			return;
		} else {
			instance = this;
		}
		// Overwrites any value set in the Inspector.
		linkNativeIndication = "|fan-native|";
	}

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		if (!isAdviewLoaded) {
			currentTimeSinceLastBannerCreationAttempt -= Time.deltaTime;
			if (currentTimeSinceLastBannerCreationAttempt < 0) {
				if (!string.IsNullOrEmpty (fbBannerId)) {
					// Dropping the stale, unloaded view lets CreateBanner build a fresh one
					// instead of returning early.
					if (adView != null) {
						adView.Dispose ();
						adView = null;
					}
					CreateBanner ();
				}
			}
		}
		if (!isInterstitialLoaded) {
			currentTimeSinceLastInterstitialCreationAttempt -= Time.deltaTime;
			if (currentTimeSinceLastInterstitialCreationAttempt < 0) {
				if (!string.IsNullOrEmpty (fbInterstitialId)) {
					CreateInterstitial ();
				}
			}
		}

		if (!isNativeLoaded) {
			currentTimeSinceLastNativeCreationAttempt -= Time.deltaTime;
			if (currentTimeSinceLastNativeCreationAttempt < 0) {
				if (!string.IsNullOrEmpty (fbNativeId)) {
					CreateNative ();
				}
			}
		}
	}

	public void CreateBanner(){
		if (adView != null) {
			return;
		}
		// Reset before the request, so Update waits a full interval before the next attempt
		// whether this load succeeds or fails.
		currentTimeSinceLastBannerCreationAttempt = maxTimeToRefreshNativeAd;
		adView = new AdView (fbBannerId, AdSize.BANNER_HEIGHT_50);
		adView.Register (gameObject);
		// The banner is shown as soon as it loads; isshown is cleared here and set again by
		// ShowAdBanner.
		adView.AdViewDidLoad = delegate() {
			Debug.Log("Ad view loaded.");
			isAdviewLoaded = true;
			isshown = false;
			ShowAdBanner();
		};
		adView.AdViewDidFailWithError = delegate(string error) {
			Debug.Log("Ad view failed to load with error: " + error);
		};
		adView.AdViewWillLogImpression = delegate() {
			Debug.Log("Ad view logged impression.");
		};
		adView.AdViewDidClick = delegate() {
			Debug.Log("Ad view clicked.");
		};
		adView.LoadAd();
	}

	public void ShowAdBanner(){
		// When adView was null, CreateBanner has just started a load, so isAdviewLoaded is still
		// false and the else branch asks the same view to load again.
		if (adView == null)
			CreateBanner ();
		if (isAdviewLoaded) {
			Debug.Log("-------- Displaying FB Banner");
			Debug.Log("shown=================");
			adView.Show(0);
			isshown = true;
			Debug.Log("-------- after Displaying FB Banner");
		} else {
			Debug.Log("-------- FB Banner is not loaded");
			adView.LoadAd();
		}

	}

	public void CreateInterstitial(){
		// Each call builds a new InterstitialAd and disposes the previous one.
		currentTimeSinceLastInterstitialCreationAttempt = maxTimeToRefreshNativeAd;
		if (interstitialAd != null) {
			interstitialAd.Dispose ();
		}
		interstitialAd = new InterstitialAd(fbInterstitialId);
		interstitialAd.Register(gameObject);
		interstitialAd.InterstitialAdDidLoad = delegate() {
			Debug.Log("Interstitial ad loaded.");
			isInterstitialLoaded = true;
		};
		interstitialAd.InterstitialAdDidFailWithError = delegate(string error) {
			Debug.Log("Interstitial ad failed to load with error: " + error);
		};
		interstitialAd.InterstitialAdWillLogImpression = delegate() {
			Debug.Log("Interstitial ad logged impression.");
		};
		interstitialAd.InterstitialAdDidClick = delegate() {
			Debug.Log("Interstitial ad clicked.");
		};
		interstitialAd.LoadAd();
	}

	// return true if the ad is shown successfully, false if ad is not loaded yet
	public bool ShowInterstitial() {
		if (isInterstitialLoaded) {
			interstitialAd.Show ();
			// Cleared after one show, so the same ad is not shown twice and Update resumes its
			// countdown toward a new interstitial.
			isInterstitialLoaded = false;
			Debug.Log ("==== Displaying FB Interstitial");
			return true;
		} else {
			// Ad not ready
			Debug.Log("Ad not loaded. Click load to request an ad.");
			// Reached before any CreateInterstitial call, interstitialAd is still null, so
			// LoadInterstitial creates it.
			LoadInterstitial ();
			return false;
		}
	}

	public bool IsInterstitialLoaded() {
		return isInterstitialLoaded;
	}

	public void LoadInterstitial() {
		if (interstitialAd == null) {
			CreateInterstitial ();
		} else
			interstitialAd.LoadAd ();
	}

	public void CreateNative(){
		Debug.Log ("create native ===================");
		currentTimeSinceLastNativeCreationAttempt = maxTimeToRefreshNativeAd;
		// The previous native ad is disposed; the load callback reads its own ad, not the field,
		// which a later call may have replaced.
		if (nativeAd != null) {
			nativeAd.Dispose ();
		}
		nativeAd = new NativeAd (fbNativeId);
		NativeAd loadingAd = nativeAd;
		// Impressions are tracked on this GameObject through the camera field.
		nativeAd.RegisterGameObjectForImpressionTest (gameObject, camera);
		nativeAd.NativeAdDidLoad = delegate() {
			Debug.Log("========= Native ad loaded.");
			isNativeLoaded = true;

			// The click link is the native indication; the loaded native ad's fields are handed
			// to AdWrapperManager, which must already exist.
			AdHelper a = new AdHelper (loadingAd.IconImageURL, loadingAd.CoverImageURL, linkNativeIndication, loadingAd.Title, loadingAd.SocialContext, loadingAd.CallToAction);
			AdWrapperManager.instance.AddNewNativeAd (a);
		};
		nativeAd.NativeAdDidFailWithError = delegate(string error) {
			Debug.Log("========= Native ad failed to load with error: " + error);
		};
		nativeAd.NativeAdWillLogImpression = delegate() {
			Debug.Log("========= Native ad logged impression.");
		};
		nativeAd.NativeAdDidClick = delegate() {
			Debug.Log("========= Native ad clicked.");
		};
		nativeAd.LoadAd ();
	}

	public bool IsNativeLoaded() {
		return isNativeLoaded;
	}

	public void LoadNative() {
		if (nativeAd == null) {
			CreateNative ();
		} else
			nativeAd.LoadAd ();
	}


	// Dispose of the ads when the GameObject is unloaded
	void OnDestroy() {
		if (adView) {
			adView.Dispose ();
		}
		Debug.Log("AdViewTest was destroyed!");
		if (interstitialAd != null) {
			interstitialAd.Dispose();
		}
		Debug.Log("InterstitialAdTest was destroyed!");
		if (nativeAd != null) {
			nativeAd.Dispose();
		}
		Debug.Log("Native ad was destroyed!");
	}

	public void UpdateFANIdFromServer(string theBannerId, string theInterstitialId, string theNativeId){
		// string.Compare treats two nulls as equal, so a repeat call with the same three ids,
		// nulls included, returns without rebuilding anything.
		if (string.Compare (theBannerId, fbBannerServerId) == 0
			&& string.Compare (theInterstitialId, fbInterstitialServerId) == 0
			&& string.Compare (theNativeId, fbNativeServerId) == 0) {
			return;
		}
		// An empty banner id makes the whole set ignored; otherwise all three ids are stored, even
		// empty ones, and every ad type is rebuilt.
		if (!string.IsNullOrEmpty (theBannerId)) {
			Debug.Log ("UpdateFANIdFromServer===");
			fbBannerId = theBannerId;
			fbBannerServerId = theBannerId;
			fbInterstitialId = theInterstitialId;
			fbInterstitialServerId = theInterstitialId;
			fbNativeId = theNativeId;
			fbNativeServerId = theNativeId;
			// The older adView is disposed and cleared first because CreateBanner returns early
			// while adView is non-null.
			if (adView != null) {
				adView.Dispose ();
				adView = null;
			}
			// Cleared so that Update's banner countdown restarts if the new banner fails to load.
			isAdviewLoaded = false;
			CreateBanner ();
			CreateInterstitial ();
			CreateNative ();
		}
	}
}
