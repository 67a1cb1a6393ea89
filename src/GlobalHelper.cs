using UnityEngine;
using System.Collections;

// server settings that several parts read, the in-app banner and the spin request
public class GlobalHelper : MonoBehaviour {
	public static GlobalHelper instance;

	public float pointWatchInterstitialBannerInsteadOfVideo;
	public bool isUsingNewestAdService;
	public bool isUsingMoblyftAdService;
	public bool isUsingMoblyftFirst;

	void Awake() {
		if(instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
	}

	public bool IsBeingDebuggedOnPc() {
		return Application.platform == RuntimePlatform.WindowsEditor && AppHelper.instance.isBeingDebugged;
	}

	/// <summary>
	/// Fills the in-app banner. It can open (AppHelper.OpenBanner) only once its image has arrived;
	/// an empty url loads nothing.
	/// </summary>
	public void GetBannerImage(string imageUrl, string header, string description, string link) {
		GeneralHelper.instance.ChangeText(AppHelper.instance.textHeaderBanner, header);
		GeneralHelper.instance.ChangeText(AppHelper.instance.textDescBanner, description);
		AppHelper.instance.textLinkBanner = link;
		if(!string.IsNullOrEmpty(imageUrl)) {
			StartCoroutine(LoadBannerImage(imageUrl));
		}
	}

	IEnumerator LoadBannerImage(string imageUrl) {
		WWW loader = new WWW(imageUrl);
		yield return loader;
		if(string.IsNullOrEmpty(loader.error)) {
			AppHelper.instance.spriteBanner.mainTexture = loader.texture;
			AppHelper.instance.bannerImageLoaded = true;
			Debug.Log("banner image loaded : " + imageUrl);
		} else {
			Debug.Log("banner image failed : " + loader.error);
		}
	}

	// the server picks the slot; its answer reaches SpinWheel.StartSpin
	public void GetSpinWheelNum() {
		ServerHelper.instance.DBGetSpinNum(UserHelper.instance.fbId);
	}
}
