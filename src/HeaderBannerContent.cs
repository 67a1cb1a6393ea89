/// <summary>
/// One entry of the header banner carousel: its link, images and texts.
/// </summary>
public class HeaderBannerContent {
	public int type;
	public string webUrl;
	public string logoImageUrl;
	public string backgroundImageUrl;
	public string title;
	public string body;
	public string actionName;

	public HeaderBannerContent(int theType, string theWebUrl, string theLogo, string theBackground, string theTitle, string theBody, string theAction) {
		type = theType;
		webUrl = theWebUrl;
		logoImageUrl = theLogo;
		backgroundImageUrl = theBackground;
		title = theTitle;
		body = theBody;
		actionName = theAction;
	}

	/// <summary>
	/// Copies every field from other into this object, so anything holding this instance sees the
	/// new content; a null other throws at the first field.
	/// </summary>
	public void Update(HeaderBannerContent other) {
		type = other.type;
		webUrl = other.webUrl;
		logoImageUrl = other.logoImageUrl;
		backgroundImageUrl = other.backgroundImageUrl;
		title = other.title;
		body = other.body;
		actionName = other.actionName;
	}
}
