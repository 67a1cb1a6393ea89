// The start, the Facebook sign-in and the registration.
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class LoginTests : GameTest
{
	[Fact]
	public void NewPlayerGetsLoginAndReturningPlayerGoesHomeWithServerRecord()
	{
		// Before registration the menus show the header button and the initial login; after a
		// restart a registered player reaches home and the server record fills User.
		Assert.Contains("menus: headerObjectButton objectInitialLogin", Screen());
		Assert.True(Register());
		string uId = User.uId;

		Start();
		Assert.Contains("objectHome", Screen());
		Assert.True(Until(() => User.uId == uId && User.name != ""));
		Assert.Equal(3, User.stars);
	}

	[Fact]
	public void SignInShowsProfileNameAndPicture()
	{
		// FB_LOGIN set to cancel makes the sign-in fail; it is cleared at once so later taps sign
		// in, and the cancel must leave fbId empty and log no exception.
		System.Environment.SetEnvironmentVariable("FB_LOGIN", "cancel");
		Tap("AppHelper.ConnectToFacebook");
		System.Environment.SetEnvironmentVariable("FB_LOGIN", null);
		Assert.Contains("Facebook: login cancelled", Output());
		Assert.DoesNotContain("Exception", Output());
		Assert.Equal("", User.fbId);

		// a birthday from Facebook on a phone in Indonesian
		CultureInfo culture = CultureInfo.CurrentCulture;
		// 12/25/1990 is month first while id-ID reads dates day first, so parsing by the current
		// culture would fail on month 25; the expected 25 December shows the birthday is read
		// whatever the phone's culture.
		CultureInfo.CurrentCulture = new CultureInfo("id-ID");
		System.Environment.SetEnvironmentVariable("FB_USER_BIRTHDAY", "12/25/1990");
		Tap("AppHelper.ConnectToFacebook");
		CultureInfo.CurrentCulture = culture;
		System.Environment.SetEnvironmentVariable("FB_USER_BIRTHDAY", null);
		Assert.Equal(new System.DateTime(1990, 12, 25), User.dob);
		Assert.True(Until(() => App.headerProfilePicture.mainTexture != null));
		Assert.Equal(User.name, App.headerTextName.text);
		Assert.StartsWith("Pemain", User.name);
		Assert.Equal("TERHUBUNG", App.textInitFacebook.text);
	}

	[Fact]
	public void InvalidPhoneShowsHintAgainAndValidOneRegisters()
	{
		// 0812 is too short, so the hint returns at half alpha and no uId is given.
		Tap("AppHelper.ConnectToFacebook", "wait 0.5", "AppHelper.InitialLoginGoToPhone", "wait 0.5", "AppHelper.PhoneIsTyped 0812", "AppHelper.InitialLoginGoToHome", "wait 0.5");
		Assert.Equal("Contoh: 081234567890", App.textInitPhoneNumber.text);
		Assert.Equal(0.5f, App.textInitPhoneNumber.alpha);
		Assert.Contains("objectInitialLogin", Screen());
		Assert.Equal("", User.uId);

		Tap("AppHelper.PhoneIsTyped 081234567890", "AppHelper.InitialLoginGoToHome");
		Assert.True(Until(() => User.uId != "" && App.objectHome.activeSelf));
		Assert.Equal("081234567890", User.phoneNumber);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, User.saveFile)));
	}

	[Fact]
	public void ReferralCodeGivesBothPlayersTheBonus()
	{
		Assert.True(Register());
		string code = User.uId + "-" + User.fbId;
		string firstId = fbId;

		NewDevice("device-friend-" + fbId);
		// The friend signs in with another Facebook id on another device and uses the first
		// player's code; both end with 2,500 points.
		System.Environment.SetEnvironmentVariable("FB_USER_ID", fbId + "7");
		Start();
		Assert.True(Register(referral: code));
		Assert.Equal(2500, User.points);

		NewDevice("device-" + firstId);
		System.Environment.SetEnvironmentVariable("FB_USER_ID", firstId);
		Start();
		Assert.True(Until(() => User.points == 2500));
	}
}
