/*
 * Manages two parallel sets of Google Mobile Ads units: a bottom banner with its interstitial, and
 * a top banner with its own interstitial. Each set is created, loaded and reloaded on failure
 * through SDK event handlers. UpdateAdmobIdFromServer replaces ad unit ids with server values and
 * rebuilds only the set whose ids changed. Update shows loaded banners again on a timer. Each
 * interstitial is shown once and dropped, and the next readiness check builds and loads a fresh
 * one; readiness needs both the SDK's IsLoaded and the flag set by the load handler.
 */
using UnityEngine;
using System;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class AdmobManager : MonoBehaviour {
	/// <summary>
	/// Set by the first Awake; later instances destroy their GameObject.
	/// </summary>
	public static AdmobManager instance;

	//ml
	public bool admobIsInit;
	/// <summary>
	/// Set by the load handler and not cleared in this class, so once true, Update keeps showing
	/// the banner again on its timer.
	/// </summary>
	public bool admobBannerLoaded;
	public string admobBannerId;
	public bool admobInterstitialLoaded;
	public string admobInterstitialId;
	public bool admobNativeLoaded;
	public string admobNativeId;
	public bool admobCustomNativeLoaded;
	public string admobCustomNativeId;
	public string admobCustomNativeTemplateId;

	//inner
	public BannerView bannerViewTop;
	public BannerView bannerView;
	public InterstitialAd interstitialAd;
	public InterstitialAd interstitialAdTop;
	/// <summary>
	/// Stays false until the server sends "1"; while false, CreateBannerTop creates nothing and
	/// HideBannerTop does nothing.
	/// </summary>
	private bool useAdmobBannerTop = false;

	//server
	public bool admobTopIsInit;
	public bool admobBannerTopLoaded;
	public string admobBannerTopId;
	public bool admobInterstitialTopLoaded;
	public string admobInterstitialTopId;

	/// <summary>
	/// Last ids received from the server, compared against new values to detect a change.
	/// </summary>
	public string admobBannerTopIdFromServer;
	public string admobBannerIdFromServer;
	public string admobInterstitialTopIdFromServer;
	public string admobInterstitialIdFromServer;
	public string admobNativeIdFromServer;
	public string admobCustomNativeIdFromServer;

	//timer
	public float maxTimeToLoadBannerAd;
	public float maxTimeToLoadInterstitialAd;
	public float maxTimeToLoadNativeAd;
	public float maxTimeToLoadCustomNativeAd;
	
	/// <summary>
	/// Countdowns start at 0, so the first Update after a banner loads shows it again at once and
	/// restarts the countdown.
	/// </summary>
	private float currentTimeToLoadBannerTopAd;
	private float currentTimeToLoadBannerAd;
	private float currentTimeToLoadInterstitialTopAd;
	private float currentTimeToLoadInterstitialAd;
	private float currentTimeToLoadNativeAd;
	private float currentTimeToLoadCustomNativeAd;

	void Awake () {
		if( instance != null && instance != this ) {
			Destroy( this.gameObject );
			return;
		}
		
		instance = this;
	}
	
	void Start() {
		CreateBannerAndInterstitial();
	}

	/// <summary>
	/// With maxTimeToLoadBannerAd of 30, each loaded banner has Show called about every 30 s; this
	/// shows the existing view and makes no new request. Both banners use the same period.
	/// </summary>
	void Update() {
		if (admobBannerLoaded) {
			currentTimeToLoadBannerAd -= Time.deltaTime;
			if( currentTimeToLoadBannerAd < 0 ) {
				currentTimeToLoadBannerAd = maxTimeToLoadBannerAd;
				RefreshBanner();
			}
		}
		else {
		}

		if (admobBannerTopLoaded) {
			currentTimeToLoadBannerTopAd -= Time.deltaTime;
			if( currentTimeToLoadBannerTopAd < 0 ) {
				currentTimeToLoadBannerTopAd = maxTimeToLoadBannerAd;
				RefreshBannerTop();
			}
		}
	} // end

	public void UpdateAdmobIdFromServer(
		string theBannerId, string theInterstitialId, string theNativeId, string theCustomNativeId,
		string theBannerTopId, string theInterstitialTopId,
		string theUseAdmobBannerTop
	) {
		// A change in either id rebuilds both the banner and the interstitial, but only when the
		// new banner id is non-empty; the interstitial id is copied even if it is empty.
		// string.Compare treats two nulls as equal.
		if( string.Compare( theBannerId, admobBannerIdFromServer ) != 0 || string.Compare( theInterstitialId, admobInterstitialIdFromServer ) != 0 ) {
			if( !string.IsNullOrEmpty( theBannerId ) ) {
				admobBannerId = theBannerId; 
				admobBannerIdFromServer = theBannerId;
				admobInterstitialId = theInterstitialId;
				admobInterstitialIdFromServer = theInterstitialId;
				CreateBannerAndInterstitial();
			}
		} // end

		if( string.Compare( theBannerTopId, admobBannerTopIdFromServer ) != 0 || string.Compare( theInterstitialTopId, admobInterstitialTopIdFromServer ) != 0 ) {
			if( !string.IsNullOrEmpty( theBannerTopId ) ) {
				admobBannerTopId = theBannerTopId; 
				admobBannerTopIdFromServer = theBannerTopId;
				admobInterstitialTopId = theInterstitialTopId;
				admobInterstitialTopIdFromServer = theInterstitialTopId;
				CreateBannerAndInterstitialTop();
			}
		}

		// This flag is assigned after the top set is rebuilt above, so that rebuild runs under the
		// flag's previous value.
		useAdmobBannerTop = string.Compare( theUseAdmobBannerTop, "1" ) == 0;
		Debug.Log("=========||||||||| use admob banner top : " + useAdmobBannerTop + ", theUseAdmobBannerTop : " + theUseAdmobBannerTop);
	} // end

	public void CreateBannerAndInterstitial() {
		CreateBanner();
		CreateInterstitial();
	} // end

	public void CreateBannerAndInterstitialTop() {
		CreateBannerTop();
		CreateInterstitialTop();
	} // end

	public void CreateBanner() {
		// A new BannerView is made on each call. The previous one is destroyed.
		if( bannerView != null ) {
			bannerView.Destroy();
		}
		bannerView = new BannerView( admobBannerId, AdSize.Banner, AdPosition.Bottom );
		// A failed load requests again at once through HandleOnAdFailedToLoad, with no delay or
		// retry limit.
		bannerView.OnAdLoaded += HandleOnAdLoaded;
		bannerView.OnAdFailedToLoad += HandleOnAdFailedToLoad;
		LoadBannerAd();	
	} // end
	
	public void LoadBannerAd() {
		AdRequest request = new AdRequest.Builder().Build();
		bannerView.LoadAd(request);
	} // end

	public void RefreshBanner() {
		bannerView.Show ();
	} // end
	
	/// <summary>
	/// Marks the banner as loaded, which starts the Update timer, and shows it immediately.
	/// </summary>
	public void HandleOnAdLoaded (object sender, EventArgs args) {
		admobBannerLoaded = true;
		RefreshBanner();
	}

	public void HandleOnAdFailedToLoad (object sender, AdFailedToLoadEventArgs args) {
		LoadBannerAd();
	}

	public void CreateBannerTop() {
		if (!useAdmobBannerTop) {
			return;
		}

		if( bannerViewTop != null ) {
			bannerViewTop.Destroy();
		}
		bannerViewTop = new BannerView( admobBannerTopId, AdSize.Banner, AdPosition.Top );
		bannerViewTop.OnAdLoaded += HandleOnAdTopLoaded;
		bannerViewTop.OnAdFailedToLoad += HandleOnAdTopFailedToLoad;
		LoadBannerTopAd();	
	} // end
	
	public void LoadBannerTopAd() {
		if( bannerViewTop == null ) {
			CreateBannerTop();
		}
		AdRequest request = new AdRequest.Builder().Build();
		bannerViewTop.LoadAd(request);
	} // end

	/// <summary>
	/// With no view yet, this builds and loads one instead of showing; the view is shown once its
	/// load handler runs.
	/// </summary>
	public void RefreshBannerTop() {
		if( bannerViewTop == null ) {
			CreateBannerTop();
		}
		else {
			bannerViewTop.Show ();
		}
	} // end

	public void HideBannerTop() {
		if( useAdmobBannerTop && bannerViewTop != null ) {
			bannerViewTop.Hide();
		}
	} // end
	
	public void HandleOnAdTopLoaded (object sender, EventArgs args) {
		admobBannerTopLoaded = true;
		RefreshBannerTop();
	}
	
	public void HandleOnAdTopFailedToLoad (object sender, AdFailedToLoadEventArgs args) {
		LoadBannerTopAd();
	}

	public void CreateInterstitial() {
		if( interstitialAd != null ) {
			interstitialAd.Destroy();
		}
		interstitialAd = new InterstitialAd( admobInterstitialId );
		interstitialAd.OnAdLoaded += HandleOnInterstitialAdLoaded;
		interstitialAd.OnAdFailedToLoad += HandleOnInterstitialAdFailedToLoad;
		LoadInterstitial();
	}

	public void CreateInterstitialTop() {
		if( interstitialAdTop != null ) {
			interstitialAdTop.Destroy();
		}
		interstitialAdTop = new InterstitialAd( admobInterstitialTopId );
		interstitialAdTop.OnAdLoaded += HandleOnInterstitialAdTopLoaded;
		interstitialAdTop.OnAdFailedToLoad += HandleOnInterstitialTopAdFailedToLoad;
		LoadInterstitialTop();
	}

	/// <summary>
	/// Besides marking the interstitial ready, a loaded interstitial also shows the bottom banner
	/// again.
	/// </summary>
	public void HandleOnInterstitialAdLoaded (object sender, EventArgs args) {
		admobInterstitialLoaded = true;
		print("--- interstitial loaded");
		RefreshBanner();
	}

	/// <summary>
	/// Requests again immediately, so a failing ad unit keeps retrying.
	/// </summary>
	public void HandleOnInterstitialAdFailedToLoad (object sender, AdFailedToLoadEventArgs args) {
		LoadInterstitial();
		print("--- interstitial failed to load: " + args.Message);
	}

	/// <summary>
	/// Builds the interstitial on demand. CreateInterstitial assigns the field before calling
	/// LoadInterstitial, so the nested readiness check finds it non-null and does not recurse
	/// again.
	/// </summary>
	public bool IsInterstitialLoaded() {
		Debug.Log ("=====");
		if (interstitialAd == null) {
			CreateInterstitial ();

			Debug.Log ("creating");
		}

		Debug.Log("interstitialAd.IsLoaded() : " + interstitialAd.IsLoaded());
		Debug.Log("admobInterstitialLoaded : " + admobInterstitialLoaded);
		return interstitialAd.IsLoaded() && admobInterstitialLoaded;
	} // end

	/// <summary>
	/// Requests only while not ready, so repeated calls do not replace an ad that is already
	/// loaded.
	/// </summary>
	public void LoadInterstitial() {
		if (!IsInterstitialLoaded()) {
			AdRequest request = new AdRequest.Builder().Build();
			interstitialAd.LoadAd (request);
		}
	} // end

	/// <summary>
	/// When nothing is ready, this call only starts a load; the caller gets no result, and a later
	/// call can show the ad.
	/// </summary>
	public void ShowInterstitial () {
		if (!IsInterstitialLoaded ()) {
			LoadInterstitial ();

			print ("++++++ Loading Admob Interstitial");
		} 
		else {
			interstitialAd.Show ();
			admobInterstitialLoaded = false;
			// A shown interstitial cannot load another ad; the next check creates a new one.
			interstitialAd = null;
		}
	} // end
	
	public void HandleOnInterstitialAdTopLoaded (object sender, EventArgs args) {
		admobInterstitialTopLoaded = true;
		print("--- interstitial loaded");
		RefreshBannerTop();
	}
	
	public void HandleOnInterstitialTopAdFailedToLoad (object sender, AdFailedToLoadEventArgs args) {
		LoadInterstitialTop();
		print("--- interstitial failed to load: " + args.Message);
	}
	
	/// <summary>
	/// Mirrors IsInterstitialLoaded for the top set, creating and loading the top interstitial on
	/// demand.
	/// </summary>
	public bool IsInterstitialTopLoaded() {
		Debug.Log ("=====");
		if (interstitialAdTop == null) {
			CreateInterstitialTop ();
			
			Debug.Log ("creating");
		}
		return interstitialAdTop != null && interstitialAdTop.IsLoaded () && admobInterstitialTopLoaded;
	} // end
	
	public void LoadInterstitialTop() {
		if (!IsInterstitialTopLoaded()) {
			AdRequest request = new AdRequest.Builder().Build();
			interstitialAdTop.LoadAd (request);
		}
	} // end
	
	/// <summary>
	/// Like ShowInterstitial: after showing, the flag and the field are cleared so the next
	/// readiness check creates a new top interstitial.
	/// </summary>
	public void ShowInterstitialTop () {
		if (!IsInterstitialTopLoaded ()) {
			LoadInterstitialTop ();
			print ("++++++ Loading Admob Interstitial");
		} 
		else {
			interstitialAdTop.Show ();
			admobInterstitialTopLoaded = false;
			interstitialAdTop = null;
		}
	} // end
	
} // end
