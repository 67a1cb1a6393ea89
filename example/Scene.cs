// The game's scene as Unity would load it: the objects, their components and the inspector values that the scripts read.
// Built before Host.Start, so nothing wakes while it is built.
using System.Reflection;
using UnityEngine;

public static class Scene {

	/// <summary>
	/// Creates a named object under parent, or at the scene root when parent is null, and sets its
	/// active flag at once, so an object made with active false starts hidden along with everything
	/// later put under it.
	/// </summary>
	static GameObject Obj(string name, Transform parent = null, bool active = true) {
		GameObject obj = new GameObject(name);
		obj.transform.SetParent(parent);
		obj.SetActive(active);
		return obj;
	}

	/// <summary>
	/// Each component gets a new object of its own under parent, named as given; T needs a public
	/// parameterless constructor to be built this way.
	/// </summary>
	static T Add<T>(string name, Transform parent, bool active = true) where T : Component, new() {
		return Obj(name, parent, active).AddComponent<T>();
	}

	/// <summary>
	/// Labels are always created active, whatever the flag of their parent; the text is empty
	/// unless given.
	/// </summary>
	static UILabel Label(string name, Transform parent, string text = "") {
		UILabel label = Add<UILabel>(name, parent);
		label.text = text;
		return label;
	}

	// a button: a sprite named as the message it sends, with its label NameText
	static UISprite Button(string name, Transform parent, string text, bool active = true) {
		UISprite sprite = Add<UISprite>(name, parent, active);
		// The label is a direct child of the sprite, so
		// GeneralHelper.ChangeChildText(sprite.transform, name + "Text", ...) finds it; the
		// button's active flag is not applied to it, but it is hidden with the sprite when that is
		// inactive.
		Label(name + "Text", sprite.transform, text);
		return sprite;
	}

	/// <summary>
	/// Every menu is a root object that starts inactive, so nothing in it shows until it is
	/// switched on.
	/// </summary>
	static Transform Menu(string name) {
		return Obj(name, null, false).transform;
	}

