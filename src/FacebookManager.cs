/*
 * Runs the Facebook side of the app as a scene singleton: it initializes the SDK, logs the player
 * in and, once logged in, stores the user id in UserHelper and fetches the profile, then posts
 * feed items, photos and scores and reads leaderboard scores through Graph API calls. Control runs
 * from ConnectFb to OnFbInitComplete or straight to LoginFB, then through FbLoginCallback, and
 * ends in ActionAfterFbLogin. The parsing callbacks strip carriage returns and tabs from the raw
 * text before handing it to SimpleJSON. State is shared through AppHelper flags
 * (isRequestingToConnectToFb, isLoadingData, isTakingScreenshot) and the list of running
 * leaderboard image coroutines.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using Facebook.Unity;
using SimpleJSON;
using System.Collections;
using System;
using System.Collections.Generic;

// manages the interaction with Facebook
public class FacebookManager : MonoBehaviour
{
	public static FacebookManager instance;

	string lastResponseFb;

	/// <summary>
	/// Handles of the picture downloads started for the leaderboard, kept so a new score response
	/// can stop them before starting its own.
	/// </summary>
	List<Coroutine> leaderboardImageLoads = new List<Coroutine>();

	public bool isLogginIn;

	void Awake ()
	{
		// A second copy destroys its whole GameObject and returns before touching instance, so the
		// first manager stays the one every other class reaches.
		if (instance != null && instance != this) {
			Destroy (this.gameObject);
			return;
		}
		
		instance = this;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// If the SDK is not yet initialized, login is left to OnFbInitComplete. Otherwise the app
	/// activation event is sent here and login starts only when the player is not already logged
	/// in.
	/// </summary>
	public void ConnectFb(){
		Debug.Log ("=========== Connect To FB ");
		// In the Windows editor with debugging on, the SDK is never touched.
		if (Application.platform == RuntimePlatform.WindowsEditor && AppHelper.instance.isBeingDebugged) {
			return;
		}

		if (!FB.IsInitialized) {
			// Initialize the Facebook SDK
			FB.Init (OnFbInitComplete, null);
			Debug.Log ("init fb");
		} else {
			Debug.Log ("activating fb");

			// Already initialized, signal an app activation App Event
			FB.ActivateApp ();

			if (!IsLoggedIn ()) {

				// if not logged in
				Debug.Log ("logging");
				LoginFB ();

			} else {
				Debug.Log ("user : " + AccessToken.CurrentAccessToken.UserId);
			}
		}
	}

	public bool IsLoggedIn(){
		// When debugging on a PC, a stored Facebook id counts as logged in without asking the SDK.
		// Otherwise the short-circuit reads the SDK login state only after initialization.
		if (GlobalHelper.instance.IsBeingDebuggedOnPc () && !string.IsNullOrEmpty (UserHelper.instance.fbId)) {
			return true;
		} else {
			return FB.IsInitialized && FB.IsLoggedIn;
		}
	}

	public void OnFbInitComplete(){
		
		if(AppHelper.instance.isBeingDebugged){
			Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
		}

		if (FB.IsLoggedIn) {
			// if already logged in, then just do what ever after login
			ActionAfterFbLogin();
		} else {
			// be prompted with the login screen
			LoginFB ();
		}
	}

	/// <summary>
	/// Runs once logged in, so the cached token exists when the user id is read here.
	/// </summary>
	public void ActionAfterFbLogin(){
		AppHelper.instance.UpdateInitFacebookConnected ();
		Debug.Log ("after login : " + AccessToken.CurrentAccessToken.UserId);
		// The id is stored before the profile request. The profile arrives later in
		// FetchFacebookProfileCallback, which fills in name, email and picture.
		UserHelper.instance.SetFbId (AccessToken.CurrentAccessToken.UserId);

		GetFacebookProfileData ();

		AppHelper.instance.isRequestingToConnectToFb = false;
		
		// isLoadingData is set by UserHelper.LoadSaveData only when a save file existed.
		// SetPhoneNumber("1", true) then registers the user on the server if no phone number was
		// held yet, or updates it otherwise. Clearing the flag keeps this from running again on a
		// later login.
		if (AppHelper.instance.isLoadingData) {
			AppHelper.instance.UpdateHeaderInfo ();
			UserHelper.instance.SetPhoneNumber ("1", true);
			
			AppHelper.instance.isLoadingData = false;
		}
	}

	public void LoginFB(){
		Debug.Log ("Login FB");
		List<string> perms = new List<string>();
		perms.Add("public_profile");
		perms.Add("email");
		perms.Add("user_friends");
		perms.Add("user_birthday");
		// The SDK answers in FbLoginCallback with the outcome for these four read permissions.
		FB.LogInWithReadPermissions(perms, FbLoginCallback);
	}

	/// <summary>
	/// The text recorded here is only logged in debug mode; the post-login step runs once logged in,
	/// else the connect request is over and may be made again.
	/// </summary>
	public void FbLoginCallback(IResult result) {

		// An error wins over a cancellation in the logged text, but the branch below goes only by
		// the SDK login state.
		if (!string.IsNullOrEmpty(result.Error)) {
			lastResponseFb = "Error Response:\n" + result.Error;
		}
		else if (!FB.IsLoggedIn || result.Cancelled) {
			lastResponseFb = "Login cancelled by Player";
		}
		else{
			lastResponseFb = "Login was successful!";
		}

		if (FB.IsLoggedIn) {
			ActionAfterFbLogin ();
		} else {
			AppHelper.instance.isRequestingToConnectToFb = false;
		}

		if (AppHelper.instance.isBeingDebugged) {
			Debug.Log ("last response : " + lastResponseFb);
		}
	}

	public void PostMessageToFacebook(string msg){
		string query = "me/feed";
		var postParams = new Dictionary<string, string>();
		// Reads the current token, so it needs a logged-in session. MessagePostedToFacebook only
		// logs the result.
		postParams.Add("access_token", AccessToken.CurrentAccessToken.TokenString);
		postParams.Add("message", msg);
		FB.API(query, HttpMethod.POST, MessagePostedToFacebook, postParams);
	}

	public void PostFeedToFacebook(){
		string shortMessage = "Saya baru saja mendapat poin, yang nantinya bisa ditukar dengan pulsa gratis dan hadiah lainnya, hanya dengan bermain roda hadiah.  Yuk gabung! Klik disini untuk mengunduh aplikasinya!";
		// The caption carries the referral code as uId-fbId, the same form UserHelper shows in
		// textReferralNumber. FeedPostedToFacebook receives the dialog result.
		FB.FeedShare (string.Empty, new Uri ("http://www.talroto.com/wreward/site_redirect_roda.html"), AppHelper.instance.appName, "Gunakan kode referral ini untuk mendapatkan 2,500 poin tambahan: " + UserHelper.instance.uId + "-" + UserHelper.instance.fbId, shortMessage, new Uri("http://talroto.com/wreward/logo_roda.png"), "media source", FeedPostedToFacebook);
	}

	void MessagePostedToFacebook(IResult result) {

		string FBerrorMessage = string.Empty;

		if (!string.IsNullOrEmpty (result.Error)) {
			FBerrorMessage = "Error Response:\n" + result.Error;
		} else if (AppHelper.instance.isBeingDebugged) {
			Debug.Log("result : " + result.RawResult);
		}
	}

	void FeedPostedToFacebook(IResult result) {

		string FBerrorMessage = string.Empty;

		if (!string.IsNullOrEmpty (result.Error)) {
			FBerrorMessage = "Error Response:\n" + result.Error;
		} else {

			string rawResult = result.RawResult;
			
			if (string.Compare (rawResult, string.Empty) != 0) {

				if(rawResult.Contains("\r")){
					rawResult = rawResult.Replace ("\r", string.Empty);
				}

				// clean up
				if(rawResult.Contains("\t")){
					rawResult = rawResult.Replace ("\t", string.Empty);
				}

				JSONNode json = JSON.Parse(rawResult);

				// Any value other than the exact text "true" counts as a completed share and is
				// reported to the server.
				if (string.Compare ("" + json ["cancelled"].Value, "true") != 0) {

					FeedShareToFacebook ();
				}
			}
		}
	}

	public void FeedShareToFacebook(){
		ServerHelper.instance.DBFeedShareToFb (UserHelper.instance.fbId);
	}

	public void PostScreenshotToFacebook(string fieldName, byte[] dataToSave, string fileName) {
		WWWForm wwwForm = new WWWForm();
		// The bytes go up as a multipart form field named by fieldName, with fileName as its file
		// name.
		wwwForm.AddBinaryData(fieldName, dataToSave, fileName); 
		wwwForm.AddField("Kabut Dunia", "Download sekarang juga dan buka kabut dunia milikmu sendiri!!");
		FB.API("me/photos", HttpMethod.POST,ScreenshotPostedToFacebook, wwwForm);

		// The popup opens as soon as the request is sent, before the upload finishes.
		AppHelper.instance.OpenWarningPopUpBox ("PERHATIAN", "Screenshot kabut dunia anda akan dipasang di dinding Facebook. Pastikan anda memiliki koneksi Internet. Ayo Check-in lebih banyak lagi!!");
	}

	public void GetFacebookProfileData(){
		// The picture is asked for at 110 by 110 and comes back nested as picture.data.url, which
		// the profile callback reads.
		FB.API ("/me?fields=name,email,birthday,gender,picture.width(110).height(110){url}", HttpMethod.GET, FetchFacebookProfileCallback);
	}

	public void GetFacebookFriendsHighScoreData(){
		FB.API ("/me?fields=friends{id,name,picture.width(80).height(80){url},installed}", HttpMethod.GET, FetchFacebookFriendsHighScoreCallback);
	}

	public void GetFacebookInviteFriendsData(){
		// Asks for at most five friends. FetchFacebookInviteFriendsCallback only logs what comes
		// back.
		FB.API ("/me?fields=friends.limit(5){id,name,picture.width(80).height(80){url},invitable_friends}", HttpMethod.GET, FetchFacebookInviteFriendsCallback);
	}

	public void PostScoresToFacebook (int val){
		if (Application.platform == RuntimePlatform.WindowsEditor && AppHelper.instance.isBeingDebugged) {
			return;
		}
		
		Dictionary<string, string> scoreData = new Dictionary<string, string>() {
			{"score",val.ToString()},{"access_token",AccessToken.CurrentAccessToken.TokenString}};
		
		Debug.Log ("posting to facebook, score : " + val);
		
		// Posts to the user's own scores edge. UserHelper.UpdateDataFromServer calls this with its
		// points truncated to an int.
		FB.API("/" + UserHelper.instance.fbId + "/scores", HttpMethod.POST, ScoresPostedToFacebook, scoreData);
	}

	public void GetScoresFromFacebook () {
		// An empty id or the text "-1" both count as having no Facebook account, so no request is
		// made.
		if (string.IsNullOrEmpty (UserHelper.instance.fbId) || string.Compare (UserHelper.instance.fbId, "-1") == 0) {
			return;
		}
		
		string fbAppID = "YOUR_FACEBOOK_APP_ID";

		FB.API("/" + fbAppID + "/scores?fields=score,user.limit(5)", HttpMethod.GET, ScoresReceivedFromFacebook);
	}

	void ScoresPostedToFacebook (IResult result){

		if (AppHelper.instance.isBeingDebugged) {
			Debug.Log ("===== ScoresPostedToFacebook : " + result.RawResult);
		}
	}

	void ScreenshotPostedToFacebook(IResult result) {

		string responseBuilderStr = string.Empty;
		string temp = string.Empty;

		if (!string.IsNullOrEmpty(result.Error)) {
			responseBuilderStr = "Error Response:\n" + result.Error;
		}
		else if (!temp.Contains("/picture")) {
			responseBuilderStr = "Success Response:\n" + result.RawResult;
		}
		else {
			responseBuilderStr = "Success Response:\n";
		}
		
		// Cleared whether the upload failed or succeeded, so another screenshot can start.
		AppHelper.instance.isTakingScreenshot = false;
	}

	// for retrieving score from logged in user
	void ScoresReceivedFromFacebook(IResult result) {
		
		Debug.Log (result.RawResult);
		string rawResult = result.RawResult;
		
		// Downloads still running from an earlier response are stopped first, so they cannot
		// overwrite the slots this response fills.
		StopLoadingLeaderboardProfilePic ();
		
		if (string.Compare (rawResult, string.Empty) != 0) {
			
			if(rawResult.Contains("\r")){
				rawResult = rawResult.Replace ("\r", string.Empty);
			}
			
			// clean up
			if(rawResult.Contains("\t")){
				rawResult = rawResult.Replace ("\t", string.Empty);
			}
			
			JSONNode json = JSON.Parse(rawResult);

			if (json["data"].AsArray != null) {

				JSONArray jsonArray = json["data"].AsArray;
				
				for (int k = 0; k < jsonArray.Count; k++) {
					
					// get the user id
					string theId = "" + jsonArray [k] ["user"] ["id"].Value;
					
					// get the user name
					string theName = "" + jsonArray [k] ["user"] ["name"].Value;
					
					// get the score
					string theScore = "" + jsonArray [k] ["score"].Value;
					
					// The rank slot is the entry's position in the data array, starting at 0.
					// int.Parse throws if the score text is not a whole number.
					AppHelper.instance.UpdateRank (k, theName, int.Parse (theScore));
					
					// Each download writes into rankProfilePic[k], so that array needs at least as
					// many slots as entries returned.
					leaderboardImageLoads.Add (StartCoroutine (LoadLeaderboardFacebookImage ("https://graph.facebook.com/" + theId + "/picture?width=80&height=80", AppHelper.instance.rankProfilePic, k)));
				}
			}
		}
		
	}

	void FetchFacebookProfileCallback(IResult result){
		Debug.Log (result.RawResult);
		string rawResult = result.RawResult;
		
		if (string.Compare (rawResult, string.Empty) != 0) {
			
			// clean up
			if(rawResult.Contains("\r")){
				rawResult = rawResult.Replace ("\r", string.Empty);
			}
			
			// clean up
			if(rawResult.Contains("\t")){
				rawResult = rawResult.Replace ("\t", string.Empty);
			}
			
			JSONNode json = JSON.Parse(rawResult);
			
			// Prefixing "" turns each field into a string before it is handed to UserHelper.
			string tempname = "" + json ["name"].Value;
			
			string femail = "" + json ["email"].Value;
			
			string fbday = "" + json ["birthday"].Value;
			
			string fgen = "" + json ["gender"].Value;
			
			string fbpic = "" + json ["picture"]["data"]["url"].Value;
			
			Debug.Log ("tempname : " + tempname + ", email : " + femail);
			
			// carry out the stuffs
			UserHelper.instance.SetFacebookData(tempname, femail, fbday, fgen, fbpic);
			
			AppHelper.instance.UpdateHeaderInfo();
		}
	}

	void FacebookPermissionCallback(IResult result){
		if(AppHelper.instance.isBeingDebugged){
			Debug.Log ("result : " + result.RawResult);
		}
	}

	void FetchFacebookFriendsHighScoreCallback(IResult result){
	}

	void FetchFacebookInviteFriendsCallback(IResult result){
		Debug.Log (result.RawResult);
		
		string rawResult = result.RawResult;
		
		if (string.Compare (rawResult, string.Empty) != 0) {
			
			// clean up
			if(rawResult.Contains("\r")){
				rawResult = rawResult.Replace ("\r", string.Empty);
			}
			
			// clean up
			if(rawResult.Contains("\t")){
				rawResult = rawResult.Replace ("\t", string.Empty);
			}
			
			JSONNode json = JSON.Parse(rawResult);
			
			if (json ["friends"] != null && json ["friends"] ["data"].AsArray != null) {
				
				JSONArray jsonArray = json ["friends"] ["data"].AsArray;
				
				for (int k = 0; k < jsonArray.Count; k++) {
					
					// get the fb id
					string tempId = "" + jsonArray [k] ["id"].Value;

					// get the fb name
					string tempName = "" + jsonArray [k] ["name"].Value;

					// get the fb pic url
					string tempUrl = "" + jsonArray [k] ["picture"] ["data"] ["url"].Value;
					
					Debug.Log ("temp id : " + tempId + ", name : " + tempName + ", url : " + tempUrl);
					
				}
			}
		}
	}

	public void DisplayInviteFacebookFriendDialog(){
	}

	public void DisplayRequestFacebookFriendDialog(){
	}

	public void CheckFbPermissions(){
		FB.API ("/me/permissions", HttpMethod.GET, FacebookPermissionCallback);
	}

	public void LoadProfilePic(){
		// profilePic is the URL set by SetFacebookData or UpdateDataFromServer.
		StartCoroutine (LoadFacebookImage (UserHelper.instance.profilePic, AppHelper.instance.headerProfilePicture));
	}

	public void StopLoadingLeaderboardProfilePic(){
		// The method group binds to the StopCoroutine(Coroutine) overload. Clearing afterwards
		// keeps the same handles from being stopped twice.
		leaderboardImageLoads.ForEach (StopCoroutine);
		leaderboardImageLoads.Clear ();
	}

	public void LoadLeaderboardProfilePic(int num, string pPicUrl){
		if (string.IsNullOrEmpty (pPicUrl)){
			return;
		}
	}
	
	// this one is for downloading any piasa feed images
	IEnumerator LoadFacebookImage(string imageUrl, UITexture tex){
		Texture2D facebookTexture = null;
		
		// Retries every five seconds until a texture loads, with no limit on the number of tries.
		// The loader is disposed on every pass.
		while (facebookTexture == null) {
			WWW loader = new WWW(imageUrl);
			yield return loader;
			
			if (string.IsNullOrEmpty (loader.error)) {
				facebookTexture = loader.texture;
				
				Debug.Log ("--- texture : " + facebookTexture);
				tex.mainTexture = facebookTexture;
			} 
			loader.Dispose ();
			
			// A failed load waits 5 seconds before the next try, so a broken link is not asked for every frame.
			if (facebookTexture == null) {
				yield return new WaitForSeconds (5f);
			}
		}
	}
	
	public IEnumerator LoadLeaderboardFacebookImage(string imageUrl, UITexture[] texture, int num){
		Debug.Log ("LoadLeaderboardFacebookImage ");
		Texture2D facebookTexture = null;
		
		// Same retry loop as LoadFacebookImage, except it writes into slot num of the given array.
		while (facebookTexture == null) {
			WWW loader = new WWW(imageUrl);
			yield return loader;
			
			if (string.IsNullOrEmpty (loader.error)) {
				facebookTexture = loader.texture;
				
				texture[num].mainTexture = facebookTexture;
				
			} 
			loader.Dispose ();
			
			if (facebookTexture == null) {
				yield return new WaitForSeconds (5f);
			}
		}
	}
	
}
