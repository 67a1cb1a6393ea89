// Banners, ads, social links, pop-ups, newsletter tools, token key, animations.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json.Nodes;
using Communication;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class ServicesTests : GameTest
{
	// The output that a tap (and the frames until the condition) adds.
	string After(string tap, Func<bool> until = null)
	{
		// The output's length is taken before the tap, so only what the tap and the frames up to
		// the condition wrote is returned; with no condition the test waits on one that is always
		// true.
		int from = output.GetStringBuilder().Length;
		Tap(tap);
		Assert.True(Until(until ?? (() => true)));
		return Output().Substring(from);
	}

	// The pop-up that a request's answer opens: its message.
	string Answer(string tap)
	{
		// Any open pop-up is closed first, so the wait on objectPopUpBox sees the one opened by
		// this request's answer and not an earlier one.
		Tap("AppHelper.ClosePopUpBox");
		After(tap, () => App.objectPopUpBox.activeSelf);
		return App.popupTextAddedPoints.text;
	}

	[Fact]
	public void HeaderBannerShowsServerListAndNativeAdScrollsAndOpensLink()
	{
		HeaderBannerHelper banner = HeaderBannerHelper.instance;
		HeaderBannerItem[] slots = banner.bannerContentObject.Select(o => o.GetComponent<HeaderBannerItem>()).ToArray();
		// The banner list is emptied first, so the slots start without entries before the server's
		// list and the native ad arrive.
		banner.UpdateBannerList(JSON.Parse("[]").AsArray);
		RegisterAndClose();
		Assert.True(Until(() => banner.bannerContentList.Any(c => c.webUrl == FBAudienceNetwork.instance.linkNativeIndication && c.title == "Promo Pulsa Hemat")));
		Assert.Equal(new[] { "PULSA GRATIS", "IG @SAMPLE_REWARDS" }, slots.Select(s => s.textTitle.text));
		Assert.Contains("OpenURL: http://www.rewards.example/pulsa", After("HeaderBannerItem.ButtonPressed"));

		// Short scroll times make the banner move quickly; each step waits until the parent has
		// moved past another 720 units and records the slot standing near x 0, and four steps must
		// show all three titles.
		banner.maxTimeToScroll = banner.currentTimeToScroll = 0.2f;
		string shown = "";
		for (int k = 1; k <= 4; k++) {
			Assert.True(Until(() => banner.objectParent.localPosition.x <= -720 * k));
			shown += "|" + slots.First(s => Math.Abs(s.transform.position.x) < 1).textTitle.text;
		}
		Assert.True(new[] { "|PULSA GRATIS", "|IG @SAMPLE_REWARDS", "|Promo Pulsa Hemat" }.All(shown.Contains), shown);
		slots.First(s => s.textTitle.text == "Promo Pulsa Hemat").ButtonPressed();
		Assert.Contains("Audience Network native ad clicked", Output());
		// A second native ad gives two entries in adList while the banner still holds one native
		// entry; only after pause and resume does it hold two, both with the native link.
		Tap("FBAudienceNetwork.CreateNative");
		Assert.True(Until(() => AdWrapperManager.instance.adList.Count == 2));
		Assert.Single(banner.bannerContentList, c => c.webUrl == FBAudienceNetwork.instance.linkNativeIndication);
		Tap("pause", "resume");
		Assert.True(Until(() => banner.bannerContentList.Count(c => c.title == "Promo Pulsa Hemat") == 2));
		Assert.All(banner.bannerContentList.Where(c => c.title == "Promo Pulsa Hemat"), c => Assert.Equal(FBAudienceNetwork.instance.linkNativeIndication, c.webUrl));

		// Scrolling stopped: a broken logo link is asked for once, not every frame; an ad put in a slot logs one impression.
		banner.maxTimeToScroll = banner.currentTimeToScroll = 1000;
		Tap("wait 1");
		LinkCounter broken = new LinkCounter("http://www.rewards-server.example/wreward/broken.jpg");
		banner.UpdateBannerList(JSON.Parse("[\"" + broken.link + "\", \"n/a\", \"Rusak\", \"Logo rusak\", \"http://links.example/rusak\"]").AsArray);
		Tap("wait 2");
		Assert.Equal(1, broken.count);
		int impressions = Count("Native ad logged impression");
		// Emptying the list leaves the native ad in slot 0, and placing it there must add exactly
		// one impression line.
		banner.UpdateBannerList(JSON.Parse("[]").AsArray);
		Assert.Equal("Promo Pulsa Hemat", slots[0].textTitle.text);
		Assert.Equal(impressions + 1, Count("Native ad logged impression"));
	}

	[Fact]
	public void InAppBannerFromServerOpensEveryFewVisitsAndTapOpensLink()
	{
		RegisterAndClose();
		// Waits for the image before checking the texture; the in-app banner shows on Home but not
		// on Info.
		Assert.True(Until(() => App.bannerImageLoaded));
		Assert.NotNull(App.spriteBanner.mainTexture);
		Assert.Equal("EVENT SPESIAL", App.textHeaderBanner.text);
		Tap("AppHelper.RequestToSwitchMenu Info");
		Assert.DoesNotContain("spriteBoxBanner", Screen());
		Tap("AppHelper.RequestToSwitchMenu Home");
		Assert.Contains("spriteBoxBanner", Screen());
		Assert.Contains("OpenURL: http://www.rewards.example/event", After("AppHelper.GoToLinkBanner"));
	}

	[Fact]
	public void AdsUseServerIdsAndMenusShowInterstitialsAndBanners()
	{
		RegisterAndClose();
		// Each id is compared with its key in settings.json in the test's output folder, so a
		// swapped or wrong id does not pass.
		JsonNode s = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "settings.json")));
		AdmobManager admob = AdmobManager.instance;
		Assert.Equal(new[] { admob.admobBannerId, admob.admobInterstitialId, admob.admobBannerTopId, admob.admobInterstitialTopId },
			new[] { "banner", "interstitial", "bannerTop", "interstitialTop" }.Select(k => (string)s["admob"][k]));
		FBAudienceNetwork fan = FBAudienceNetwork.instance;
		Assert.Equal(new[] { fan.fbBannerId, fan.fbInterstitialId, fan.fbNativeId }, new[] { "banner", "interstitial", "native" }.Select(k => (string)s["fan"][k]));
		Assert.Equal((string)s["inmobi"]["interstitial"], InMobiManager.instance.interstitialId);

		// Timers of 0.1 let every 0.2-second wait pass a refresh; the menu switches then give each
		// network's interstitial and banner a chance to show.
		fan.maxTimeToRefreshNativeAd = fan.currentTimeSinceLastBannerCreationAttempt = fan.currentTimeSinceLastInterstitialCreationAttempt = 0.1f;
		Tap("wait 0.2", "AppHelper.RequestToSwitchMenu Info", "wait 0.2", "AppHelper.RequestToSwitchMenu Cart", "wait 0.2", "AppHelper.RequestToSwitchMenu Info", "wait 0.2",
			"AppHelper.RequestToSwitchMenu Cart", "wait 0.2", "AppHelper.RequestToSwitchMenu Info", "wait 0.2");
		string o = Output();
		foreach (string shown in new[] { "InMobi interstitial shown: " + s["inmobi"]["interstitial"], "AdMob interstitial shown: " + s["admob"]["interstitial"],
			"AdMob interstitial shown: " + s["admob"]["interstitialTop"], "Audience Network interstitial shown: " + s["fan"]["interstitial"],
			"InMobi banner shown: " + s["inmobi"]["banner"], "AdMob bottom banner shown: " + s["admob"]["banner"], "AdMob top banner shown: " + s["admob"]["bannerTop"],
			"Audience Network banner shown at y 0: " + s["fan"]["banner"] })
			Assert.Contains(shown, o);
		// a shown AdMob interstitial is used up: the next one is a new object
		Assert.True(Count("AdMob interstitial shown: " + s["admob"]["interstitial"]) > 1);

		// a failed InMobi video is requested again, with its handlers, after the retry time
		string failed = "HandleAdLoadFailed event received with message: no placement id";
		// With no placement id the request fails once; after the id is set, a 22-second frame
		// passes the retry time and the video is requested again and shown.
		Tap("InMobiManager.RequestRewardBasedVideo", "wait 0.3");
		Assert.Equal(1, Count(failed));
		InMobiManager.instance.videoRewardedId = "1000000000003";
		Host.Frame(22f);
		Tap("wait 0.3");
		Assert.Contains("InMobi rewarded video shown: 1000000000003", After("InMobiManager.ShowRewardBasedVideo"));

		// an interstitial in place of a missing video is a banner reward; a later video is not
		Tap("AppHelper.RequestToSwitchMenu ButtonWoF", "AppHelper.ClosePopUpBox");
		Assert.True(Until(fan.IsInterstitialLoaded));
		// With the Advertisement flags off the video is unavailable, so WatchVideo falls back to
		// an interstitial, which must carry banner=1; after isSupported is set back, the next
		// WatchVideo must carry banner=0.
		Advertisement.isSupported = Advertisement.isInitialized = false;
		string fallback = After("AppHelper.WatchVideo");
		Advertisement.isSupported = true;
		Assert.Contains("banner=1", fallback);
		Assert.Contains("banner=0", After("AppHelper.WatchVideo"));
	}

	[Fact]
	public void SocialLinksOpenTheirPages()
	{
		// Each tap's output is taken on its own and joined, then every page's link is looked for
		// in the whole.
		string o = After("AppHelper.PostToTwitter") + After("AppHelper.OpenInstagram") + After("AppHelper.FollowTwitter") + After("SocialMediaManager.OpenFacebookPage")
			+ After("AppHelper.RateApp") + After("AppHelper.DownloadMinoLin") + After("AppHelper.ShowRedeemScreenshots");
		foreach (string url in new[] { "http://twitter.com/intent/tweet?text=Main+game", "instagram://user?username=", "https://twitter.com/intent/follow?",
			"https://www.facebook.com/", "https://play.google.com/store/apps/details?id=com.example.wheel", "https://play.google.com/store/apps/details?id=com.example.gifts",
			"http://www.rewards.example/testimonies" })
			Assert.Contains("OpenURL: " + url, o);
	}

	[Fact]
	public void UnansweredRequestOffersRetryAndCancel()
	{
		RegisterAndClose();
		// Nothing answers on port 1 of the local host, so requests fail; the WWW stub builds a new
		// client whenever HttpClient.DefaultProxy changes, and SharedServer is called before Retry
		// so the retried request gets an answer.
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:1");
		After("UserHelper.RateApp", () => App.popupObjectButtonReload.activeInHierarchy);
		Assert.Equal("KONEKSI GAGAL", App.popupTextCurrentPoints.text);
		Assert.True(App.popupObjectButtonCancel.activeSelf && !App.popupObjectButtonOk.activeSelf);
		SharedServer();
		After("AppHelper.RetryPopUpBox", () => App.objectPopUpBox.activeSelf);
		Assert.StartsWith("Terima kasih atas rating", App.popupTextAddedPoints.text);
		Assert.Equal(5, User.stars);

		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:1");
		After("AppHelper.TestSendNewsletter", () => App.popupObjectButtonReload.activeInHierarchy);
		SharedServer();
		// Cancel closes the pop-up and drops the failed request, so the Retry after it opens
		// nothing.
		Tap("AppHelper.CancelPopUpBox", "wait 0.5");
		Tap("AppHelper.RetryPopUpBox", "wait 0.5");
		Assert.False(App.objectPopUpBox.activeSelf);
	}

	[Fact]
	public void ClosingAnErrorPopUpSendsTheRequestAgainOnce()
	{
		RegisterAndClose();
		OwnServer();
		IWebProxy own = HttpClient.DefaultProxy, dead = new WebProxy("http://127.0.0.1:1");
		Assert.Equal("Data pemain tidak ditemukan.", Answer("UserHelper.RateApp"));
		Assert.True(App.popupTextCurrentPoints.text == "MOHON MAAF!" && !App.popupObjectButtonReload.activeSelf);
		Assert.Equal("dorate", ServerHelper.instance.eventRequestedPreviously);
		// dorate counts traced: 1 for the first rating, 2 when closing its error pop-up resends it
		// through the dead proxy, still 2 after Cancel; then 3 for the next rating, 4 for its
		// resend and 5 for Retry through the shared server, which credits 5 stars.
		HttpClient.DefaultProxy = dead;
		After("AppHelper.ClosePopUpBox", () => App.popupObjectButtonReload.activeInHierarchy);
		// The resend empties eventRequestedPreviously, so closing the connection-error pop-up
		// sends nothing a further time.
		Assert.Equal("", ServerHelper.instance.eventRequestedPreviously);
		Tap("AppHelper.CancelPopUpBox", "wait 0.5");
		Assert.False(App.objectPopUpBox.activeSelf);
		Assert.Equal(2, Count("request : dorate"));

		HttpClient.DefaultProxy = own;
		Assert.Equal("Data pemain tidak ditemukan.", Answer("UserHelper.RateApp"));
		HttpClient.DefaultProxy = dead;
		After("AppHelper.ClosePopUpBox", () => App.popupObjectButtonReload.activeInHierarchy);
		SharedServer();
		After("AppHelper.RetryPopUpBox", () => App.objectPopUpBox.activeSelf);
		Assert.StartsWith("Terima kasih atas rating", App.popupTextAddedPoints.text);
		Assert.Equal(5, Count("request : dorate"));
		Assert.Equal(5, User.stars);
	}

	[Fact]
	public void NewsletterToolsAnswerWithServerCounts()
	{
		RegisterAndClose();
		Assert.Contains("Email : ", After("AppHelper.GetEmailsList", () => Output().Contains(User.email + ",")));
		// n is the first word of the setup answer; the test send and the reset must report the
		// same n, and a test send after the reset must report 0.
		string n = Answer("AppHelper.SetupNewsletter").Split(' ')[0];
		Assert.True(int.Parse(n) >= 1);
		Assert.Equal("Tes kirim newsletter: akan dikirim ke " + n + " email.", Answer("AppHelper.TestSendNewsletter"));
		Assert.StartsWith("Newsletter direset, " + n + " email", Answer("AppHelper.ResetNewsletter"));
		Assert.Equal("Tes kirim newsletter: akan dikirim ke 0 email.", Answer("AppHelper.TestSendNewsletter"));
	}

	[Fact]
	public void TokenKeyIsRequestedAndVerified()
	{
		RegisterAndClose();
		TokenKeyCommunication token = App.GetComponent<TokenKeyCommunication>();
		// The variable is set before the token requests and cleared at the end, so later tests run
		// without it.
		Environment.SetEnvironmentVariable("NETWORK_CONNECTION_TEST", "LimitedNATPunchthroughPortRestricted");
		After("TokenKeyCommunication.requestTokenKey " + User.uId, token.isFinish);
		string key = token.getTokenKey();
		// A valid key has 32 characters and verifies as OK, while an x in front of it, the unknown
		// user id 999999 or a verify with no arguments give the matching error constants.
		Assert.Equal(32, key.Length);
		After("TokenKeyCommunication.verifyTokenKey " + User.uId + " " + key, token.isFinish);
		Assert.Equal("OK", token.getTokenKey());
		After("TokenKeyCommunication.verifyTokenKey " + User.uId + " x" + key, token.isFinish);
		Assert.Equal(ConstCommunication.VARIABLE_ERROR_INVALID_TOKEN_KEY_PARAM, token.getTokenKey());
		After("TokenKeyCommunication.requestTokenKey 999999", token.isFinish);
		Assert.Equal(ConstCommunication.VARIABLE_ERROR_INVALID_USERID_PARAM, token.getTokenKey());
		Assert.Contains("errMsg: " + ConstCommunication.VARIABLE_ERROR_INVALID_USERID_PARAM, After("TokenKeyCommunication.verifyTokenKey"));
		// With the variable set to Error, the request must log the server connection error
		// instead.
		Environment.SetEnvironmentVariable("NETWORK_CONNECTION_TEST", "Error");
		Assert.Contains("errMsg: " + ConstCommunication.SERVER_CONNECTION_ERROR, After("TokenKeyCommunication.requestTokenKey " + User.uId));
		Environment.SetEnvironmentVariable("NETWORK_CONNECTION_TEST", null);
	}

	[Fact]
	public void LoadingSpinTurnsAndWobbleScales()
	{
		Transform spin = App.objectLoadingLogoApp.transform, button = App.objectHome.transform.Find("ButtonWoF");
		// Delay 0 lets the wobble start at once, and z is read before registering so the loading
		// spin must turn more than 30 degrees past it.
		button.GetComponent<Wobble>().delay = 0;
		float z = spin.localEulerAngles.z;
		Assert.True(Register());
		Assert.True(Until(() => button.localScale.x != 1f));
		Assert.True(Until(() => spin.localEulerAngles.z > z + 30f));
	}
}
