/*
 * Holds the current player's profile and counters as a scene singleton, along with a local ES2
 * save that keeps only the Facebook id. LoadSaveData either reads that save and starts the
 * Facebook connection or resets to new-user defaults. Server replies are copied in through
 * UpdateDataFromServer, which also works out the server-to-local time offset and the star timer.
 * UpdateServerData pushes server settings out to the wheel, AppHelper, GlobalHelper and the ad
 * wrapper. Server calls are keyed by fbId.
 */
using UnityEngine;
using System;
using SimpleJSON;

// manages the user related stuffs
public class UserHelper : MonoBehaviour
{
	public static UserHelper instance;

	public string phoneNumber;

	public string uId;
	public string fbId;
	public string name;
	public string email;
	public DateTime dob;
	public string gender;
	public string profilePic;

	public float points;
	public int stars;
	public float lastEarnedStar;
	public string deviceId;
	public float lastSwitchedDevice;
	public float distanceTraveled;

	public float currentBonusMultiplier;
	public float lastBonusReceived;

	public short isAppRated;

	public float created;
	public float updated;

	public string saveFile;

	// Use this for initialization
	void Awake ()
	{
		if (instance != null && instance != this) {
			Destroy (this.gameObject);
			return;
		}

		instance = this;
	}

	void Start () {

	}

	void Update () {
	}

	/// <summary>
	/// Returns true only when a save file was found. isLoadingData is set before connecting, so the
	/// post-login step in FacebookManager finishes with a header refresh and a server register or
	/// update.
	/// </summary>
	public bool LoadSaveData(){
		// dont load stuff if in window ed!!
		if (Application.platform == RuntimePlatform.WindowsEditor && AppHelper.instance.isBeingDebugged) {
			return false;
		} 


		if(ES2.Exists(saveFile)){
			Debug.Log("loading data");
			AppHelper.instance.isLoadingData = true;
			LoadNow(saveFile);
			AppHelper.instance.ConnectToFacebook ();
			return true;
		} else {
			Debug.Log("creating data");
			CreateNewUser();
			return false;
		}
	}

	/// <summary>
	/// Only points, stars and distance are reset. Ids and profile fields keep their values.
	/// </summary>
	public void CreateNewUser(){
		points = 0;
		stars = AppHelper.instance.initialStars;
		distanceTraveled = 0;
	}
	
	public void LoadUser(){
	}
	
	public void CreateNewSaveData(){
		// Writes only when no file exists, so a file that is already there is never overwritten.
		// This runs at the end of every UpdateDataFromServer.
		if(!ES2.Exists(saveFile)){
			SaveNow(saveFile);
		}
	}
	
	public void SaveNow(string fileName){
		using(ES2Writer writer = ES2Writer.Create(fileName)){
			// user information
			writer.Write(fbId, "u_fbid");
			
			writer.Save();
			Debug.Log("saved");
		}
	}
	
	public void LoadNow(string fileName){
		using(ES2Reader reader = ES2Reader.Create(fileName)){
			// ES2 names a single tag inside a file as "file?tag=name". If the tag is missing, fbId
			// is left as it was.
			string tag = fileName + "?tag=";
			
			string fbIdTag = "u_fbid";
			if(ES2.Exists(tag + fbIdTag)){
				fbId = reader.Read<string>(fbIdTag);
			}
		}
	}

	public void SetPhoneNumber(string newNumber, bool doSave = false){
		bool newUser = false;

		// New or existing is decided from the number held before the overwrite. With an empty
		// number, SetPhoneNumber("1", true) calls DBRegisterUser; with any earlier number it calls
		// DBUpdateUser.
		if (string.IsNullOrEmpty (phoneNumber)) {
			newUser = true;
		}

		phoneNumber = newNumber;

		if (doSave) {
			UpdateUser (newUser);
		}
	}

