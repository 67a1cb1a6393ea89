/*
 * Runs the app's screens from one persisted object. Most work goes through SwitchMenu, which hides
 * every panel and then turns on the one requested, keeping currentMenu so a repeat request does
 * nothing. Start picks the first screen from whether saved user data loads. The first-login panel
 * slides between steps with iTween, and disableInput blocks taps until a tween's completion
 * callback clears it. Popups and the confirmation dialog send answers back through shared state:
 * currentRedeemRequestValue, isRequestingToExitApp, the device id check and the server's last
 * event name. Work such as server calls, ads and Facebook posts is passed on to other singletons.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;
using Facebook.Unity;

public class AppHelper : MonoBehaviour {

	//----- ASSIGN IN INSPECTOR -----

	public static AppHelper instance;
	/// <summary>
	/// When versionNumber is below serverLatestVersion, SpinTheWheel shows an update warning and
	/// returns before any spin.
	/// </summary>
	public int versionNumber;
	public int serverLatestVersion;
	/// <summary>
	/// Only takes effect together with the Windows editor platform check. It then forces
	/// FacebookIsConnected to true, seeds a test user, skips the login screen and adds a star on
	/// each spin.
	/// </summary>
	public bool isBeingDebugged;

	public string appName;
	/// <summary>
	/// Passed with emailEndNum as the range argument of the email and newsletter server calls.
	/// </summary>
	public int emailStartNum;
	public int emailEndNum;
	public Color activeMenuButtonColor;
	public Color inactiveMenuButtoncolor;
	public int initialStars;
	public int maxStars;
	public float maxTimeToGetStar;
	public float timeBetweenCheckIn;

	/// <summary>
	/// Seconds left until the next star. UpdateStarTimer lowers it by each frame's delta time.
	/// </summary>
	public float currentTimeRemainingToGetStar = 0f;
	public float currentServerTime = 0f;
	public float currentLocalTime = 0f;

	public float timeDiffServerAndLocal = 0f;

	/// <summary>
	/// Reset to 1 in Awake whatever the Inspector value is.
	/// </summary>
	public float eventBonusPoinMultiplier;
	/// <summary>
	/// Parallel to redeemPointsCost and to the cart labels, indexed 0 to 4 by redeem choice.
	/// UpdateCart loops over redeemPointsCost.Length, so the other arrays must be at least that
	/// long.
	/// </summary>
	public float[] redeemReward;
	public float[] redeemPointsCost;

	[HideInInspector]
	public MENU_LIST currentMenu;

	/// <summary>
	/// -1 means no redeem is pending. ConfirmAnswer only returns to the cart or sends a request
	/// when this is 0 or more.
	/// </summary>
	public int currentRedeemRequestValue;
	/// <summary>
	/// OpenBanner shows the banner once currentNumForBanner reaches this threshold. After each
	/// display the threshold is rerolled.
	/// </summary>
	public int numToOpenBanner;
	public int currentNumForBanner;
	[HideInInspector]
	public bool bannerImageLoaded;
	[HideInInspector]
	public bool disableInput;
	[HideInInspector]
	public string tempPhoneNumber;
	[HideInInspector]
	public string tempReferralNumber;
	[HideInInspector]
	public bool isRequestingToConnectToFb;
	[HideInInspector]
	public bool isLoadingData;
	[HideInInspector]
	public bool isRequestingToExitApp;
	public bool canLoadingBeCanceled;
	public bool isTakingScreenshot;
	/// <summary>
	/// Set by RateApp when the app is not yet rated. On the next resume it makes OnApplicationPause
	/// report the rating instead of refreshing the user.
	/// </summary>
	public bool isRatingApp;
	/// <summary>
	/// When set, ClosePopUpBox moves to ML_MORE_STARS after closing and then clears it.
	/// </summary>
	public bool isShowingWarningBeforeMoreStar;
	[HideInInspector]
	public bool isShowingPutScoreInServerMsg;

	/// <summary>
	/// Update copies this onto objectFbShareButton's active state every frame.
	/// </summary>
	[HideInInspector]
	public bool isDisplayingShareFbButton;
	/// <summary>
	/// Reload value for the countdown that UpdateTimeToDisplayFbShareButton runs on
	/// currentNumToDisplayFbShare.
	/// </summary>
	public int totalNumToDisplayFbShare;
	public int currentNumToDisplayFbShare;


	//ASSIGN IN INSPECTOR
	public GameObject headerObjectButton;
	public GameObject objectLoadingScreen;
	public GameObject objectHome;
	public GameObject objectWoF;
	public GameObject objectLights;
	public GameObject objectFartCheckIn;
	public GameObject objectSlotMachine;
	public GameObject objectGeneralGame;
	public GameObject objectInfo;
	public GameObject objectMap;
	public GameObject objectLeaderboard;
	public GameObject objectCart;
	public GameObject objectConfirm;
	public GameObject objectPopUpBox;
	public GameObject objectDailyBonus;
	public GameObject objectCameraMap;
	public GameObject objectFbShareButton;
	public GameObject objectLoadingLogoApp;
	public GameObject objectLoadingLogoFart;

	public GameObject objectGetEmails;

	// MENU INITIAL
	public GameObject objectInitialLogin;
	public UIInput inputInitPhoneNumber;
	public UILabel textInitPhoneNumber;
	public UILabel textInitReferral;
	public UILabel textInitFacebook;
	public UISprite spriteInitBackground;

	// MENU WHEEL OF FORTUNE
	public UISprite spriteSpinButton;
	public UISprite spriteStopButton;
	public UILabel textSpinMultiplier;
	public UILabel textSpinScore;

	// BANNER
	public UITexture spriteBanner;
	public UILabel textHeaderBanner;
	public UILabel textDescBanner;
	public UISprite spriteBoxBanner;
	public string textLinkBanner;

	// MENU INFO
	public UILabel textReferralDisclaimer;
	public UILabel textReferralNumber;
	public UIInput inputPhoneNumber;
	public UILabel textPhoneNumber;
	public UILabel textMoreCoins;

	// HISTORY
	public GameObject mapObjectHistory;

	// MENU LEADERBOARD
	public UITexture[] rankProfilePic;
	public UILabel[] rankTextName;
	public UILabel[] rankTextTraveled;
	public GameObject[] rankGameObject;

	// MENU CART
	public UILabel cartTextPhone;
	public UILabel[] cartTextReward;
	public UILabel[] cartTextPointCost;

	// MENU CONFIRMATION
	public UILabel confirmText;
	/// <summary>
	/// Index 0 is the single-button layout, and indexes 1 and 2 together form the two-choice
	/// layout. ShowConfirmation needs at least three entries.
	/// </summary>
	public GameObject[] objectConfirmChoice;

	// MENU POP UP BOX
	public UILabel popupTextCurrentPoints;
	public UILabel popupTextAddedPoints;
	public UILabel popupTextAddedPulsa;
	public UILabel popupTextServerMessage;
	public GameObject popupObjectButtonOk;
	public GameObject popupObjectButtonReload;
	public GameObject popupObjectButtonCancel;

	// MENU DAILY BONUS
	public UILabel dailyBonusTextPoint;
	public UILabel dailyBonusTextMultiplier;

	// MENU HEADER BUTTON
	public UITexture headerProfilePicture;
	public UILabel headerTextName;
	public UILabel headerTextPoin;
	public UISprite spriteButtonMenu;
	public UISprite spriteButtonInfo;
	public UISprite spriteButtonLeaderboard;
	public UISprite spriteButtonCart;
	public GameObject objectBackIcon;
	public GameObject objectHomeIcon;
	public GameObject objectInfoIcon;
	public GameObject objectLeaderboardIcon;
	public GameObject objectPointIcon;
	public UILabel textPointIcon;

	/// <summary>
	/// Keeps one instance: a duplicate destroys its own GameObject and returns before touching any
	/// panels.
	/// </summary>
	void Awake () {
		if(instance != null && instance != this) {
			// Destroy this game object and be done with it
			Destroy(gameObject);
			return;
		} else {
			// Set everything as usual
			instance = this;
			// This makes sure the instance is kept when switching to another scene
			DontDestroyOnLoad(gameObject);
		}
		// These panels are active when Awake runs; the first SwitchMenu call from Start then hides
		// everything except its target.
		objectWoF.SetActive(true);
		objectLeaderboard.SetActive(true);
		objectLeaderboard.SetActive(true);

		eventBonusPoinMultiplier = 1f;
	}

	void Start () {

		canLoadingBeCanceled = false;
		// Gives UserHelper a fixed test identity in editor debug mode, so the Facebook and phone
		// checks in the login flow pass.
		if(Application.platform == RuntimePlatform.WindowsEditor && isBeingDebugged) {
			UserHelper.instance.SetPhoneNumber("081234567890", false);
			UserHelper.instance.fbId = "100000000000001";
			UserHelper.instance.name = "My Name";
		}
		// ML_MAX is never a valid target, so this guarantees the SwitchMenu call below is not
		// dropped as "already showing".
		currentMenu = MENU_LIST.ML_MAX;
		disableInput = false;
		// Saved data, or editor debug, goes straight to home with the login background alpha at 0.
		// Otherwise the background is shown and the login screen opens.
		if(UserHelper.instance.LoadSaveData() || ((Application.platform == RuntimePlatform.WindowsEditor) && isBeingDebugged)) {
			UpdateInitialLoginBgAlpha(0f);
			UpdateHeaderInfo();
			SwitchMenu(MENU_LIST.ML_HOME, false);
		} else {
			spriteInitBackground.gameObject.SetActive(true);
			SwitchMenu(MENU_LIST.ML_INITIAL_LOGIN, false);
		}
		UserHelper.instance.AddStars(0, false);
		UserHelper.instance.AddPoints(0); // buat update UI pts

		// No redeem is pending at startup.
		currentRedeemRequestValue = -1;
		GeneralHelper.instance.ChangeText(textReferralDisclaimer, "Ajak teman anda untuk memakai aplikasi ini. Anda dan teman anda yang melakukan registrasi dengan kode ini akan masing-masing mendapat poin tambahan!");

		float berapaDetik = (float)GeneralHelper.instance.DateTimeToUnixTimestamp(new DateTime(2015, 10, 30, 0, 0, 0));

		float berapaDetik2 = (float)GeneralHelper.instance.DateTimeToUnixTimestamp(new DateTime(2015, 10, 29, 0, 0, 0));

		Debug.Log("===== DEVICE ID : "+SystemInfo.deviceUniqueIdentifier);

		// Requests the banner image. OpenBanner shows nothing until bannerImageLoaded is true.
		GlobalHelper.instance.GetBannerImage("", "", "", "");
	}

	// masih belum dipakai
	IEnumerator SortEmail() {

		string email1 = "";
		email1.TrimEnd('\r', '\n','\t');

		string email2 = "";
		email2.TrimEnd('\r', '\n','\t');

		string email3 = "";
		email3.TrimEnd('\r', '\n','\t');

		string email = email1 + email2 + email3;

		string[] thisArray = email.Split(',');

		Debug.Log("=== start");
		string toDisplay = "";
		// Every 490 entries are logged as one line, and the remainder is logged after the loop.
		// The coroutine yields one frame per entry.
		int stopAt = 490;

		for(int i = 0; i < thisArray.Length; i++) {
			toDisplay += thisArray[i] + ",";
			if((i + 1) % stopAt == 0) {
				Debug.Log("Email : "+toDisplay);
				toDisplay = "";
			}
			yield return 0;
		}
		Debug.Log("Email : "+toDisplay);
	}

	/// <summary>
	/// Puts "uId-fbId" on the system clipboard by loading it into a TextEditor, selecting all and
	/// copying.
	/// </summary>
	public void CopyToClipboard() {
		TextEditor te = new TextEditor();
		te.text = UserHelper.instance.uId+"-"+UserHelper.instance.fbId;
		te.SelectAll();
		te.Copy();
	}

	/// <summary>
	/// Unity calls this with false when the app returns to the foreground. All the work here
	/// happens on that resume.
	/// </summary>
	void OnApplicationPause(bool pause) {
		// Check the pauseStatus to see if we are in the foreground
		// or background
		if (pause) {
			//app is going to background.
		} else {

			canLoadingBeCanceled = false;
			// Coming back from the store page opened by RateApp on an unrated app records the
			// rating. Any other resume refreshes the user through ResetTimer.
			if(isRatingApp && UserHelper.instance.isAppRated == 0) {
				UserHelper.instance.RateApp();
			} else {
				ResetTimer();
			}

			isRatingApp = false;
		}
	}

	void ResetTimer() {
		// Refreshes only a fully registered user: Facebook connected and a phone number stored.
		// The false argument matches the "upduser" replay in ClosePopUpBox.
		if(FacebookIsConnected() && !string.IsNullOrEmpty(UserHelper.instance.phoneNumber)) {
			UserHelper.instance.UpdateUser(false);
		}
	}

	void Update() {
		UpdateStarTimer();

		switch(currentMenu) {
		case MENU_LIST.ML_HOME:
			break;
		}

		objectFbShareButton.SetActive(isDisplayingShareFbButton);
	}

	/// <summary>
	/// Only counts while stars are below maxStars. Example: with 1.5 s left at 0.02 s per frame,
	/// the 75th frame reaches 0 and calls RegenStar once. The value then stays at or below zero, so
	/// RegenStar is not repeated until the timer is set again elsewhere.
	/// </summary>
	void UpdateStarTimer() {
		string timerStr = "Full";
		if(UserHelper.instance.stars < maxStars) {
			if(currentTimeRemainingToGetStar > 0) {
				currentTimeRemainingToGetStar -= Time.deltaTime;
				if(currentTimeRemainingToGetStar <= 0) {
					UserHelper.instance.RegenStar();
				}
			} 
			timerStr = GeneralHelper.instance.FloatToTime(currentTimeRemainingToGetStar);
		}

	}

	/// <summary>
	/// Maps a button's name to a menu. Unknown names leave ML_MAX, which SwitchMenu rejects.
	/// Nothing changes while the wheel is spinning, so the spin cannot be left mid-turn.
	/// </summary>
	public void RequestToSwitchMenu(string name) {
		MENU_LIST requestedMenu = MENU_LIST.ML_MAX;

		if(currentMenu == MENU_LIST.ML_WHEEL_OF_FORTUNE && SpinWheel.instance.wheelIsSpinning) {
			return;
		}

		switch(name) {
		case "Home":
			requestedMenu = MENU_LIST.ML_HOME;
			break;
		case "Info":
			requestedMenu = MENU_LIST.ML_INFO;
			break;
		case "Trophy":
			requestedMenu = MENU_LIST.ML_LEADERBOARD;
			break;
		case "Cart":
			requestedMenu = MENU_LIST.ML_CART;
			break;
		case "ButtonWoF":
			requestedMenu = MENU_LIST.ML_WHEEL_OF_FORTUNE;
			break;
		case "ButtonLights":
			requestedMenu = MENU_LIST.ML_SPINNING_LIGHTS;
			break;
		case "ButtonFart":
			requestedMenu = MENU_LIST.ML_FART_CHECKIN;
			break;
		case "ButtonSlot":
			requestedMenu = MENU_LIST.ML_SLOT_MACHINE;
			break;
		default:
			break;
		}
		SwitchMenu(requestedMenu, false);
	}

	/// <summary>
	/// Rejects ML_MAX or higher and the menu already shown. Otherwise it resets every panel, icon,
	/// loading logo and button color to a base state, then turns on only what the requested menu
	/// needs.
	/// </summary>
	public void SwitchMenu(MENU_LIST requestedMenu, bool isSpecialCase = false) {
		if(requestedMenu >= MENU_LIST.ML_MAX || requestedMenu == currentMenu)
			return;

		headerObjectButton.SetActive(true);
		objectHome.SetActive(false);
		objectWoF.SetActive(false);
		objectGeneralGame.SetActive(false);
		objectInfo.SetActive(false);
		objectLeaderboard.SetActive(false);
		objectCart.SetActive(false);
		objectInitialLogin.SetActive(false);
		objectPopUpBox.SetActive(false);
		objectDailyBonus.SetActive(false);
		spriteSpinButton.gameObject.SetActive(true);
		spriteStopButton.gameObject.SetActive(false);
		objectLoadingLogoApp.SetActive(true);
		objectLoadingLogoFart.SetActive(false);
		objectBackIcon.SetActive(false);
		objectHomeIcon.SetActive(true);
		objectInfoIcon.SetActive(true);
		objectLeaderboardIcon.SetActive(true);
		objectPointIcon.gameObject.SetActive(false);

		//disable gps
		Input.location.Stop();

		//close banner
		CloseBanner();

		// The confirm overlay is left alone when switching to ML_CONFIRM, because callers show it
		// with ShowConfirmation just before this call.
		if(requestedMenu != MENU_LIST.ML_CONFIRM)
			ShowConfirmation(false);

		// SET ALL BUTTON TO INACTIVE COLOR
		GeneralHelper.instance.ChangeColor(spriteButtonMenu, inactiveMenuButtoncolor);
		GeneralHelper.instance.ChangeColor(spriteButtonInfo, inactiveMenuButtoncolor);
		GeneralHelper.instance.ChangeColor(spriteButtonLeaderboard, inactiveMenuButtoncolor);
		GeneralHelper.instance.ChangeColor(spriteButtonCart, inactiveMenuButtoncolor);

		switch(requestedMenu) {
		case MENU_LIST.ML_INITIAL_LOGIN:
			objectInitialLogin.SetActive(true);
			break;

		case MENU_LIST.ML_HOME:
			objectHome.SetActive(true);
			GeneralHelper.instance.ChangeColor(spriteButtonMenu, activeMenuButtonColor);
			if(FacebookIsConnected()) {
				
			}
			OpenBanner();
			break;

		case MENU_LIST.ML_INFO:
			objectInfo.SetActive(true);
			GeneralHelper.instance.ChangeColor(spriteButtonInfo, activeMenuButtonColor);
			// Copies the stored number into the temp field so UpdateInfoPhoneNumber(false) can
			// validate and display it without saving. That call then empties the temp field.
			tempPhoneNumber = UserHelper.instance.phoneNumber;
			UpdateInfoPhoneNumber(false);
			AdWrapperManager.instance.RequestInterstitialAd();
			break;

		case MENU_LIST.ML_LEADERBOARD:
			objectLeaderboard.SetActive(true);
			GeneralHelper.instance.ChangeColor(spriteButtonLeaderboard, activeMenuButtonColor);
			FBAudienceNetwork.instance.ShowAdBanner();
			FacebookManager.instance.GetScoresFromFacebook();
			break;

		case MENU_LIST.ML_CART:
			// Entering the cart always clears any pending redeem. ConfirmAnswer relies on this by
			// sending RequestPulsa before switching back here.
			currentRedeemRequestValue = -1;
			objectCart.SetActive(true);
			UpdateCart();
			AdWrapperManager.instance.RequestInterstitialAd();
			break;

		case MENU_LIST.ML_MORE_STARS:
			// Only hides home and info, which the reset above has already hidden.
			ShowMenuMoreStars();
			break;

		case MENU_LIST.ML_CONFIRM:
			// Every panel stays hidden except the header. The confirmation overlay shown by the
			// caller is the only content.
			break;

		// GAME MENU
		case MENU_LIST.ML_WHEEL_OF_FORTUNE:
			objectWoF.SetActive(true);
			spriteSpinButton.transform.localPosition = Vector3.zero;
			objectGeneralGame.SetActive(true);
			objectBackIcon.SetActive(true);
			objectHomeIcon.SetActive(false);
			objectInfoIcon.SetActive(false);
			objectLeaderboardIcon.SetActive(false);
			objectPointIcon.gameObject.SetActive(true);
			GeneralHelper.instance.ChangeChildText(spriteSpinButton.gameObject.transform, "SpinText", "KLIK UNTUK MEMUTAR RODA");
			GeneralHelper.instance.ChangeChildText(spriteStopButton.gameObject.transform, "StopText", "KLIK LAGI UNTUK MEMBERHENTIKAN RODA");
			OpenBanner();
			// Shows the info popup when the global pointWatchInterstitialBannerInsteadOfVideo
			// value is below 1.
			if(GlobalHelper.instance.pointWatchInterstitialBannerInsteadOfVideo < 1) {
				instance.OpenWarningPopUpBox("SEKILAS INFO!", "Bila video sudah habis, kini anda akan tetap bisa memutar roda untuk bermain. Poin di roda yang diputar dengan video akan selalu lebih besar daripada poin di roda yang diputar tanpa video.");
			}
			break;
		}

		// Recorded last so that the next call's repeat guard compares against the menu now shown.
		currentMenu = requestedMenu;
	}


	/// <summary>
	/// Editor debug mode reports connected without asking the SDK. Otherwise both SDK
	/// initialization and login are required.
	/// </summary>
	public bool FacebookIsConnected() {
		Debug.Log("FacebookIsConnected");

		if(Application.platform == RuntimePlatform.WindowsEditor && isBeingDebugged) {
			return true;
		}

		return FB.IsInitialized && FB.IsLoggedIn;
	}

	public bool TwitterIsConnected() {
		return false;
	}

	/// <summary>
	/// Counts calls and shows the banner when the count reaches numToOpenBanner and the image has
	/// loaded. It then resets the count and rolls a new threshold from 0 to 4, since the integer
	/// Range upper bound is exclusive. Example: with a threshold of 2, the second call shows it. A
	/// threshold of 0 or 1 shows it on the very next call.
	/// </summary>
	public void OpenBanner() {
		currentNumForBanner++;
		if(currentNumForBanner >= numToOpenBanner && bannerImageLoaded) {
			spriteBoxBanner.gameObject.SetActive(true);
			currentNumForBanner = 0;
			numToOpenBanner = UnityEngine.Random.Range(0, 5);
		}
	}

	public void CloseBanner() {
		spriteBoxBanner.gameObject.SetActive(false);
	}

	public void GoToLinkBanner() {
		Application.OpenURL(textLinkBanner);
	}

	/// <summary>
	/// Counts down one per call. On reaching 0 it reloads from totalNumToDisplayFbShare, turns the
	/// share button on and returns true. Example: with a total of 3 starting at 3, the third call
	/// returns true.
	/// </summary>
	public bool UpdateTimeToDisplayFbShareButton() {
		currentNumToDisplayFbShare--;
		if(currentNumToDisplayFbShare <= 0) {
			currentNumToDisplayFbShare = totalNumToDisplayFbShare;
			isDisplayingShareFbButton = true;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Needs a Facebook id. If the id is missing but Facebook is connected, it starts a profile
	/// fetch and moves on without waiting. If the id is missing and Facebook is not connected, it
	/// stays put. It then slides the login panel to x = -1100, and the callback clears
	/// disableInput.
	/// </summary>
	public void InitialLoginGoToReferral() {
		if(disableInput)
			return;

		if(string.IsNullOrEmpty(UserHelper.instance.fbId) && FacebookIsConnected()) {
			FacebookManager.instance.GetFacebookProfileData();
		} else if(string.IsNullOrEmpty(UserHelper.instance.fbId))
			return;

		disableInput = true;
		UpdateHeaderInfo();
		iTween.MoveTo(objectInitialLogin, iTween.Hash("x", -1100, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "InitialLoginReferralDisplayed"));
	}

	/// <summary>
	/// Tweens to the same referral position, -1100, without checking disableInput or setting it.
	/// </summary>
	public void InitialLoginBackToReferral() {
		iTween.MoveTo(objectInitialLogin, iTween.Hash("x", -1100, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "InitialLoginReferralDisplayed"));
	}

	/// <summary>
	/// Strips newlines, carriage returns and tabs from the typed referral before sliding to the
	/// phone step at x = -2200.
	/// </summary>
	public void InitialLoginGoToPhone() {
		if(disableInput)
			return;
		
		disableInput = true;

		tempReferralNumber = tempReferralNumber.Replace("\n", "");
		tempReferralNumber = tempReferralNumber.Replace("\r", "");
		tempReferralNumber = tempReferralNumber.Replace("\t", "");

		iTween.MoveTo(objectInitialLogin, iTween.Hash("x", -2200, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "InitialLoginReferralDisplayed"));

	}

	/// <summary>
	/// An invalid number clears the stored and typed number and shows the example hint at half
	/// alpha; input stays enabled for another try. A valid number is saved and the panel slides to
	/// -3300, whose callback starts the fade.
	/// </summary>
	public void InitialLoginGoToHome() {
		if(disableInput)
			return;

		// invalid number
		if (!IsPhoneNumberValid (tempPhoneNumber)) {
			UserHelper.instance.SetPhoneNumber("", false);
			textInitPhoneNumber.text = "Contoh: 081234567890";
			inputInitPhoneNumber.value = "";
			GeneralHelper.instance.ChangeTextAlpha(textInitPhoneNumber, 0.5f);
		} else {
			UserHelper.instance.SetPhoneNumber(tempPhoneNumber, true);
			disableInput = true;

			iTween.MoveTo(objectInitialLogin, iTween.Hash("x", -3300, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "InitialLoginReadyToFade"));
		}
	}

	public void InitialLoginPhoneDisplayed() {
		disableInput = false;
	}

	public void InitialLoginReferralDisplayed() {
		disableInput = false;
	}

	/// <summary>
	/// Fades the login background from alpha 1 to 0 over 0.2 s, calling UpdateInitialLoginBgAlpha
	/// on each step. Home is switched in at once, without waiting for the fade, and
	/// InitialLoginBGIsHidden releases input when the fade ends.
	/// </summary>
	public void InitialLoginReadyToFade() {
		iTween.ValueTo(spriteInitBackground.gameObject, iTween.Hash("time", 0.2f, "from", 1f, "to", 0f, "onupdate", "UpdateInitialLoginBgAlpha", "onupdatetarget", gameObject, "oncomplete", "InitialLoginBGIsHidden", "oncompletetarget", gameObject));
		SwitchMenu(MENU_LIST.ML_HOME, false);
	}

	void UpdateInitialLoginBgAlpha(float alpha) {
		GeneralHelper.instance.ChangeSpriteAlpha(spriteInitBackground, alpha);
	}

	void InitialLoginBGIsHidden() {
		disableInput = false;
	}

	/// <summary>
	/// Updates the label, then moves a connected user on: with no phone number to the referral
	/// step, otherwise to GoToHome, which validates tempPhoneNumber.
	/// </summary>
	public void UpdateInitFacebookConnected() {
		string display = "HUBUNGKAN SEKARANG!";

		if(FacebookIsConnected())
			display = "TERHUBUNG";

		GeneralHelper.instance.ChangeText(textInitFacebook, display);

		if(FacebookIsConnected()) {
			if(string.IsNullOrEmpty(UserHelper.instance.phoneNumber)) {
				InitialLoginGoToReferral();
			} else {
				InitialLoginGoToHome();
			}
		}
	}

	/// <summary>
	/// The placeholder label is fully opaque while the field is empty and half transparent once
	/// text is typed.
	/// </summary>
	public void PhoneIsTyped(string val) {
		if(string.IsNullOrEmpty(val)) {
			GeneralHelper.instance.ChangeTextAlpha(textInitPhoneNumber, 1);
		} else {
			GeneralHelper.instance.ChangeTextAlpha(textInitPhoneNumber, 0.5f);
		}
		tempPhoneNumber = val;
	}

	public void ReferralIsTyped(string val) {
		if(string.IsNullOrEmpty(val)) {
			GeneralHelper.instance.ChangeTextAlpha(textInitReferral, 1);
		} else {
			GeneralHelper.instance.ChangeTextAlpha(textInitReferral, 0.5f);
		}
		tempReferralNumber = val;
	}

	/// <summary>
	/// Valid means starting with "08" and 9 to 15 characters long. Example: "0812345" (7
	/// characters) fails, while a 12-character string starting "08" passes. The length-under-2 test
	/// comes first, so Substring never gets a string that is too short. A null argument throws.
	/// </summary>
	public bool IsPhoneNumberValid(string phoneNum) {
		if(phoneNum.Length < 2 || string.Compare(phoneNum.Substring(0, 2), "08") != 0 || phoneNum.Length < 9 || phoneNum.Length > 15) {
			return false;
		}
		return true;
	}

	public bool IsDeviceIdTheSame() {
		// Equal only when the current device identifier matches the one stored for the user.
		return string.Compare(SystemInfo.deviceUniqueIdentifier, UserHelper.instance.deviceId) == 0;
	}

	/// <summary>
	/// On a mismatch, opens a two-choice confirmation. ConfirmAnswer's device branch then switches
	/// the id or goes home.
	/// </summary>
	public void CheckDeviceID() {
		if(!IsDeviceIdTheSame()) {
			string disp = "ID unik ponsel anda berubah sejak terakhir kali dipakai. Apakah anda ingin mengubah ID unik anda menjadi yang baru? (ID unik hanya bisa diubah dua minggu sekali)";
			instance.ShowConfirmation(true, 2, disp);
			instance.SwitchMenu(MENU_LIST.ML_CONFIRM);
		}
	}

	public void UpdateHeaderInfo() {
		// The profile picture loads only when a URL is stored; the name and points labels refresh
		// either way.
		if(string.IsNullOrEmpty(UserHelper.instance.profilePic) == false) {
			FacebookManager.instance.LoadProfilePic();
		}
		ChangeHeaderName(UserHelper.instance.name);
		ChangeHeaderPoints(UserHelper.instance.points);
	}

	public void ChangeHeaderName(string name) {
		GeneralHelper.instance.ChangeText(headerTextName, name);
	}

	/// <summary>
	/// Zero or negative points show "0". The same string goes to the header, with a points suffix,
	/// and to the in-game point icon.
	/// </summary>
	public void ChangeHeaderPoints(float pts) {
		string displayPoin = "0";
		if(pts > 0) {
			displayPoin = GeneralHelper.instance.FormatDisplayValue(pts);
		}
		GeneralHelper.instance.ChangeText(headerTextPoin, displayPoin+" poin");
		GeneralHelper.instance.ChangeText(textPointIcon, displayPoin);
	}

	public void WatchVideo() {
		AdWrapperManager.instance.ShowRewardedAd();
	}

	/// <summary>
	/// Negative values act as "not applicable". A negative theAddPts hides the added-points line.
	/// The top-up line appears only when theAddPls and theCostPls are both 0 or more, and that same
	/// case posts a share message to Facebook and opens a tweet.
	/// </summary>
	public void OpenPopUpBox(int theCurPts, int theCurStars, int theAddStars, float theNxtStar, int theAddPts, int theAddPls, int theCostPls, float theAddDist, int theTtlReqSent, int theTtlReqReplied) {
		objectPopUpBox.SetActive(true);
		popupObjectButtonOk.SetActive(true);
		popupObjectButtonReload.SetActive(false);
		popupObjectButtonCancel.SetActive(false);
		popupTextCurrentPoints.gameObject.SetActive(true);
		GeneralHelper.instance.ChangeText(popupTextCurrentPoints, GeneralHelper.instance.FormatDisplayValue(theCurPts)+" POIN");
		popupTextAddedPoints.gameObject.SetActive(theAddPts >= 0);
		GeneralHelper.instance.ChangeText(popupTextAddedPoints, "Anda mendapat : "+GeneralHelper.instance.FormatDisplayValue(theAddPts)+" poin.");
		popupTextAddedPulsa.gameObject.SetActive(theAddPls >= 0 && theCostPls >= 0);
		GeneralHelper.instance.ChangeText(popupTextAddedPulsa, "Anda berhasil menukarkan "+GeneralHelper.instance.FormatDisplayValue(theCostPls)+" poin untuk pulsa Rp. "+GeneralHelper.instance.FormatDisplayValue(theAddPls)+". Pulsa anda akan ditop up dalam waktu kurang dari 3 x 24 jam");


		if(theAddPls >= 0 && theCostPls >= 0) {
			string shareMessage = "Saya baru saja mendapat pulsa gratis sebanyak Rp. "+GeneralHelper.instance.FormatDisplayValue(theAddPls)+" dari aplikasi "+appName+". Yuk ikutan! Unduh aplikasinya sekarang juga di https://links.example/app";
			string shareMessageTwitter = "Saya baru mendapat pulsa gratis sebanyak Rp. "+GeneralHelper.instance.FormatDisplayValue(theAddPls)+" dr @sample_wheel_id. Unduh aplikasinya di https://links.example/app";
			FacebookManager.instance.PostMessageToFacebook(shareMessage);
			DoTweet(shareMessageTwitter);
		}
	}

	/// <summary>
	/// OK-only layout. OpenMessagePopUpBox fills in the text.
	/// </summary>
	public void OpenWarningPopUpBox(string title, string message) {
		popupObjectButtonOk.SetActive(true);
		popupObjectButtonReload.SetActive(false);
		popupObjectButtonCancel.SetActive(false);
		OpenMessagePopUpBox(title, message);
	}

	/// <summary>
	/// Reload and Cancel layout, handled by RetryPopUpBox and CancelPopUpBox.
	/// </summary>
	public void OpenSelectPopUpBox(string title, string message) {
		popupObjectButtonOk.SetActive(false);
		popupObjectButtonReload.SetActive(true);
		popupObjectButtonCancel.SetActive(true);
		OpenMessagePopUpBox(title, message);
	}

	/// <summary>
	/// Reuses the points labels: the title goes in the current-points label and the message in the
	/// added-points label, and the top-up line is hidden.
	/// </summary>
	void OpenMessagePopUpBox(string title, string message) {
		
		objectPopUpBox.SetActive(true);
		popupTextCurrentPoints.gameObject.SetActive(true);
		GeneralHelper.instance.ChangeText(popupTextCurrentPoints, title);
		popupTextAddedPoints.gameObject.SetActive(true);
		GeneralHelper.instance.ChangeText(popupTextAddedPoints, message);
		popupTextAddedPulsa.gameObject.SetActive(false);
	}

	public void UpdateServerMessage(string message) {
		GeneralHelper.instance.ChangeText(popupTextServerMessage, message);
	}

	/// <summary>
	/// Replays the server event named in eventRequestedPreviously: "reguser" and "upduser" update
	/// the user with true and false, "regenstar" regenerates a star and "dorate" records the
	/// rating. Any other value replays nothing.
	/// </summary>
	public void ClosePopUpBox() {
		objectPopUpBox.SetActive(false);

		Debug.Log("==== ServerHelper.instance.eventRequestedPreviously : "+ServerHelper.instance.eventRequestedPreviously);
		switch(ServerHelper.instance.eventRequestedPreviously) {
		case "reguser":
			UserHelper.instance.UpdateUser(true);
			break;
		case "upduser":
			UserHelper.instance.UpdateUser(false);
			break;
		case "regenstar":
			UserHelper.instance.RegenStar();
			break;
		case "dorate":
			UserHelper.instance.RateApp();
			break;
		}

		if(isShowingWarningBeforeMoreStar) {
			SwitchMenu(MENU_LIST.ML_MORE_STARS);
		}
		isShowingWarningBeforeMoreStar = false;
	}

	public void CancelPopUpBox() {
		// The flag is read before it is cleared, and ClosePopUpBox runs last, so its replay
		// happens after the video counter update.
		if(isShowingPutScoreInServerMsg) {
			AdWrapperManager.instance.UpdateVideoCounter(false);
		}
		isShowingPutScoreInServerMsg = false;
		ClosePopUpBox();
	}

	public void RetryPopUpBox() {
		// Restarts the server connection only while connections are still queued.
		if(ServerHelper.instance.GetConnectionListCount() > 0) {
			ServerHelper.instance.RestartConnection();
		}
		if(isShowingPutScoreInServerMsg) {
			WatchVideo();
		}
		isShowingPutScoreInServerMsg = false;
		ClosePopUpBox();
	}

	public void OpenDailyBonusBox(int theDailyBonusPoints) {
		objectDailyBonus.SetActive(true);
		GeneralHelper.instance.ChangeText(dailyBonusTextPoint, theDailyBonusPoints+" POIN");
		GeneralHelper.instance.ChangeText(dailyBonusTextMultiplier, "Anda memiliki "+UserHelper.instance.currentBonusMultiplier+"x Bonus Harian. Buka aplikasi ini setiap hari supaya bonus anda bertambah banyak!");
	}

	public void CloseDailyBonusBox() {
		objectDailyBonus.SetActive(false);
	}

	public void ShowRedeemScreenshots() {
		Application.OpenURL("http://www.rewards.example/testimonies");
	}

	/// <summary>
	/// Hides the home and info panels.
	/// </summary>
	public void ShowMenuMoreStars() {
		objectHome.SetActive(false);
		objectInfo.SetActive(false);
	}

	/// <summary>
	/// The version check comes first, so an outdated build never spins. On the wheel screen, a user
	/// with stars requests a spin result. With no stars, a rewarded video is shown instead.
	/// </summary>
	public void SpinTheWheel() {
		if(Application.platform == RuntimePlatform.WindowsEditor && isBeingDebugged) {
			UserHelper.instance.stars++;
		}

		if(versionNumber < serverLatestVersion) {
			instance.OpenWarningPopUpBox("UPDATE APLIKASI!", "Silahkan unduh dulu versi terbaru nya dari Play Store untuk mendapat pulsa lebih banyak!");
			return;
		}

		switch(currentMenu) {
		case MENU_LIST.ML_WHEEL_OF_FORTUNE:
			if(UserHelper.instance.stars > 0) {
				GlobalHelper.instance.GetSpinWheelNum();
			} else {
				WatchVideo();
			}
			CloseBanner();
			break;
		}
		isDisplayingShareFbButton = false;
	}

	public void StopTheWheel() {
		// Stopping only applies on the wheel screen. On any other screen this does nothing.
		switch(currentMenu) {
		case MENU_LIST.ML_WHEEL_OF_FORTUNE:
			SpinWheel.instance.StopTheWheel();
			break;
		}
	}

	/// <summary>
	/// While a connect request is flagged as in progress, further taps return at once. A user who
	/// is already connected goes to the more-stars menu instead.
	/// </summary>
	public void ConnectToFacebook() {
		Debug.Log("isRequestingToConnectToFb : "+isRequestingToConnectToFb);
		if(isRequestingToConnectToFb)
			return;
		
		if(!FacebookIsConnected())
		{
			isRequestingToConnectToFb = true;
			Debug.Log("fb isn't connected");
			FacebookManager.instance.ConnectFb();
		}
		else
			SwitchMenu(MENU_LIST.ML_MORE_STARS);
	}

	public void PostToTwitter() {
		// Opens Twitter's web intent, with the message URL-escaped into the text query parameter.
		string tweetUrl = "http://twitter.com/intent/tweet";  
    	string msg = "Main game bisa dapet pulsa gratis. Yuk unduh @sample_wheel_id di https://links.example/app";
    	Application.OpenURL(tweetUrl+"?text="+WWW.EscapeURL(msg));

	}

	public void DoTweet(string message) {

		string tweetUrl = "http://twitter.com/intent/tweet";  
    	Application.OpenURL(tweetUrl+"?text="+WWW.EscapeURL(message));

	}

	public void OpenInstagram() {
		Application.OpenURL("instagram://user?username=sample_rewards_id");
	}

	public void FollowTwitter() {
		Application.OpenURL("https://twitter.com/intent/follow?original_referer=http%3A%2F%2Fwww.rewards.example%2Fwreward%2Fbanner_bh.html&ref_src=twsrc%5Etfw&region=follow_link&screen_name=sample_rewards_id&tw_p=followbutton");
	}

	
	/// <summary>
	/// The flag is only set for an unrated app, so OnApplicationPause reports the rating once, when
	/// the user returns.
	/// </summary>
	public void RateApp() {
		if(UserHelper.instance.isAppRated == 0) {
			isRatingApp = true;
		}

		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.wheel");
	}

	public void DownloadMinoLin() {
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.gifts");
	}

	/// <summary>
	/// Keeps the temp value and the input field in step while the user edits the number on the info
	/// screen.
	/// </summary>
	public void UpdatePhoneIsTyped(string val) {
		tempPhoneNumber = val;
		inputPhoneNumber.value = val;
	}

	public void UpdatePhoneNumber() {
		UpdateInfoPhoneNumber(true);
	}

	/// <summary>
	/// A valid number is stored, and saved when savePhoneNumber is true. An invalid one only clears
	/// the input field. The label always shows the stored number, and the temp value is emptied, so
	/// a second call without new typing fails validation.
	/// </summary>
	public void UpdateInfoPhoneNumber(bool savePhoneNumber) {
		//only update the phone number if number is valid
		if(IsPhoneNumberValid(tempPhoneNumber)) {
			UserHelper.instance.SetPhoneNumber(tempPhoneNumber, savePhoneNumber);
		} else {
			inputPhoneNumber.value = "";
		}
		GeneralHelper.instance.ChangeText(textPhoneNumber, UserHelper.instance.phoneNumber);
		tempPhoneNumber = "";
	}

	/// <summary>
	/// Toggles the header buttons against their current active state.
	/// </summary>
	public void HideHeaderObjects() {
		headerObjectButton.SetActive(!headerObjectButton.activeSelf);
	}

	/// <summary>
	/// Only one capture can start while isTakingScreenshot is set.
	/// </summary>
	public void TakeScreenshot() {
		if(isTakingScreenshot) return;
		StartCoroutine(ShareImageShot());
	}

	IEnumerator ShareImageShot() {
		isTakingScreenshot = true;
		
		// Waits until rendering finishes, so ReadPixels copies the complete frame.
		yield return new WaitForEndOfFrame();
		
		Texture2D screenTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
		screenTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		screenTexture.Apply();
		// Encodes the frame as PNG bytes and destroys the texture once encoded. The bytes are
		// written under persistentDataPath and then posted to Facebook.
		byte[] dataToSave = screenTexture.EncodeToPNG();
		Destroy(screenTexture);
		string destination = Path.Combine(Application.persistentDataPath, "Kabut Dunia");
		File.WriteAllBytes(destination, dataToSave);
		
		FacebookManager.instance.PostScreenshotToFacebook("image", dataToSave, "kabut.png");
	}

	public void GetCheckInHistory() {
	}

	public void MapGoToCurrentLocation() {
	}

	public bool MapIsEnabled() {
		// True only while currentMenu is ML_MAP.
		return instance.currentMenu == MENU_LIST.ML_MAP;
	}

	public void GetEmailsList() {
		// The server calls below all pass the user's Facebook id, and some also pass the Inspector
		// email range.
		ServerHelper.instance.StartGetEmailsCoroutine(UserHelper.instance.fbId, emailStartNum, emailEndNum);
	}

	public void SetupNewsletter() {
		ServerHelper.instance.DBSetupNewsletter(UserHelper.instance.fbId, emailStartNum, emailEndNum);
	}

	public void ResetNewsletter() {
		ServerHelper.instance.DBResetNewsletter(UserHelper.instance.fbId);
	}

	public void TestSendNewsletter() {
		ServerHelper.instance.DBTestSendCron(UserHelper.instance.fbId);
	}

	public void RefreshWinnersList() {
		// Hides the existing winner boxes before asking for a new list.
		WinnerDetailsHelper.instance.HideAllWinnerBoxes();
		UserHelper.instance.GetWinnersList();
	}



	public void UpdateLeaderboardRank(int num, string pPicUrl) {
	}

	/// <summary>
	/// An empty name hides the row, so unused rank slots disappear.
	/// </summary>
	public void UpdateRank(int num, string theName, int theScore) {
		GeneralHelper.instance.ChangeText(rankTextName[num], theName);
		GeneralHelper.instance.ChangeText(rankTextTraveled[num], GeneralHelper.instance.FormatDisplayValue(theScore)+" poin");
		rankGameObject[num].SetActive(!string.IsNullOrEmpty(theName));
	}

	public void UpdateCart() { // update cart changed
		// Writes one reward label and one cost label per redeem option, using the parallel arrays
		// at the same index.
		for(int a = 0; a < redeemPointsCost.Length; a++) {
			GeneralHelper.instance.ChangeText(cartTextReward[a], "Pulsa Rp. "+GeneralHelper.instance.FormatDisplayValue(redeemReward[a]));
			GeneralHelper.instance.ChangeText(cartTextPointCost[a], "Pakai "+GeneralHelper.instance.FormatDisplayValue(redeemPointsCost[a])+" poin");
		}
		// With no phone number stored, shows a prompt to enter it.
		if(string.IsNullOrEmpty(UserHelper.instance.phoneNumber)) {
			GeneralHelper.instance.ChangeText(cartTextPhone, "Masukkan nomor telpon anda!");
		} else {
			GeneralHelper.instance.ChangeText(cartTextPhone, UserHelper.instance.phoneNumber);
		}
	}

	public void ShareToFb() {
		AdWrapperManager.instance.RequestInterstitialAd();
		FacebookManager.instance.PostFeedToFacebook();
	}

	/// <summary>
	/// Names "Redeem01" to "Redeem05" map to indexes 0 to 4. Other names are ignored.
	/// </summary>
	public void RedeemPoint(string name) {
		switch(name) {
		case "Redeem01":
			RequestRedeemPoint(0);
			break;
		case "Redeem02":
			RequestRedeemPoint(1);
			break;
		case "Redeem03":
			RequestRedeemPoint(2);
			break;
		case "Redeem04":
			RequestRedeemPoint(3);
			break;
		case "Redeem05":
			RequestRedeemPoint(4);
			break;

		}
	}

	/// <summary>
	/// Stores the index, hides the cart and picks the dialog. With no phone it shows one button,
	/// with too few points it shows one button, and otherwise it asks Yes/No. Example: with a cost
	/// of 500 and 300 points, the one-button shortage message appears.
	/// </summary>
	public void RequestRedeemPoint(int val) {
		currentRedeemRequestValue = val;
		objectCart.SetActive(false);
		string disp = "Apakah anda yakin bahwa anda ingin menukar "+GeneralHelper.instance.FormatDisplayValue(redeemPointsCost[val])+" poin untuk mendapatkan pulsa sebanyak "+GeneralHelper.instance.FormatDisplayValue(redeemReward[val])+" untuk nomor telpon "+UserHelper.instance.phoneNumber+"?";
		int option = 2;

		if(string.IsNullOrEmpty(UserHelper.instance.phoneNumber)) {
			disp = "Silahkan masukkan nomor telpon anda dahulu sebelum melakukan penukaran pulsa!";
			option = 1;
		} else if(UserHelper.instance.points < redeemPointsCost[val]) {
			disp = "Anda tidak memiliki poin yang cukup untuk mengambil pulsa sebanyak "+GeneralHelper.instance.FormatDisplayValue(redeemReward[val])+". Silahkan putar rodanya lebih banyak lagi!";
			option = 1;
		}
		instance.ShowConfirmation(true, option, disp);
		instance.SwitchMenu(MENU_LIST.ML_CONFIRM);
	}

	public void ChangeConnectedDeviceID() {
	}

	/// <summary>
	/// numChoices 1 shows the single button; any other value shows the Yes/No pair. With display
	/// false, only the overlay is hidden and the text is left as it was.
	/// </summary>
	public void ShowConfirmation(bool display, int numChoices = 0, string displayText = "") {
		if(display) {
			if(numChoices == 1) {
				objectConfirmChoice[0].SetActive(true);
				objectConfirmChoice[1].SetActive(false);
				objectConfirmChoice[2].SetActive(false);
			} else {
				objectConfirmChoice[0].SetActive(false);
				objectConfirmChoice[1].SetActive(true);
				objectConfirmChoice[2].SetActive(true);
			}
			GeneralHelper.instance.ChangeText(confirmText, displayText);
		}
		objectConfirm.SetActive(display);
	}

	public void ConfirmAnswer(string name) {
		// Cases are checked in priority order: exit request, then device id mismatch, then pending
		// redeem. So an exit request outranks a pending redeem.
		switch(name) {
		case "No":
			if(isRequestingToExitApp) {
				isRequestingToExitApp = false;
				ShowConfirmation(false, 0, "");
			} else if(!IsDeviceIdTheSame()) {
				SwitchMenu(MENU_LIST.ML_HOME);
			} else if(currentRedeemRequestValue >= 0) {
				SwitchMenu(MENU_LIST.ML_CART);
			}
			break;
		case "Yes":
			if(isRequestingToExitApp) {
				isRequestingToExitApp = false;
				Application.Quit();
			} else if(!IsDeviceIdTheSame()) {
				UserHelper.instance.SwitchDeviceId();
				SwitchMenu(MENU_LIST.ML_HOME);
			} else if(currentRedeemRequestValue >= 0) {
				// RequestPulsa reads the index before SwitchMenu's cart case resets it to -1.
				// Reversing these two lines would send -1.
				UserHelper.instance.RequestPulsa(currentRedeemRequestValue);
				SwitchMenu(MENU_LIST.ML_CART);
			}
			break;
		case "Ok":
			// Acknowledges the one-button messages from RequestRedeemPoint by returning to the
			// cart.
			if(currentRedeemRequestValue >= 0) {
				SwitchMenu(MENU_LIST.ML_CART);
			}
			break;
		}
	}
}
