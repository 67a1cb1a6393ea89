/*
 * The view for one list entry: the winner labels, banner and icon textures, and sprites that
 * WinnerDetailsHelper switches on and fills, plus the entry's link.
 */
using UnityEngine;

public class WinnerItemHelper : MonoBehaviour 
{
	public UILabel textWinnerName;
	public UILabel textWinnerPhone;

	public UILabel textOfferName;
	public UILabel textEndDate;
	public UILabel textFinalBid;
	public UISprite spriteTix;

	public UITexture textureImage;
	public UISprite spriteImageFrame;
	public string clickableLink;

	public UITexture textureIconImage;
	public UILabel textSponsored;
	public UILabel textAction;
	public UILabel textDescription;

	void Start () 
	{
		
	}
	
	void Update () 
	{
		
	}

	/// <summary>
	/// Only a press on an entry whose link carries the native ad marker reports a click to the
	/// native ad.
	/// </summary>
	public void ButtonPressed()
	{
		if(clickableLink.Contains(FBAudienceNetwork.instance.linkNativeIndication))
		{
			FBAudienceNetwork.instance.nativeAd.ProcessClickExternal();
		}
	}
}