	public void UpdateUser(bool newUser){
		if (newUser) {

			// Only registration sends the referral number. The update call below leaves it out.
			ServerHelper.instance.DBRegisterUser (fbId, name, email, phoneNumber, dob, gender, profilePic, SystemInfo.deviceUniqueIdentifier, AppHelper.instance.tempReferralNumber);
		} else {
			ServerHelper.instance.DBUpdateUser (fbId, name, email, phoneNumber, dob, gender, profilePic, SystemInfo.deviceUniqueIdentifier);
		}


	}

	public void SetFbId(string num){
		fbId = num;
	}

	public void SetFacebookData(string fbName, string fbEmail, string bday, string gndr, string picUrl){
		name = fbName;
		email = fbEmail;
		gender = gndr;
		profilePic = picUrl;

		if (!string.IsNullOrEmpty (bday)) {
			// Facebook's MM/dd/yyyy, read the same in every culture. Convert.ToDateTime throws if the
			// birthday text cannot be parsed.
			dob = System.Convert.ToDateTime (bday, System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	public void UpdateDataFromServer(string theId, string theFbid, string theName, string theMail, string thePhone, string theGender, string thePpic, int theStars, float theLastEarnedStar, string theDeviceId, float theLastSwitchedDevice, int thePoints, float theBonusMultiplier, float theLastBonusReceived, int theAppIsRated, float theCreated, float theUpdated, float theServerTime){
		uId = theId;
		fbId = theFbid;
		name = theName;
		email = theMail;
		phoneNumber = thePhone;
		gender = theGender;
		profilePic = thePpic;
		stars = theStars;
		lastEarnedStar = theLastEarnedStar;
		deviceId = theDeviceId;
		lastSwitchedDevice = theLastSwitchedDevice;
		points = thePoints;
		currentBonusMultiplier = theBonusMultiplier;
		lastBonusReceived = theLastBonusReceived;
		created = theCreated;
		updated = theUpdated;
		isAppRated = (short)theAppIsRated;

		FacebookManager.instance.PostScoresToFacebook ((int)points);

		AppHelper.instance.currentServerTime = theServerTime;

		// Server time minus the current local UTC Unix time. For example, a server time of 50000
		// with a local time of 49990 gives an offset of 10.
		AppHelper.instance.timeDiffServerAndLocal = AppHelper.instance.currentServerTime - (float)GeneralHelper.instance.DateTimeToUnixTimestamp(System.DateTime.UtcNow);

		// A star is due maxTimeToGetStar (a day, 86400 s) after the last one. Earned at 1000 with a
		// server time of 50000, that leaves 37400 s.
		AppHelper.instance.currentTimeRemainingToGetStar = lastEarnedStar + AppHelper.instance.maxTimeToGetStar - theServerTime;

		AppHelper.instance.UpdateHeaderInfo ();

		GeneralHelper.instance.ChangeText (AppHelper.instance.textReferralNumber, uId + "-" + fbId);

		// Adding zero only clamps the server's star count into 0 to maxStars. For example, 12
		// stars with a maximum of 10 becomes 10.
		AddStars (0, false);

		CreateNewSaveData ();
	}

	public void UpdateServerData(float prize01, float prize02, float prize03, float prize04, float prize05, float prize06, float prize07, float prize08, float prize09, float prize10,
		float prize11, float prize12, float theEventBonusMultiplier,
		float pulsaCost01, float pulsaCost02, float pulsaCost03, float pulsaCost04, float pulsaCost05,
		JSONArray spinSpeedArray, float multIncreaseAmount, float multMaxAmount, float multDivider, float minChangerValue, float maxChangerValue, int startChangerValue,
		int numTriesForVid,
		int fbShareNum, float pointInterstitialInsteadOfVideo, int useAppNextAd, int useMoblyftAd, int useMoblyftFirst,
		int serverVer){
		// Wheel slots are indexed 0 to 11, in the same order as prize01 to prize12.
		SpinWheel.instance.UpdateWheelPrize (0, prize01);
		SpinWheel.instance.UpdateWheelPrize (1, prize02);
		SpinWheel.instance.UpdateWheelPrize (2, prize03);
		SpinWheel.instance.UpdateWheelPrize (3, prize04);
		SpinWheel.instance.UpdateWheelPrize (4, prize05);
		SpinWheel.instance.UpdateWheelPrize (5, prize06);
		SpinWheel.instance.UpdateWheelPrize (6, prize07);
		SpinWheel.instance.UpdateWheelPrize (7, prize08);
		SpinWheel.instance.UpdateWheelPrize (8, prize09);
		SpinWheel.instance.UpdateWheelPrize (9, prize10);
		SpinWheel.instance.UpdateWheelPrize (10, prize11);
		SpinWheel.instance.UpdateWheelPrize (11, prize12);

		AppHelper.instance.redeemPointsCost [0] = pulsaCost01;
		AppHelper.instance.redeemPointsCost [1] = pulsaCost02;
		AppHelper.instance.redeemPointsCost [2] = pulsaCost03;
		AppHelper.instance.redeemPointsCost [3] = pulsaCost04;
		AppHelper.instance.redeemPointsCost [4] = pulsaCost05;

		AppHelper.instance.totalNumToDisplayFbShare = fbShareNum;

		float tempBonus = 1;
		// The multiplier never drops below 1. A value of 0.5 or 0 becomes 1, while 2 stays 2.
		if (theEventBonusMultiplier > 1) {
			tempBonus = theEventBonusMultiplier;
		}
		AppHelper.instance.eventBonusPoinMultiplier = tempBonus;


		// The server sends a percentage. For example, 25 becomes 0.25.
		GlobalHelper.instance.pointWatchInterstitialBannerInsteadOfVideo = pointInterstitialInsteadOfVideo / 100f;

		AdWrapperManager.instance.SetTotalVideoCounter (numTriesForVid);

		AppHelper.instance.serverLatestVersion = serverVer;

		bool tempUseAppNext = false;
		// Only the exact value 1 turns a flag on. Any other integer turns it off, and the two
		// flags below follow the same rule.
		if (useAppNextAd == 1) {
			tempUseAppNext = true;
		}
		GlobalHelper.instance.isUsingNewestAdService = tempUseAppNext;


		bool tempUseMoblyft = false;
		if (useMoblyftAd == 1) {
			tempUseMoblyft = true;
		}
		GlobalHelper.instance.isUsingMoblyftAdService = tempUseMoblyft;

		bool tempUseMoblyftFirst = false;
		if (useMoblyftFirst == 1) {
			tempUseMoblyftFirst = true;
		}
		GlobalHelper.instance.isUsingMoblyftFirst = tempUseMoblyftFirst;
	}

	public void AddStars(int val, bool isRegeneratedStar = false){
		// Kept within 0 to maxStars. For example, 9 + 3 with a maximum of 10 gives 10, and 1 - 3
		// gives 0.
		stars = Mathf.Clamp (stars + val, 0, AppHelper.instance.maxStars);
	}

	public void AddPoints(float pts){
		points += pts;

		// Kept within 0 to 999999 before the header shows it. For example, 999990 + 20 gives
		// 999999.
		if (points < 0) {
			points = 0;
		} else if (points > 999999) {
			points = 999999;
		}

		AppHelper.instance.ChangeHeaderPoints (points);
	}

	public void SwitchDeviceId(){
		ServerHelper.instance.DBSwitchID (fbId, SystemInfo.deviceUniqueIdentifier);
	}

	public void RegenStar(){
		ServerHelper.instance.DBRegenStar (fbId);
	}

	public void RateApp(){
		ServerHelper.instance.DBDoRate (fbId);
	}

	public void RequestPulsa(int val){
		// val indexes redeemReward, and the cast drops any fraction from that float before the
		// request is sent.
		ServerHelper.instance.DBRedeemPulsa (fbId, ((int)AppHelper.instance.redeemReward[val]), SystemInfo.deviceUniqueIdentifier, AppHelper.instance.versionNumber);
	}

	public void GetWinnersList(){
		ServerHelper.instance.StartGetWinnersCoroutine (fbId);
	}
}