	/// <summary>
	/// Calling it again builds a second scene from scratch; the reset of the instance fields below
	/// is what lets the new managers survive their Awake checks.
	/// </summary>
	public static void Build() {
		// a fresh start, as a new process would have it: no objects, no singletons
		Host.Reset();
		// Every public static field named exactly instance in the assembly of AppHelper is set to
		// null. Singletons such as GeneralHelper and ServerHelper destroy their object in Awake
		// when instance already holds another component, so without this a second Build would lose
		// the new Managers object. Types without such a field are skipped by the ?. call, and
		// private or differently named fields are left as they are.
		foreach(System.Type type in typeof(AppHelper).Assembly.GetTypes()) {
			type.GetField("instance", BindingFlags.Public | BindingFlags.Static)?.SetValue(null, null);
		}

		// MANAGERS: in this order they wake
		GameObject managers = Obj("Managers");
		managers.AddComponent<GeneralHelper>();
		UserHelper user = managers.AddComponent<UserHelper>();
		managers.AddComponent<GlobalHelper>();
		ServerHelper server = managers.AddComponent<ServerHelper>();
		managers.AddComponent<FacebookManager>();
		AdWrapperManager adWrapper = managers.AddComponent<AdWrapperManager>();
		AdmobManager admob = managers.AddComponent<AdmobManager>();
		InMobiManager inMobi = managers.AddComponent<InMobiManager>();
		FBAudienceNetwork fan = managers.AddComponent<FBAudienceNetwork>();
		managers.AddComponent<SocialMediaManager>();
		managers.AddComponent<Communication.TokenKeyCommunication>();
		AppHelper app = managers.AddComponent<AppHelper>();

		user.saveFile = "wheel_save.txt";
		// Every text field of the user starts as an empty string rather than null.
		user.phoneNumber = user.uId = user.fbId = user.name = user.email = user.gender = user.profilePic = user.deviceId = "";

		// An empty name means no failed event is waiting to be resent; ServerHelper.Send clears
		// the name only when it equals the event being sent.
		server.eventRequestedPreviously = "";
		// In seconds of Time.time: ServerHelper.Update treats a request still unanswered 15
		// seconds after it was sent as failed and offers Retry.
		server.timeOut = 15;

		adWrapper.minShowAdSecond = 60;
		adWrapper.maxShowAdSecond = 180;

		// The FromServer ids start empty; ServerHelper.UpdateSettings later hands the server's ids
		// to UpdateAdmobIdFromServer.
		admob.admobNativeId = admob.admobCustomNativeId = admob.admobCustomNativeTemplateId = "";
		admob.admobBannerIdFromServer = admob.admobInterstitialIdFromServer = admob.admobBannerTopIdFromServer = "";
		admob.admobInterstitialTopIdFromServer = admob.admobNativeIdFromServer = admob.admobCustomNativeIdFromServer = "";
		admob.admobBannerId = "ca-app-pub-0000000000000000/1000000001";
		admob.admobInterstitialId = "ca-app-pub-0000000000000000/1000000002";
		admob.admobBannerTopId = "ca-app-pub-0000000000000000/1000000003";
		admob.admobInterstitialTopId = "ca-app-pub-0000000000000000/1000000004";
		admob.maxTimeToLoadBannerAd = admob.maxTimeToLoadInterstitialAd = admob.maxTimeToLoadNativeAd = admob.maxTimeToLoadCustomNativeAd = 30;

		inMobi.accountId = "inmobi-account-0001";
		inMobi.bannerId = inMobi.interstitialId = inMobi.videoRewardedId = "";

		// the Audience Network ids come from the server
		fan.fbBannerId = fan.fbInterstitialId = fan.fbNativeId = fan.fbBannerServerId = fan.fbInterstitialServerId = fan.fbNativeServerId = "";
		// The camera is its own root object named Camera, not a part of Managers, and
		// CameraPerspectiveResolution sits on that same object.
		fan.camera = Add<Camera>("Camera", null);
		fan.camera.gameObject.AddComponent<CameraPerspectiveResolution>();

		app.versionNumber = 3;
		app.appName = "Roda Pulsa";
		app.emailStartNum = 0;
		app.emailEndNum = 500;
		app.activeMenuButtonColor = Color.white;
		app.inactiveMenuButtoncolor = new Color(0.6f, 0.6f, 0.6f);
		app.initialStars = 3;
		app.maxStars = 5;
		// In seconds: ServerHelper works out the time left for a star as lastStar + 86400 - server
		// time, so with lastStar 1000 and server time 50000, 37400 seconds remain.
		app.maxTimeToGetStar = 86400;
		app.timeBetweenCheckIn = 3600;
		// The two arrays run in parallel and match the five cart buttons Redeem01..Redeem05: entry
		// i pairs a reward of redeemReward[i] with a cost of redeemPointsCost[i], such as 5000
		// against 25000; each cost here is five times its reward.
		app.redeemReward = new float[] { 5000, 10000, 25000, 50000, 100000 };
		app.redeemPointsCost = new float[] { 25000, 50000, 125000, 250000, 500000 };
		app.numToOpenBanner = 2;
		app.totalNumToDisplayFbShare = app.currentNumToDisplayFbShare = 3;
		app.textLinkBanner = app.tempPhoneNumber = app.tempReferralNumber = "";

		// HEADER, with the header banner (it wakes after the managers)
		Transform header = Obj("Header").transform;
		app.headerObjectButton = header.gameObject;
		app.headerProfilePicture = Add<UITexture>("ProfilePicture", header);
		app.headerTextName = Label("HeaderName", header);
		app.headerTextPoin = Label("HeaderPoints", header, "0 poin");
		app.spriteButtonMenu = Add<UISprite>("Home", header);
		app.objectHomeIcon = Obj("HomeIcon", app.spriteButtonMenu.transform);
		// Only the home icon shows at first; the back icon under the same Home sprite starts
		// hidden.
		app.objectBackIcon = Obj("BackIcon", app.spriteButtonMenu.transform, false);
		app.spriteButtonInfo = Add<UISprite>("Info", header);
		app.objectInfoIcon = Obj("InfoIcon", app.spriteButtonInfo.transform);
		app.spriteButtonLeaderboard = Add<UISprite>("Trophy", header);
		app.objectLeaderboardIcon = Obj("TrophyIcon", app.spriteButtonLeaderboard.transform);
		app.spriteButtonCart = Add<UISprite>("Cart", header);
		app.objectPointIcon = Obj("PointIcon", header, false);
		app.textPointIcon = Label("PointIconText", app.objectPointIcon.transform, "0");
		LoadingSpin loadingSpin = Add<LoadingSpin>("LoadingLogoApp", header);
		loadingSpin.speed = Mathf.PI;
		app.objectLoadingLogoApp = loadingSpin.gameObject;
		app.objectLoadingLogoFart = Obj("LoadingLogoFart", header, false);

		HeaderBannerHelper banner = Add<HeaderBannerHelper>("HeaderBanner", header);
		banner.objectParent = Obj("Slots", banner.transform).transform;
		// The 720 gap matches the slots' own x positions below: Banner1 sits at 0 and Banner2 at
		// 720, one banner width apart.
		banner.distanceBetweenItem = new Vector2(720, 0);
		banner.maxTimeToScroll = 5;
		banner.scrollSpeed = 0.5f;
		banner.bannerContentObject = new GameObject[2];
		for(int i = 0; i < 2; i++) {
			string n = "Banner" + (i + 1);
			HeaderBannerItem item = Add<HeaderBannerItem>(n, banner.objectParent);
			Transform t = item.transform;
			t.localPosition = new Vector3(720 * i, 0, 0);
			item.spriteImage = Add<UITexture>(n + "Image", t);
			item.spriteImageLocal = Add<UISprite>(n + "ImageLocal", t);
			item.textureFrame = Add<UITexture>(n + "Frame", t);
			item.spriteFrame = Add<UISprite>(n + "FrameSprite", t);
			item.spriteBaseText = Add<UISprite>(n + "BaseText", t);
			item.textTitle = Label(n + "Title", t);
			item.textBody = Label(n + "Body", t);
			item.textSponsored = Label(n + "Sponsored", t, "Bersponsor");
			item.textAction = Label(n + "Action", t);
			item.textLink = "";
			banner.bannerContentObject[i] = item.gameObject;
		}

		// INITIAL LOGIN: a strip of pages 1100 wide, over its background
		app.spriteInitBackground = Add<UISprite>("InitBackground", null, false);
		Transform login = Menu("InitialLogin");
		app.objectInitialLogin = login.gameObject;
		Label("LoginTitle", login, "Hubungkan Facebook anda dan dapatkan pulsa gratis!");
		app.textInitFacebook = Label("ConnectFacebookText", Add<UISprite>("ConnectFacebook", login).transform, "HUBUNGKAN SEKARANG!");
		Transform page = Obj("PageReferral", login).transform;
		// The login menu's own content sits at x 0, the referral page at 1100 and the phone page
		// at 2200, one page width apart.
		page.localPosition = new Vector3(1100, 0, 0);
		// The referral input is kept in no field; its name is the only handle on it.
		Add<UIInput>("InputReferral", page);
		app.textInitReferral = Label("ReferralHint", page, "Kode referral (bila ada)");
		Button("ReferralNext", page, "LANJUT");
		page = Obj("PagePhone", login).transform;
		page.localPosition = new Vector3(2200, 0, 0);
		app.inputInitPhoneNumber = Add<UIInput>("InputPhone", page);
		app.textInitPhoneNumber = Label("PhoneHint", page, "Contoh: 081234567890");
		Button("PhoneNext", page, "MULAI");

		// HOME
		Transform home = Menu("MenuHome");
		app.objectHome = home.gameObject;
		Button("ButtonWoF", home, "PUTAR RODA HADIAH").gameObject.AddComponent<Wobble>();
		Button("ShareToFb", home, "BAGIKAN KE FACEBOOK");
		Button("RateApp", home, "BERI NILAI");

		// WHEEL OF FORTUNE
		SpinWheel wheel = Add<SpinWheel>("MenuWheel", null, false);
		app.objectWoF = wheel.gameObject;
		wheel.wheel = Obj("Wheel", wheel.transform).transform;
		// Twelve slot labels, as many as the twelve prize values ServerHelper.UpdateSettings
		// passes on; the format 00 names them Slot01 to Slot12.
		wheel.textPrizes = new UILabel[12];
		for(int i = 0; i < 12; i++) {
			wheel.textPrizes[i] = Label("Slot" + (i + 1).ToString("00"), wheel.wheel);
		}
		wheel.spinSpeed = 720;
		wheel.stopTime = 2;
		app.spriteSpinButton = Button("Spin", wheel.transform, "");
		app.spriteStopButton = Button("Stop", wheel.transform, "", false);
		app.objectFbShareButton = Button("FbShare", wheel.transform, "BAGIKAN KE FACEBOOK", false).gameObject;
		Transform game = Menu("MenuGame");
		app.objectGeneralGame = game.gameObject;
		app.textSpinScore = Label("SpinScore", game);
		app.textSpinMultiplier = Label("SpinMultiplier", game);

		// IN-APP BANNER
		app.spriteBoxBanner = Add<UISprite>("BoxBanner", null, false);
		app.spriteBanner = Add<UITexture>("BannerImage", app.spriteBoxBanner.transform);
		app.textHeaderBanner = Label("BannerHeader", app.spriteBoxBanner.transform);
		app.textDescBanner = Label("BannerDescription", app.spriteBoxBanner.transform);

		// INFO
		Transform info = Menu("MenuInfo");
		app.objectInfo = info.gameObject;
		app.textReferralDisclaimer = Label("ReferralDisclaimer", info);
		app.textReferralNumber = Label("ReferralNumber", info);
		Button("CopyReferral", info, "SALIN KODE");
		app.inputPhoneNumber = Add<UIInput>("InputInfoPhone", info);
		app.textPhoneNumber = Label("InfoPhone", info);
		Button("SavePhone", info, "SIMPAN");
		app.textMoreCoins = Label("MoreCoins", info, "Bagikan aplikasi ini untuk mendapat poin tambahan!");

		// TROPHY: the Facebook leaderboard and the winners list
		WinnerDetailsHelper winners = Add<WinnerDetailsHelper>("MenuTrophy", null, false);
		Transform trophy = winners.transform;
		app.objectLeaderboard = trophy.gameObject;
		app.rankProfilePic = new UITexture[5];
		app.rankTextName = new UILabel[5];
		app.rankTextTraveled = new UILabel[5];
		app.rankGameObject = new GameObject[5];
		for(int i = 0; i < 5; i++) {
			string n = "Rank" + (i + 1);
			Transform rank = Obj(n, trophy, false).transform;
			app.rankGameObject[i] = rank.gameObject;
			app.rankProfilePic[i] = Add<UITexture>(n + "Picture", rank);
			app.rankTextName[i] = Label(n + "Name", rank);
			app.rankTextTraveled[i] = Label(n + "Points", rank);
		}
		winners.scrollView = Add<UIScrollView>("Winners", trophy);
		WinnerWrapContent wrap = Add<WinnerWrapContent>("WinnerList", winners.scrollView.transform);
		// itemSize 100 matches the rows' spacing below: Winner1 at y 0, Winner2 at -100, down to
		// Winner6 at -500.
		wrap.itemSize = 100;
		winners.numObjectBetweenAds = 5;
		winners.offerScrollObjects = new WinnerItemHelper[6];
		for(int i = 0; i < 6; i++) {
			string n = "Winner" + (i + 1);
			WinnerItemHelper item = Add<WinnerItemHelper>(n, wrap.transform);
			Transform t = item.transform;
			t.localPosition = new Vector3(0, -100 * i, 0);
			item.textWinnerName = Label(n + "Name", t);
			item.textWinnerPhone = Label(n + "Phone", t);
			item.textOfferName = Label(n + "Offer", t);
			item.textEndDate = Label(n + "Date", t);
			item.textFinalBid = Label(n + "Bid", t);
			item.textSponsored = Label(n + "Sponsored", t, "Bersponsor");
			item.textAction = Label(n + "Action", t);
			item.textDescription = Label(n + "Description", t);
			item.spriteTix = Add<UISprite>(n + "Tix", t);
			item.textureImage = Add<UITexture>(n + "Image", t);
			item.spriteImageFrame = Add<UISprite>(n + "ImageFrame", t);
			item.textureIconImage = Add<UITexture>(n + "IconImage", t);
			item.clickableLink = "";
			winners.offerScrollObjects[i] = item;
		}
		Button("RefreshWinners", trophy, "PERBARUI");

		// CART: buttons Redeem01..Redeem05
		Transform cart = Menu("MenuCart");
		app.objectCart = cart.gameObject;
		app.cartTextPhone = Label("CartPhone", cart);
		app.cartTextReward = new UILabel[5];
		app.cartTextPointCost = new UILabel[5];
		for(int i = 0; i < 5; i++) {
			// The name is built as Redeem0 plus the index, giving Redeem01 to Redeem05, which
			// holds only for single-digit counts; index i lines up with redeemReward[i] and
			// redeemPointsCost[i].
			Transform redeem = Add<UISprite>("Redeem0" + (i + 1), cart).transform;
			app.cartTextReward[i] = Label("Reward" + (i + 1), redeem);
			app.cartTextPointCost[i] = Label("Cost" + (i + 1), redeem);
		}

		// CONFIRMATION: buttons Ok, Yes, No
		Transform confirm = Menu("Confirm");
		app.objectConfirm = confirm.gameObject;
		app.confirmText = Label("ConfirmText", confirm);
		// The order fixes the indexes of objectConfirmChoice: 0 is Ok, 1 is Yes, 2 is No.
		app.objectConfirmChoice = new GameObject[] { Button("Ok", confirm, "OK").gameObject, Button("Yes", confirm, "YA").gameObject, Button("No", confirm, "TIDAK").gameObject };

		// POP UP BOX
		Transform popup = Menu("PopUpBox");
		// ServerHelper.Update drops all failed requests in the first frame without a new failure
		// in which this pop-up is inactive, so hiding the box is what cancels them, and a retry
		// has to call ServerHelper.RestartConnection before such a frame.
		app.objectPopUpBox = popup.gameObject;
		app.popupTextCurrentPoints = Label("PopupTitle", popup);
		app.popupTextAddedPoints = Label("PopupMessage", popup);
		app.popupTextAddedPulsa = Label("PopupPulsa", popup);
		app.popupTextServerMessage = Label("PopupServerMessage", popup);
		app.popupObjectButtonOk = Button("PopupOk", popup, "OK").gameObject;
		app.popupObjectButtonReload = Button("PopupRetry", popup, "ULANGI").gameObject;
		app.popupObjectButtonCancel = Button("PopupCancel", popup, "BATAL").gameObject;

		// DAILY BONUS
		Transform daily = Menu("DailyBonus");
		// ServerHelper opens this box through AppHelper.OpenDailyBonusBox only when a register or
		// update answer carries a bonus above 0.
		app.objectDailyBonus = daily.gameObject;
		Label("DailyBonusTitle", daily, "BONUS HARIAN");
		app.dailyBonusTextPoint = Label("DailyBonusPoints", daily);
		app.dailyBonusTextMultiplier = Label("DailyBonusMultiplier", daily);
		Button("DailyBonusOk", daily, "AMBIL");
	}
}
