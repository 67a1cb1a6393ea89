/*
 * Holds one banner slot's widgets, link and content, plus handles to its image-loading coroutines
 * so HeaderBannerHelper can stop them before refilling the slot.
 */
using UnityEngine;

public class HeaderBannerItem : MonoBehaviour {
	public UITexture spriteImage;
	public UISprite spriteImageLocal;
	public UITexture textureFrame;
	public UISprite spriteFrame;
	public UILabel textTitle;
	public UILabel textBody;
	public string textLink;
	public UILabel textSponsored;
	public UILabel textAction;
	public UISprite spriteBaseText;
	public HeaderBannerContent headerBannerContent;
	public Coroutine logoCoroutine, backgroundCoroutine;
	public bool logoIsCached, backgroundIsCached;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void ButtonPressed() {
		Debug.Log("Button Pressed : " + textLink);
		// A link containing the native-ad marker is reported as an ad click instead of being
		// opened.
		if (textLink.Contains(FBAudienceNetwork.instance.linkNativeIndication)) {
			FBAudienceNetwork.instance.nativeAd.ProcessClickExternal();
		} else {
			Application.OpenURL(textLink);
		}
	}
}
