/*
 * Keeps the list of winners shown in a scrolling list and fills each row's widgets from it.
 * UpdateWinnersList rebuilds the list from two flat server arrays, keeps any native ad entries and
 * spreads them among the winners, then turns on the needed rows and fills them. UpdateItemSet
 * picks one of three layouts for an entry and starts LoadBannerImage for images not yet cached.
 * WinnerWrapContent calls UpdateItemSet again as rows scroll, and reaches the single instance
 * through the static field.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using SimpleJSON;

public class WinnerDetailsHelper : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake, where any later copy destroys its own GameObject, so the first live copy keeps
	/// this field.
	/// </summary>
	public static WinnerDetailsHelper instance;

    /// <summary>
    /// Row widgets in display order: after a rebuild, row i shows entry i, and rows past the end of
    /// the list are hidden.
    /// </summary>
    public WinnerItemHelper[] offerScrollObjects;

    public UIScrollView scrollView;

	/// <summary>
	/// Stays false until the first rebuild, and WinnerWrapContent refreshes rows only after it
	/// turns true.
	/// </summary>
	public bool winnersIsSet;
    public List<TheWinners> winnersList;


    /// <summary>
    /// The number of winners placed between two native ad entries; it must be nonzero because the
    /// rebuild divides by it.
    /// </summary>
    public int numObjectBetweenAds;
    public int totalNumNativeAdsAllowed;

    void Awake()
	{
        if (instance != null && instance != this) 
        {
			Destroy(this.gameObject);
			return;
		} 
        else 
        {
			instance = this;
		}

        winnersList = new List<TheWinners>();

        // The rows stay hidden until the first list arrives.
        HideAllWinnerBoxes();
	}

	void Start() 
	{ 
	
	}

	private void Init()
	{
	}		
		
	void Update() {} 

	/// <summary>
	/// Fills one row from winnersList[currentIndex]. Every optional widget is switched off first,
	/// and then the entry's links choose the layout. A cover image gives the banner layout; an icon
	/// link alone gives the native ad layout, with the player name as its description; neither
	/// gives the winner layout with name, phone and end date. Texts for widgets left off are set to
	/// empty strings.
	/// </summary>
	public void UpdateItemSet(WinnerItemHelper itemHelper, int currentIndex)
	{
		string offerName = string.Empty;
		string winnerName = string.Empty;
		string winnerPhone = string.Empty;
		string winnerStartDate = string.Empty;
		string winnerEndDate = string.Empty;
		string winnerPrice = string.Empty;
		string winnerDescription = string.Empty;

		itemHelper.textOfferName.gameObject.SetActive(false);
		itemHelper.textWinnerName.gameObject.SetActive(false);
		itemHelper.textWinnerPhone.gameObject.SetActive(false);
		itemHelper.textEndDate.gameObject.SetActive(false);
		itemHelper.textFinalBid.gameObject.SetActive(false);
		itemHelper.spriteTix.gameObject.SetActive(false);
		itemHelper.spriteImageFrame.gameObject.SetActive(false);

		itemHelper.textSponsored.gameObject.SetActive(false);
		itemHelper.textAction.gameObject.SetActive(false);
		itemHelper.textureIconImage.gameObject.SetActive(false);
		itemHelper.textDescription.gameObject.SetActive(false);

		itemHelper.textureImage.gameObject.SetActive(false);

		if(string.IsNullOrEmpty(winnersList[currentIndex].coverImagelink))
		{
			if(!string.IsNullOrEmpty(winnersList[currentIndex].iconLink))
			{
				itemHelper.textOfferName.gameObject.SetActive(true);

				itemHelper.textSponsored.gameObject.SetActive(true);
				itemHelper.textAction.gameObject.SetActive(true);
				itemHelper.textureIconImage.gameObject.SetActive(true);
				itemHelper.textDescription.gameObject.SetActive(true);

				// Each image is downloaded once: LoadBannerImage stores the texture on the entry,
				// so later calls reuse it here.
				if(winnersList[currentIndex].cachedIconTexture == null)
				{
					StartCoroutine(LoadBannerImage(winnersList[currentIndex].iconLink, itemHelper.textureIconImage, currentIndex, false));
				}
				else
				{
					itemHelper.textureIconImage.mainTexture = winnersList[currentIndex].cachedIconTexture;
				}
				offerName = winnersList[currentIndex].offerName;
				winnerDescription = winnersList[currentIndex].playerName;
			}
			else
			{
				itemHelper.textOfferName.gameObject.SetActive(true);
				itemHelper.textWinnerName.gameObject.SetActive(true);
				itemHelper.textWinnerPhone.gameObject.SetActive(true);
				itemHelper.textEndDate.gameObject.SetActive(true);
				itemHelper.textFinalBid.gameObject.SetActive(true);
				itemHelper.spriteTix.gameObject.SetActive(true);
				itemHelper.spriteImageFrame.gameObject.SetActive(true);

				if(currentIndex >= 0 && currentIndex < winnersList.Count)
				{
					offerName = winnersList[currentIndex].offerName;
					winnerName = winnersList[currentIndex].playerName;
					winnerPhone = winnersList[currentIndex].playerPhone;
					winnerStartDate = GeneralHelper.instance.DateTimeToStringDateOnly(GeneralHelper.instance.UnixTimeStampToDateTime(winnersList[currentIndex].startDate));
					winnerEndDate = GeneralHelper.instance.DateTimeToStringDateOnly(GeneralHelper.instance.UnixTimeStampToDateTime(winnersList[currentIndex].endDate));
				}
			}
		}
		else
		{
			itemHelper.textSponsored.gameObject.SetActive(true);
			itemHelper.textAction.gameObject.SetActive(true);
			itemHelper.textureImage.gameObject.SetActive(true);
			itemHelper.spriteImageFrame.gameObject.SetActive(true);

			if(winnersList[currentIndex].cachedTexture == null)
			{
				StartCoroutine(LoadBannerImage(winnersList[currentIndex].coverImagelink, itemHelper.textureImage, currentIndex, true));
			}
			else
			{
				itemHelper.textureImage.mainTexture = winnersList[currentIndex].cachedTexture;
			}
		}

		GeneralHelper.instance.ChangeText(itemHelper.textOfferName, offerName);
		GeneralHelper.instance.ChangeText(itemHelper.textWinnerName, winnerName);
		GeneralHelper.instance.ChangeText(itemHelper.textWinnerPhone, winnerPhone);
		GeneralHelper.instance.ChangeText(itemHelper.textEndDate, winnerEndDate);
		GeneralHelper.instance.ChangeText(itemHelper.textFinalBid, winnerPrice);

		GeneralHelper.instance.ChangeText(itemHelper.textDescription, winnerDescription);

		// Drawing a native ad entry counts as an impression, so every refresh of such a row
		// reports one.
		itemHelper.clickableLink = winnersList[currentIndex].clickableLink;

		if(itemHelper.clickableLink.Contains(FBAudienceNetwork.instance.linkNativeIndication))
		{
			FBAudienceNetwork.instance.nativeAd.ProcessImpressionExternal();
		}
	}

    /// <summary>
    /// Rebuilds only when winnersListString is non-null. winnersListDouble holds three values per
    /// winner (end date, phone digits, price) and winnersListString holds two (name, offer name).
    /// Winner k therefore reads doubles 3k to 3k+2 and strings 2k and 2k+1.
    /// </summary>
    public void UpdateWinnersList(JSONArray winnersListString, JSONArray winnersListDouble)
	{
		if(winnersListString != null)
		{
            // Native ad entries are picked out by their link before the clear, so they survive the
            // refresh.
            List<TheWinners> tempListNative = new List<TheWinners>();
		
			for(int i = 0; i < winnersList.Count; i++)
			{
				if(winnersList[i].clickableLink.Contains(FBAudienceNetwork.instance.linkNativeIndication))
				{
					tempListNative.Add(winnersList[i]);
				}
			}

            winnersList.Clear();

			scrollView.enabled = true;

			int index = 0;
            int increment = 2;

			for(int i = 0; i < winnersListDouble.Count; i += 3)
            {
                // Parsing with the invariant culture means a '.' decimal separator works whatever
                // the device locale.
                double winnerEndDate = double.Parse(winnersListDouble[i].Value, CultureInfo.InvariantCulture);

                // Adds the leading zero back and masks the last four digits, so 81234567890 is
                // shown as 08123456****. Numbers of four characters or fewer are shown unmasked.
                string winnerPhone = "0" + winnersListDouble[i+1].Value;
                if(winnerPhone.Length > 4)
                {
                    winnerPhone = winnerPhone.Substring(0, winnerPhone.Length-4) + "****";
                }

                string winnerPrice =  "PULSA RP. " + GeneralHelper.instance.FormatDisplayValue(float.Parse(winnersListDouble[i+2].Value, CultureInfo.InvariantCulture));

				string winnerName = winnersListString[index*increment].Value;
				string offerName = winnersListString[index*increment + 1].Value;

                TheWinners item = new TheWinners(
                    winnerPrice,
					winnerName,
                    winnerPhone,
                        0,
                        winnerEndDate,
                        0,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty
                );

                winnersList.Add(item);		

				index++;
            }

			// Ad i goes to position i*(n+1) when the list is long enough, otherwise to the front.
			// With n = 5, two ads and 8 winners, the first goes to 0; then 5 < 9, so the second
			// goes to 6, leaving five winners between them.
			for(int i = 0; i < tempListNative.Count; i++)
			{
				int adsIndex = 0;
				if(i * numObjectBetweenAds < winnersList.Count)
				{
					adsIndex = i + i*numObjectBetweenAds;
				}
				winnersList.Insert(adsIndex,tempListNative[i]);
			}

			// With 10 entries and n = 5 this gives 2, since integer division drops any remainder.
			totalNumNativeAdsAllowed = winnersList.Count/numObjectBetweenAds;

			// All rows are switched on and then the rows beyond the entry count are switched off,
			// so a shorter list leaves no stale rows showing.
			for(int i = 0; i < offerScrollObjects.Length; i++)
			{
				offerScrollObjects[i].gameObject.SetActive(true);
			}

			for(int i = winnersList.Count; i < offerScrollObjects.Length; i++)
			{
				offerScrollObjects[i].gameObject.SetActive(false);
			}

			winnersIsSet = true;

			UpdateAllItemSet();

			// With three or fewer entries, the scroll view is turned off and the list stays still.
			if(winnersList.Count < 4)
			{
				scrollView.enabled = false;
			}
		}
	}

	/// <summary>
	/// Row i gets entry i, stopping at whichever runs out first, rows or entries.
	/// </summary>
	void UpdateAllItemSet()
	{
		for(int i = 0; i < offerScrollObjects.Length && i < winnersList.Count; i++)
		{
			UpdateItemSet(offerScrollObjects[i], i);
		}
	}

	public void HideAllWinnerBoxes()
	{
		for(int i = 0; i < offerScrollObjects.Length; i++)
		{
			offerScrollObjects[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Downloads imageUrl until a download succeeds, shows the result on texture, and caches it on
	/// the entry as cover or icon according to isCoverImage. The loop never ends without a texture,
	/// so a link that never loads keeps the coroutine running while this behaviour lives.
	/// </summary>
	public IEnumerator LoadBannerImage(string imageUrl, UITexture texture, int num, bool isCoverImage)
	{
		// The entry is taken now, as a refresh while the image loads changes what num points at.
		TheWinners winner = winnersList[num];
		Texture2D bannerTexture = null;

		do 
		{
			WWW loader = new WWW(imageUrl);

			yield return loader;

			if(string.IsNullOrEmpty(loader.error))
			{
				bannerTexture = loader.texture;
				texture.mainTexture = bannerTexture;

				if(isCoverImage)
				{
					winner.cachedTexture = bannerTexture;
				}
				else 
				{
					winner.cachedIconTexture = bannerTexture;
				}
			}

			// Each attempt's request is disposed before the next attempt starts.
			loader.Dispose();

			// A failed load waits before the next try, so a broken link is not asked for every frame.
			if(bannerTexture == null)
			{
				yield return new WaitForSeconds(5f);
			}

		} while (bannerTexture == null);
	}
}
