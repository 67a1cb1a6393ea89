/*
 * Drives InMobi banner, interstitial and rewarded video ads from a singleton that starts the SDK
 * with accountId in Awake. Ads load once UpdateInmobiStatus supplies ad unit ids: a non-empty
 * banner id requests the banner and turns on its use, a non-empty interstitial id creates and
 * loads the interstitial, and the same call tells AdWrapperManager which InMobi ads to use. Each
 * load-failure handler starts a coroutine that waits timeBetweenFailedRequest seconds and requests
 * again. A loaded banner hides AdmobManager's top banner, and ShowInterstitial shows the
 * interstitial when the SDK reports it ready or otherwise asks for another load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using InMobiAds.Api;
using System;

public class InMobiManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake to the first component that wakes; any later copy destroys its own GameObject.
	/// </summary>
	public static InMobiManager instance;

	private BannerAd bannerAd;

	private InterstitialAd interstitialAd;

	//RewardedVideo
	private RewardedVideoAd rewardedVideoAd;


	//InMobi credential information
	public string accountId;
	public string bannerId;
	public string interstitialId;
	public string videoRewardedId;

	/// <summary>
	/// Set when an interstitial is received and cleared when one is displayed or dismissed.
	/// </summary>
	private bool interstitialReady = false;

	//rewarded video
	private bool videoRewardedReady = false;

	/// <summary>
	/// LoadBanner requests and auto-refreshes the banner only while this is true;
	/// UpdateInmobiStatus sets it once a banner id is present.
	/// </summary>
	public bool useInmobiBanner = false;


	/// <summary>
	/// Seconds that every retry coroutine waits after a failed load.
	/// </summary>
	private float timeBetweenFailedRequest;

    void Awake(){
		if (InMobiManager.instance != null && InMobiManager.instance != this) {
			GameObject.Destroy (gameObject);
			return;
		}

		InMobiManager.instance = this;

		// accountId is read here, before UpdateInmobiStatus can run, so it has to be set before
		// Awake, for example in the Inspector.
		initializeInMobiAds();

		//sample interval to retry time
		timeBetweenFailedRequest = 21f;
    }

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {

	}

	private void initializeInMobiAds ()
	{
		new InMobiPlugin(accountId);
	}

	private void RequestBanner() {
		CreateBanner();
		LoadBanner();
	}

	private void CreateBanner() {
		if (bannerAd == null) {
			// Built only while bannerAd is null, so later calls reuse the same banner and its
			// handlers are attached just once.
			bannerAd = new BannerAd (bannerId, 320, 50, 1);
			if (bannerAd != null) {
				bannerAd.OnAdLoadSucceeded += (sender, args) => this.HandleBannerOnAdLoadSucceeded (sender, args);
				bannerAd.OnAdLoadFailed += (sender, args) => this.HandleBannerAdLoadFailed (sender, args);
			}
		}
	}

	public void LoadBanner() {
		if (bannerAd == null) {
			CreateBanner ();
		}
		if (useInmobiBanner) {
			bannerAd.LoadAd ();
			// After this request the SDK refreshes the banner every 30 seconds on its own.
			bannerAd.SetRefreshInterval (30);
			bannerAd.SetEnableAutoRefresh (true);
		}
	}

	//Interstitial
	private void RequestInterstitial() {
		CreateInterstitial ();
	}

	private void CreateInterstitial() {
		// Handlers are attached only when the ad is first built, so repeated calls reuse the same
		// ad without adding duplicate subscriptions.
		if (interstitialAd == null) {
				interstitialAd = new InterstitialAd (interstitialId);

			if (interstitialAd != null) {
				interstitialAd.OnAdLoadSucceeded += (sender, args) => this.HandleInterstitialOnAdLoadSucceeded (sender, args);
				interstitialAd.OnAdLoadFailed += (sender, args) => this.HandleInterstitialAdLoadFailed (sender, args);
				interstitialAd.OnAdDisplayed += (sender, args) => this.HandleAdDisplayed (sender, args);
				interstitialAd.OnAdDismissed += (sender, args) => this.HandleAdDismissed (sender, args);
				interstitialAd.OnAdInteraction += (sender, args) => this.HandleAdInteraction (sender, args);
				interstitialAd.OnUserLeftApplication += (sender, args) => this.HandleUserLeftApplication (sender, args);
				interstitialAd.OnAdReceived += (sender, args) => this.HandleInterstitialAdReceived (sender, args);
				interstitialAd.OnAdDisplayFailed += (sender, args) => this.HandleAdDisplayFailed (sender, args);
				interstitialAd.OnAdWillDisplay += (sender, args) => this.HandleAdWillDisplay (sender, args);
			}
		}
		// Runs on every call, whether the ad was just built or already existed.
		interstitialAd.LoadAd();
	}

	public void LoadInterstitial() {
		if (interstitialAd == null) {
			CreateInterstitial ();
		}
		// When the ad was null, CreateInterstitial has already loaded it, so this sends a second
		// load request for the same ad.
		interstitialAd.LoadAd ();
	}

	public bool IsInterstitialReady() {

		// A missing ad is built and starts loading, but it cannot be ready yet, so false is
		// returned.
		if (interstitialAd == null) {
			CreateInterstitial ();
			return false;
		} else
			return interstitialAd.isReady ();
	}

	public void ShowInterstitial()
	{
		// On a first call, IsInterstitialReady creates and loads the ad, and LoadInterstitial
		// below then requests another load.
		if (IsInterstitialReady())
		{
			interstitialAd.Show();
			Debug.Log ("in mobi show========");
		}
		else
		{
			print("Interstitial is not ready yet");
			LoadInterstitial ();
			Debug.Log ("in mobi load========");
		}
	}

	//RewardBasedVideo
	private void RequestRewardBasedVideo() {
		// CreateRewardedVideo replaces rewardedVideoAd each time, so these handlers go onto the
		// new object while any old one keeps its own.
		this.CreateRewardedVideo();
		// Register for video events.
		rewardedVideoAd.OnAdLoadSucceeded += (sender, args) => this.HandleOnAdLoadSucceeded (sender, args);
		rewardedVideoAd.OnAdLoadFailed += (sender, args) => this.HandleAdLoadFailed (sender, args);
		rewardedVideoAd.OnUserLeftApplication += (sender, args) => this.HandleUserLeftApplication (sender, args);
		rewardedVideoAd.OnAdReceived += (sender, args) => this.HandleAdReceived (sender, args);
		rewardedVideoAd.OnAdDisplayFailed += (sender, args) => this.HandleAdDisplayFailed (sender, args);
		rewardedVideoAd.OnAdWillDisplay += (sender, args) => this.HandleAdWillDisplay (sender, args);
		rewardedVideoAd.OnAdRewardActionCompleted += (sender, args) => this.HandleRewardActionCompleted (sender, args);
		LoadRewardedVideo();
	}

	private void CreateRewardedVideo() {
		// Create new rewarded video.
		rewardedVideoAd = new RewardedVideoAd(videoRewardedId);
	}

	public void LoadRewardedVideo() {
		// rewardedVideoAd starts null, so CreateRewardedVideo or RequestRewardBasedVideo has to
		// run before this.
		rewardedVideoAd.LoadAd();
	}

	private void ShowRewardBasedVideo()
	{
		// Like LoadRewardedVideo, this needs rewardedVideoAd to exist already.
		if (rewardedVideoAd.isReady())
		{
			rewardedVideoAd.Show();
		}
		else
		{
			print("Rewarded video ad is not ready yet");
		}
	}

	// ************** Banner Callback ***************
	public void HandleBannerOnAdLoadSucceeded(object sender, EventArgs args)
	{
		print("HandleOnAdLoadSucceded banner event received");
		// A loaded InMobi banner takes the place of the AdMob top banner, which is hidden only
		// when an AdmobManager exists.
		if (AdmobManager.instance != null) {
			AdmobManager.instance.HideBannerTop ();
		}

	}

	public void HandleBannerAdLoadFailed(object sender, AdLoadFailedEventArgs args)
	{
		print("HandleAdLoadFailed banner event received with message: " + args.Error);
		// Handle exception event here
		StartCoroutine (RetryLoadingBanner ());
	}

	IEnumerator RetryLoadingBanner(){
		// After the wait, CreateBanner reuses any existing banner and LoadBanner reloads it only
		// while useInmobiBanner is true.
		yield return new WaitForSeconds(timeBetweenFailedRequest);
		CreateBanner ();
		LoadBanner();
	}

	// *************** video rewarded callback ***************

	public void HandleOnAdLoadSucceeded(object sender, EventArgs args)
	{
		print("HandleOnAdLoadSucceded event received");
	}

	public void HandleAdLoadFailed(object sender, AdLoadFailedEventArgs args)
	{
		print("HandleAdLoadFailed event received with message: " + args.Error);
		// Handle exception event here
		StartCoroutine (RetryLoadingRewardedVideo ());
	}

	IEnumerator RetryLoadingRewardedVideo(){
		// A new video ad needs its handlers again, so it is requested the same way as the first.
		yield return new WaitForSeconds (timeBetweenFailedRequest);
		RequestRewardBasedVideo ();
	}

	public void HandleAdDisplayed(object sender, EventArgs args)
	{
		print("HandleAdDisplayed event received");
		// Display and dismissal both clear readiness until the next received interstitial.
		interstitialReady = false;
	}

	public void HandleAdDismissed(object sender, EventArgs args)
	{
		print("HandleAdDismissed event received");
		interstitialReady = false;
	}

	public void HandleAdInteraction(object sender, AdInteractionEventArgs args)
	{
		print("HandleAdInteraction event received " + args.Message);
		// This event can happens only for interstitial created by ad template.
		// args.Message could be "landingPageWillPresent","landingPageWillDismiss" or "landingPageInteraction"
	}

	public void HandleUserLeftApplication(object sender, EventArgs args)
	{
		print("HandleUserLeftApplication event received");
	}

	public void HandleInterstitialOnAdLoadSucceeded(object sender, EventArgs args)
	{
		print("HandleOnAdLoadSucceded event received");
		Debug.Log ("interstitial ad loaded");
	}

	public void HandleInterstitialAdLoadFailed(object sender, AdLoadFailedEventArgs args)
	{
		print("HandleAdLoadFailed event received with message: " + args.Error);
		// Handle exception event here
		Debug.Log ("interstitial ad failed : " + args.Error);
		StartCoroutine (RetryLoadingInterstitial ());
	}

	IEnumerator RetryLoadingInterstitial(){
		yield return new WaitForSeconds (timeBetweenFailedRequest);
		// CreateInterstitial already calls LoadAd, so the next line sends a second load request
		// for the same ad.
		CreateInterstitial ();
		interstitialAd.LoadAd ();
	}

	public void HandleInterstitialAdReceived(object sender, EventArgs args)
	{
		print("HandleAdReceived event received");
		interstitialReady = true;
		Debug.Log ("interstitial ad received");
	}

	public void HandleAdReceived(object sender, EventArgs args)
	{
		print("HandleAdReceived event received");
		videoRewardedReady = true;
	}

	public void HandleAdWillDisplay(object sender, EventArgs args)
	{
		print("HandleAdWillDisplay event received with message: ");
		Debug.Log ("HandleAdWillDisplay");
	}

	public void HandleAdDisplayFailed(object sender, EventArgs args)
	{
		print("HandleAdDisplayFailed event received");
		Debug.Log ("HandleAdDisplayFailed");
	}

	public void HandleRewardActionCompleted(object sender, AdRewardActionCompletedEventArgs args)
	{
		print("HandleRewardActionCompleted event received for " + args.Rewards);
		videoRewardedReady = true;
	}

	/// <summary>
	/// The first two arguments are ad unit ids; an empty id turns that ad type off in
	/// AdWrapperManager.
	/// </summary>
	public void UpdateInmobiStatus(string theInmobiBannerId, string theInmobiInterstitialId, string theUseAdmobInmobi) {
		Debug.Log ("=========||||||||| inmobibanner : " + theInmobiBannerId + ", theInmobiInterstitialId : " + theInmobiInterstitialId + ", theUseAdmobInmobi : " + theUseAdmobInmobi);

		// Both ids are stored even when empty; an empty id only skips its request below.
		bannerId = theInmobiBannerId;
		interstitialId = theInmobiInterstitialId;
		if(AdWrapperManager.instance != null) {
			// An interstitial id that is null or empty turns InMobi interstitials off in
			// AdWrapperManager; any other value turns them on.
			AdWrapperManager.instance.useInterstitialInmobi = !string.IsNullOrEmpty(theInmobiInterstitialId);
			// Only the exact string "1" turns on using both AdMob and InMobi interstitials; null
			// or any other value turns it off.
			AdWrapperManager.instance.useInterstitialBothAdmobAndInmobi = string.Compare(theUseAdmobInmobi, "1") == 0;
		}

		// A banner id requests the banner and enables useInmobiBanner for later LoadBanner calls,
		// including the retry coroutine.
		if (!string.IsNullOrEmpty (bannerId)) {
			RequestBanner ();
			useInmobiBanner = true;
		}
		if (!string.IsNullOrEmpty (interstitialId)) {
			RequestInterstitial ();
		}
	}
}
