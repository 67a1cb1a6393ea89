/*
 * Scrolls a header banner: entries in bannerContentList cycle through a few slot objects under
 * objectParent, which slides by distanceBetweenItem whenever a countdown ends. After each slide,
 * the slot that slid out jumps ahead and is refilled with the next entry. Awake and Start seed
 * built-in entries, and UpdateBannerList replaces them with server and ad entries. Remote logos
 * load in coroutines whose handles each slot keeps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class HeaderBannerHelper : MonoBehaviour {
	public static HeaderBannerHelper instance;
	public float maxTimeToScroll = 2f;
	public float scrollSpeed = 1f;
	
	public Transform objectParent;
	/// <summary>
	/// Seconds left before the next slide. It stays negative while a slide runs and is reset in
	/// MoveCompleted.
	/// </summary>
	public float currentTimeToScroll;
	public Vector2 distanceBetweenItem;
	public List<HeaderBannerContent> bannerContentList;
	public GameObject[] bannerContentObject;
	public int currentScrollIterator;
	public int currentItemIterator;

	void Awake() {
		// A second instance destroys its own object and returns before any setup, so the first
		// instance stays in place.
		if (instance != null && instance != this) {
            Destroy(gameObject);
            return;
        } else {
            instance = this;
        }
		
		// The list is built here so it exists before slot 0 is filled below and before Start adds
		// to it.
		bannerContentList = new List<HeaderBannerContent>();
		currentScrollIterator = 0;
		currentItemIterator = 0;
		
		HeaderBannerContent bannerTemp = new HeaderBannerContent(0, "http://links.example/proof", "pulsa", string.Empty, "BUKTI PENUKARAN PULSA", "Klik disini untuk melihat screenshot dan bukti penukaran pulsa dari banyak pemain atau cek di http://links.example/proof!!!", string.Empty);
		bannerContentList.Add(bannerTemp);
		UpdateBannerContent(bannerContentObject[0], 0);
	}

	// Use this for initialization
	void Start () {
		currentTimeToScroll = maxTimeToScroll;
		UpdateBannerContent(bannerContentObject[0], 0);
		HeaderBannerContent bannerTemp = new HeaderBannerContent(0, "instagram://user?username=sample_rewards", "instagram", string.Empty, "IG @SAMPLE_REWARDS", "Follow Instagram @sample_rewards dan dapatkan berbagai macam hadiah gratis!!!", string.Empty);
		bannerContentList.Add(bannerTemp);
		UpdateBannerContent(bannerContentObject[1], 1);
	}
	
	// Update is called once per frame
	void Update () {
		// The move fires only on the frame the countdown crosses below zero. The timer then stays
		// negative, so no second move starts until MoveCompleted resets it.
		if (currentTimeToScroll > 0) {
			currentTimeToScroll -= Time.deltaTime;
			if (currentTimeToScroll < 0) {
				// The parent moves back by one item spacing. This object and the name
				// MoveCompleted are handed to GeneralHelper for the end of the move.
				GeneralHelper.instance.MoveToObject(objectParent.gameObject, objectParent.localPosition.x - distanceBetweenItem.x, objectParent.localPosition.y - distanceBetweenItem.y, true, scrollSpeed, gameObject, "MoveCompleted");
			}
		}
	}
	
	void MoveCompleted() {
		currentItemIterator += 1;
		if (currentItemIterator >= bannerContentList.Count) {
			currentItemIterator = 0;
		}
		// The slot that slid out jumps ahead by two spacings. With spacing (300, 0), slot 0 at
		// local x 0 moves to 600 and is then refilled with the next entry.
		bannerContentObject[currentScrollIterator].transform.localPosition += new Vector3(distanceBetweenItem.x*2, distanceBetweenItem.y*2, 0f);
		UpdateBannerContent(bannerContentObject[currentScrollIterator], currentItemIterator);
		currentScrollIterator += 1;
		if (currentScrollIterator > bannerContentObject.Length-1) {
			currentScrollIterator = 0;
		}
		///return the current time to scroll to max
		currentTimeToScroll = maxTimeToScroll;
	}
	
	/// <summary>
	/// Refreshes a slot only when the list has an entry for it and its title or body differ, so an
	/// unchanged entry keeps its running image load.
	/// </summary>
	void UpdateBannerContent(GameObject obj, int itemHelperNum) {
		HeaderBannerItem bannerItem = obj.GetComponent<HeaderBannerItem>();
		if (bannerItem != null && itemHelperNum < bannerContentList.Count) {
			if (string.Compare(bannerItem.textTitle.text, bannerContentList[itemHelperNum].title) != 0 || 
			    string.Compare(bannerItem.textBody.text, bannerContentList[itemHelperNum].body) != 0) {
				// Running loads for the slot's previous entry are stopped so that a late finish
				// cannot put the old image over the new content.
				if (bannerItem.logoCoroutine != null) {
					StopCoroutine(bannerItem.logoCoroutine);
					bannerItem.logoCoroutine = null;
				}
				if (bannerItem.backgroundCoroutine != null) {
					StopCoroutine(bannerItem.backgroundCoroutine);
					bannerItem.backgroundCoroutine = null;
				}
				
				GeneralHelper.instance.ChangeText(bannerItem.textTitle, bannerContentList[itemHelperNum].title);
				GeneralHelper.instance.ChangeText(bannerItem.textBody, bannerContentList[itemHelperNum].body);
				
				// A web link containing the native-ad marker counts as an ad: an impression is
				// reported and the sponsored and action labels are shown.
				bool isFacebookAd = (bannerContentList[itemHelperNum].webUrl.Contains(FBAudienceNetwork.instance.linkNativeIndication));
				if(isFacebookAd)
					FBAudienceNetwork.instance.nativeAd.ProcessImpressionExternal ();
				GeneralHelper.instance.ChangeText(bannerItem.textTitle, bannerContentList[itemHelperNum].title);
			   	GeneralHelper.instance.ChangeText(bannerItem.textBody, bannerContentList[itemHelperNum].body);
				bannerItem.textSponsored.gameObject.SetActive(isFacebookAd);
				bannerItem.textAction.gameObject.SetActive(isFacebookAd);
				bannerItem.textLink = bannerContentList[itemHelperNum].webUrl;
				GeneralHelper.instance.ChangeText(bannerItem.textAction, bannerContentList[itemHelperNum].actionName);
				
				// The frame texture shows only when there is no logo. A logo containing http is
				// downloaded into spriteImage; any other value is used as a sprite name for
				// spriteImageLocal.
				bool haveLogoImage = !(string.IsNullOrEmpty(bannerContentList[itemHelperNum].logoImageUrl));
				bannerItem.textureFrame.gameObject.SetActive(!haveLogoImage);
				if (haveLogoImage) {
					if (bannerContentList[itemHelperNum].logoImageUrl.Contains("http")) {
						bannerItem.spriteImageLocal.gameObject.SetActive (false);
						bannerItem.spriteImage.gameObject.SetActive(true);
						bannerItem.logoCoroutine = StartCoroutine(LoadBannerImage(bannerContentList[itemHelperNum].logoImageUrl, bannerItem.spriteImage, itemHelperNum));
					} else {
						bannerItem.spriteImageLocal.gameObject.SetActive (true);
						bannerItem.spriteImage.gameObject.SetActive(false);
						GeneralHelper.instance.ChangeSprite(bannerItem.spriteImageLocal, bannerContentList[itemHelperNum].logoImageUrl, false);
					}
				} else {
					bannerItem.spriteImageLocal.gameObject.SetActive (false);
					bannerItem.spriteImage.mainTexture = null;
				}
				
				bannerItem.headerBannerContent = bannerContentList[itemHelperNum];
			}	
		}
	}
	
	//init banner content list for banner list from server
	public void UpdateBannerList(JSONArray bannerListArray) {
		// A null array leaves the current list and slots as they are.
		if (bannerListArray != null) {
			bannerContentList.Clear();
			
			// Values come in groups of five: logo, background, title, body, link. A 10-value array
			// gives two entries, from i = 0 and i = 5. The text n/a becomes empty for background,
			// title and body only.
			for (int i=0; i<bannerListArray.Count; i+=5) {
				string logoImageUrl = bannerListArray[i].Value;
				string backgroundImageUrl = (string.Compare(bannerListArray[i+1].Value, "n/a")==0) ? string.Empty : bannerListArray[i+1].Value;
				string title = (string.Compare(bannerListArray[i+2].Value, "n/a")==0) ? string.Empty : bannerListArray[i+2].Value;
				string body = (string.Compare(bannerListArray[i+3].Value, "n/a")==0) ? string.Empty : bannerListArray[i+3].Value;
				string webUrl = bannerListArray[i+4].Value;
				HeaderBannerContent bannerTemp = new HeaderBannerContent(0, webUrl, logoImageUrl, backgroundImageUrl, title, body, string.Empty);
				bannerContentList.Add(bannerTemp);
			}
			
			//add list from ad
			for (int i=0; i<AdWrapperManager.instance.adList.Count; i++) {
				AdHelper adHelper = AdWrapperManager.instance.adList[i];
				HeaderBannerContent bannerTemp = new HeaderBannerContent(0, adHelper.urlClick, 
				                                                        adHelper.urlLogo, adHelper.urlBackground, adHelper.textTitle, adHelper.textBody, adHelper.textAction);
				bannerContentList.Add(bannerTemp);
			}
			
			// Slot i is given entry i, so the slots restart at the top of the new list. Slots past
			// the list's end keep their old content.
			for (int i=0; i<bannerContentObject.Length; i++) {
				UpdateBannerContent(bannerContentObject[i], i);
			}
		}
	}
	
	/// <summary>
	/// Retries every 5 seconds until a texture loads, with no limit on attempts. The loop only ends
	/// on success or through StopCoroutine.
	/// </summary>
	public IEnumerator LoadBannerImage(string logoImageUrl, UITexture texture, int num) {
		Texture2D bannerTexture = null;
		do {
			// Each attempt makes a fresh request and disposes of it afterwards. The texture is
			// assigned only when the request reports no error.
			WWW loader = new WWW(logoImageUrl);
			yield return loader;
			if (string.IsNullOrEmpty(loader.error)) {
				bannerTexture = loader.texture;
				texture.mainTexture = bannerTexture;
			}
			loader.Dispose();
			// A failed load waits before the next try, so a broken link is not asked for every frame.
			if (bannerTexture == null) yield return new WaitForSeconds(5f);
		} while(bannerTexture == null);
	}
}
