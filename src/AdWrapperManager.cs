/*
 * Coordinates interstitial, rewarded-video and native ads across several ad networks from one
 * singleton component. Counters fed by AddPageViews and UpdateVideoCounter decide when
 * RequestInterstitialAd runs. That method tries InMobi when it is enabled, then falls back through
 * Admob, Admob top and Facebook interstitials, and starts loading all three when none is ready.
 * Rewarded Unity Ads videos report through HandleShowResult to VideoIsCompleted, which grants a
 * star on the wheel-of-fortune menu, where a Facebook interstitial can also stand in for the
 * video. Native ads arrive through AddNewNativeAd and are mirrored into the header banner list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Facebook.Unity;

/// <summary>
/// Holds the image URLs and texts of one native ad exactly as the caller passes them.
/// </summary>
public class AdHelper {
	public string urlLogo;
	public string urlBackground;
	public string urlClick;
	public string textTitle;
	public string textBody;
	public string textAction;

	public AdHelper( string theLogo, string theBg, string theClick, string theTitle, string theBody, string theAction ) {
		urlLogo = theLogo;
		urlBackground = theBg;
		urlClick = theClick;
		textTitle = theTitle;
		textBody = theBody;
		textAction = theAction;
	} // end
}

public class AdWrapperManager : MonoBehaviour {
    /// <summary>
    /// Counts page views from AddPageViews; with 7, the seventh call requests an interstitial and
    /// the count restarts at 0.
    /// </summary>
    public int maxDetailsCounterToShowAd = 7;

	/// <summary>
	/// Set by the first Awake; any later instance destroys its own GameObject.
	/// </summary>
	public static AdWrapperManager instance;

    public int currentDetailsCounter = 0;

	public List<AdHelper> adList;
	public float minShowAdSecond;
	public float maxShowAdSecond;
	/// <summary>
	/// Awake sets this to 300; GetNextShowAdSecond replaces it with a random value between
	/// minShowAdSecond and maxShowAdSecond.
	/// </summary>
	public float nextShowAdSecond;
	public float pointWatchInterstitialBannerInsteadOfVideo = 0;
	/// <summary>
	/// Becomes true only when a Unity video plays to the end, so VideoIsCompleted follows a watched
	/// video with another interstitial.
	/// </summary>
	public bool isFinishedWatchingUnityAdVideo = false;
	public bool isUsingBannerInsteadOfVideo = false;
	public bool useInterstitialBothAdmobAndInmobi = false;
	public bool useInterstitialInmobi = false;

	private string gameAdId;

    /// <summary>
    /// Number of UpdateVideoCounter calls between rewarded-video attempts; Awake sets it to 5.
    /// </summary>
    public int totalNumWithoutVideo = 0;
    public int currentNumWithoutVideo = 0;

	void Awake () {
		if( instance != null && instance != this ) {
			Destroy( this.gameObject );
			return;
		}

		instance = this;
		// The list is created here, before Start, so AddNewNativeAd can be called as soon as the
		// object wakes.
		adList = new List<AdHelper>();
		nextShowAdSecond = 300;

        totalNumWithoutVideo = 5;
        ResetCurrentVideoCounter();
	}

	void GetNextShowAdSecond() {
		nextShowAdSecond = Random.Range( minShowAdSecond, maxShowAdSecond );
	}

	void Start() {
		InitUnityAd();
		RequestInterstitialAd();
	}

	void Update() {
	}

	/// <summary>
	/// Keeps the newest ad at index 0 and at most six entries: at 6 the last one is dropped before
	/// the insert, leaving 6 again.
	/// </summary>
	public void AddNewNativeAd( AdHelper theAd ) {
		if( adList.Count > 5 ) {
			adList.RemoveAt( adList.Count - 1 );
		}

		adList.Insert( 0, theAd );

		HeaderBannerContent tempContent = new HeaderBannerContent(-1, FBAudienceNetwork.instance.linkNativeIndication, theAd.urlLogo, theAd.urlBackground, theAd.textTitle, theAd.textBody, theAd.textAction );
		// The shared header entry is found by its webUrl matching linkNativeIndication and is
		// updated in place or inserted at the front; when the header list is empty, nothing is
		// added.
		if( HeaderBannerHelper.instance.bannerContentList.Count > 0 ) {
			HeaderBannerContent content = HeaderBannerHelper.instance.bannerContentList.Find( x => string.Compare( x.webUrl, FBAudienceNetwork.instance.linkNativeIndication ) == 0 );
			if( content == null ) {
				HeaderBannerHelper.instance.bannerContentList.Insert( 0, tempContent );			
			}
			else {
				content.Update( tempContent );
			}
		}
	} // end

	/// <summary>
	/// Steps an index around adList: with 3 ads, 0 gives 1, 1 gives 2 and 2 gives 0; an empty list
	/// gives 0.
	/// </summary>
	public int UpdateAndReturnAdIterator( int theVal ) {
		if( theVal + 1 >= adList.Count ) {
			return 0;
		}
		return theVal + 1;
	} // end

	/// <summary>
	/// With a total of 5, calls one to four each request an interstitial; the fifth reaches 0,
	/// tries a rewarded video (falling back to an interstitial when none is ready) and resets the
	/// count to 5.
	/// </summary>
	public void UpdateVideoCounter(bool isSlotGame = false) {
		currentNumWithoutVideo -= 1;

		if (currentNumWithoutVideo <= 0) {
			if (IsVideoRewardedShown()) {
				// In the debugged Windows editor no video is shown, so completion is triggered
				// directly.
				if (Application.platform == RuntimePlatform.WindowsEditor && AppHelper.instance.isBeingDebugged) {
					VideoIsCompleted ();
				}
			} else {
				RequestInterstitialAd ();
			}

			ResetCurrentVideoCounter ();
		} else {
			RequestInterstitialAd ();
		}
	}

	public void ResetCurrentVideoCounter() {
		currentNumWithoutVideo = totalNumWithoutVideo;
	}

	public void SetTotalVideoCounter(int val) {
		totalNumWithoutVideo = val;
	}

	/// <summary>
	/// Called again before each show; once Unity Ads is initialized it only logs a warning and
	/// returns. Test mode follows the debug-build flag.
	/// </summary>
	private void InitUnityAd () {
		gameAdId = "YOUR_UNITY_ADS_GAME_ID";
		if (!Advertisement.isSupported) {
			Debug.LogWarning ("Unity Ads is not supported on the current runtime platform.");
			return;
		}

		if (Advertisement.isInitialized) {
			Debug.LogWarning ("Unity Ads is already initialized.");
			return;
		}

		if (string.IsNullOrEmpty (gameAdId)) {
			Debug.LogError ("The game ID value is not set. A valid game ID is required to initialize Unity Ads.");
			return;
		}

		if (!Debug.isDebugBuild) {
			Debug.LogWarning ("Development Build must be enabled in Build Settings to enable test mode for Unity Ads.");
		}

		bool isInTestMode = Debug.isDebugBuild;

		if (AppHelper.instance.isBeingDebugged) {
			Debug.Log (string.Format ("Precheck done. Initializing Unity Ads for game ID {0} with test mode {1}...", gameAdId,
				isInTestMode ? "enabled" : "disabled"));
		}
		Advertisement.Initialize (gameAdId, isInTestMode);
		// The coroutine polls every 0.1 s until initialization ends and logs the elapsed time only
		// when debugging.
		StartCoroutine (LogWhenUnityAdsIsInitialized ());
	}

	public void StopAllGlobalCoroutines() {
		StopCoroutine( "LogWhenUnityAdsIsInitialized" );
		StopCoroutine( "LoadLeaderboardFacebookImage" );
		StopCoroutine( "LoadFacebookImage" );
		StopCoroutine( "LoadLeaderboardFacebookImage" );
	}

	private IEnumerator LogWhenUnityAdsIsInitialized () {
		float initStartTime = Time.time;
		do {
			yield return new WaitForSeconds (0.1f);
		} while (!Advertisement.isInitialized);

		if (AppHelper.instance.isBeingDebugged) {
			Debug.Log (string.Format ("Unity Ads was initialized in {0:F1} seconds.", Time.time - initStartTime));
		}
	} // end

    public void AddPageViews() {
        currentDetailsCounter++;

        if (currentDetailsCounter >= maxDetailsCounterToShowAd) {
            currentDetailsCounter = 0;
            RequestInterstitialAd();
        }
    }

	public void RequestInterstitialAd () {
		if (Application.platform == RuntimePlatform.WindowsEditor && AppHelper.instance.isBeingDebugged) {
			return;
		}

		// Becomes false only when InMobi actually shows an interstitial, which ends the call
		// unless useInterstitialBothAdmobAndInmobi is set.
		bool tempInterstitialShowNeedsToBeCalled = true;
		Debug.Log("|||||||||||| useInterstitialInmobi : " + useInterstitialInmobi);
		if (useInterstitialInmobi) {
			if( InMobiManager.instance.IsInterstitialReady() ) {
				InMobiManager.instance.ShowInterstitial();
				tempInterstitialShowNeedsToBeCalled = false;
				InMobiManager.instance.LoadInterstitial();
				Debug.Log("show");
			}
			else {
				InMobiManager.instance.LoadInterstitial();
				Debug.Log("load");
			}
			InMobiManager.instance.LoadBanner();
		}

		Debug.Log("|||||||||||| tempInterstitialShowNeedsToBeCalled : " + tempInterstitialShowNeedsToBeCalled);
		Debug.Log("|||||||||||| useInterstitialBothAdmobAndInmobi : " + useInterstitialBothAdmobAndInmobi);
		if (!tempInterstitialShowNeedsToBeCalled && !useInterstitialBothAdmobAndInmobi) {
			Debug.Log ("|||||||||||| RETURN!!!!!!!");
			return;
		}

		// At most one interstitial is shown per call, in this order; when none is loaded, all
		// three are requested so a later call can show one. The Facebook banner is shown
		// afterwards in every branch.
		if( AdmobManager.instance.IsInterstitialLoaded() ) {
			AdmobManager.instance.ShowInterstitial();
		}
		else if( AdmobManager.instance.IsInterstitialTopLoaded() ) {
			AdmobManager.instance.ShowInterstitialTop();
		}
		else if( FBAudienceNetwork.instance.IsInterstitialLoaded() ) {
			FBAudienceNetwork.instance.ShowInterstitial();
		}
		else {
			FBAudienceNetwork.instance.LoadInterstitial();
			AdmobManager.instance.LoadInterstitial();
			AdmobManager.instance.LoadInterstitialTop();
		}

		//fb banner show
		FBAudienceNetwork.instance.ShowAdBanner();
	} // end

	/// <summary>
	/// Returns true both after starting a Unity video and in the debugged editor, where nothing
	/// plays; the outcome arrives later through HandleShowResult.
	/// </summary>
	private bool IsVideoRewardedShown() {
		if (Application.platform == RuntimePlatform.WindowsEditor && AppHelper.instance.isBeingDebugged) {
			return true;
		}

		InitUnityAd ();
		if (Advertisement.IsReady("rewardedVideo")) {
			var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
            return true;
        }

        return false;
	}
		 
	/// <summary>
	/// When no Unity video is ready, falls back to a Facebook interstitial. On the wheel-of-fortune
	/// menu with pointWatchInterstitialBannerInsteadOfVideo above 0, a shown interstitial counts as
	/// a finished video with the banner flag set and the watched flag cleared, so no follow-up
	/// interstitial is requested. A missing interstitial or any other menu opens the popup; if
	/// ShowInterstitial returns false, no popup appears.
	/// </summary>
	public void ShowRewardedAd() {
        if (IsVideoRewardedShown()) {
			if (Application.platform == RuntimePlatform.WindowsEditor && AppHelper.instance.isBeingDebugged) {
				VideoIsCompleted ();
			}
        }
        else {
			bool warningToShow = false;
			if (FBAudienceNetwork.instance.IsInterstitialLoaded()) {
				if( FBAudienceNetwork.instance.ShowInterstitial() ) {
					if( GlobalHelper.instance.pointWatchInterstitialBannerInsteadOfVideo > 0 && AppHelper.instance.currentMenu == MENU_LIST.ML_WHEEL_OF_FORTUNE ) {
						isFinishedWatchingUnityAdVideo = false;
						isUsingBannerInsteadOfVideo = true;
						VideoIsCompleted();
					}
					else {
						warningToShow = true;
					}
				}

				//fb banner show
				FBAudienceNetwork.instance.ShowAdBanner();
			}
			else {
				FBAudienceNetwork.instance.LoadInterstitial();
				warningToShow = true;
			}

			if( warningToShow ) {
            	AppHelper.instance.OpenWarningPopUpBox( "MOHON MAAF!", "Maaf, video dari sponsor kami sedang diisi ulang. Silahkan dicoba beberapa saat lagi!!" );
			}
        }
	}

	/// <summary>
	/// Does nothing when the "video" placement is not ready; a finished skippable video also
	/// reaches VideoIsCompleted through the shared callback.
	/// </summary>
	public void ShowSkippableAd() {
        InitUnityAd ();
		if (Advertisement.IsReady("video")) {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show ("video", options);
        }
	}

	/// <summary>
	/// Only a finished video counts toward a reward; skipped and failed results are just logged.
	/// </summary>
	private void HandleShowResult (ShowResult result) {
		switch (result) {
		case ShowResult.Finished:
			Debug.Log ("The ad was successfully shown.");
			isFinishedWatchingUnityAdVideo = true;
			VideoIsCompleted ();
			break;
		case ShowResult.Skipped:
			Debug.Log ("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			Debug.LogError ("The ad failed to be shown.");
			break;
		}
	}

	/// <summary>
	/// Acts only on the wheel-of-fortune menu; on every other menu a completed video has no effect
	/// here.
	/// </summary>
	public void VideoIsCompleted() {
		switch( AppHelper.instance.currentMenu ) {
			case MENU_LIST.ML_WHEEL_OF_FORTUNE:
				// isUsingBannerInsteadOfVideo marks only this reward; it is cleared once sent.
				ServerHelper.instance.DBAddStar( UserHelper.instance.fbId, isUsingBannerInsteadOfVideo );
				isUsingBannerInsteadOfVideo = false;
				if( isFinishedWatchingUnityAdVideo ) {
					RequestInterstitialAd();
				}
				break;
		} // end
	} // end

} // end
