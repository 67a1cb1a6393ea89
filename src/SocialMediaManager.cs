/*
 * Scene singleton that opens outside links through the platform: a Twitter compose page with given
 * text, an Instagram profile by app scheme, a Twitter follow page, a Facebook page and the Google
 * Play listing.
 */
using UnityEngine;

public class SocialMediaManager : MonoBehaviour
{
	public static SocialMediaManager instance;
	
	// Use this for initialization
	void Awake ()
	{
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

	//Use this method for sending message
	public void DoTweet(string message)
	{
		string tweetUrl = "http://twitter.com/intent/tweet";
		// EscapeURL encodes the message so spaces, ampersands and similar characters stay inside
		// the text parameter.
		Application.OpenURL(tweetUrl + "?text=" + WWW.EscapeURL (message));
	}

	public void OpenInstagram(){
		Debug.Log ("ig");
		Application.OpenURL ("instagram://user?username=minolin_id");
	}

	public void FollowTwitter(){
		Debug.Log ("twg");
		Application.OpenURL ("https://twitter.com/intent/follow?original_referer=http%3A%2F%2Fwww.talroto.com%2Fwreward%2Fbanner_bh.html&ref_src=twsrc%5Etfw&region=follow_link&screen_name=minolin_id&tw_p=followbutton");
	}

	public void OpenFacebookPage(){
		Debug.Log ("fb");
		Application.OpenURL ("https://www.facebook.com/telvenex/");
	}

	public void OpenRateApp(){
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.vw.quizid");
	}
}
