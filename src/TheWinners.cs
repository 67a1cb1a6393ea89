/*
 * Data holder for one auction winner: the offer, the winning player, the bid period, the final bid
 * and the image and click links. It also has two cached texture slots that start empty.
 */
using UnityEngine;

public class TheWinners {

	public string offerName;
	public string playerName;
	public string playerPhone;
	public double startDate;
	public double endDate;
	public int finalBid;
	public string iconLink;
	public string coverImagelink;
	public string clickableLink;
	/// <summary>
	/// Not set by the constructor. They stay null until other code assigns the downloaded cover and
	/// icon textures.
	/// </summary>
	public Texture cachedTexture = null;
	public Texture cachedIconTexture = null;
	public string actionName;

	/// <summary>
	/// theIconLink comes before theLink in the arguments and maps to iconLink, while theLink maps
	/// to coverImagelink.
	/// </summary>
	public TheWinners(string title, string name, string phone, double theStartDate, double theEndDate, int theFinalBid, string theIconLink, string theLink, string theClickableLink, string theActionName){
		offerName = title;
		playerName = name;
		playerPhone = phone;
		startDate = theStartDate;
		endDate = theEndDate;
		finalBid = theFinalBid;
		coverImagelink = theLink;
		clickableLink = theClickableLink;
		actionName = theActionName;
		iconLink = theIconLink;
	}
}
