// The menus, the wheel of fortune, the video star, star regeneration and resync, the daily bonus.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using Communication;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

public class WheelTests : GameTest
{
	/// <summary>
	/// Shorthand for the SpinWheel singleton, so every test reads the wheel's state through the
	/// same instance.
	/// </summary>
	static SpinWheel Wheel { get { return SpinWheel.instance; } }

	// the active menus as `screen` names them, pop-up and in-app banner left out
	string Menus()
	{
		// First throws if the `screen` output has no line starting with "menus:", which fails the
		// test there.
		string line = Screen().Split('\n').First(l => l.StartsWith("menus:"));
		// The "menus:" token itself survives the filter as the first word, so every expected value
		// in the tests begins with "menus:".
		return string.Join(" ", line.Split(' ').Where(m => m != "objectPopUpBox" && m != "spriteBoxBanner"));
	}

	/// <summary>
	/// Must be called on the wheel menu with a star left; otherwise the first Until returns false
	/// and the assert fails.
	/// </summary>
	void Spin()
	{
		Tap("AppHelper.SpinTheWheel");
		Assert.True(Until(() => Wheel.wheelIsSpinning));
		Tap("AppHelper.StopTheWheel");
		Assert.True(Until(() => !Wheel.wheelIsSpinning));
	}

	// the same account on another phone: a request of its own to the server
	void OtherPhone(string ev)
	{
		WWWForm form = new WWWForm();
		// The event name and fbId are joined into the JSON text without escaping, so both must be
		// plain tokens.
		form.AddField("data", "{\"event\":\"" + ev + "\",\"data\":\"fbid=" + User.fbId + "\"}");
		WWW www = new WWW(ConstCommunication.SERVER_URL_INDEX, form);
		// Only waits for the request to finish; the response is not checked here.
		Assert.True(Until(() => www.isDone));
	}

	[Fact]
	public void MenusSwitchAndHeaderToggles()
	{
		RegisterAndClose();
		// Each pair is a menu button and the menus expected after the header button; a menu with
		// two words shows two objects at once.
		foreach (string[] m in new[] { new[] { "Info", "objectInfo" }, new[] { "Trophy", "objectLeaderboard" }, new[] { "Cart", "objectCart" },
			new[] { "ButtonWoF", "objectWoF objectGeneralGame" }, new[] { "Home", "objectHome" } }) {
			Tap("AppHelper.RequestToSwitchMenu " + m[0]);
			Assert.Equal("menus: headerObjectButton " + m[1], Menus());
		}
		// The loop ends on Home, so the menu button must carry the active colour and the cart
		// button the inactive one.
		Assert.Equal(App.activeMenuButtonColor, App.spriteButtonMenu.color);
		Assert.Equal(App.inactiveMenuButtoncolor, App.spriteButtonCart.color);
		// The same call toggles: the first hides the header button and the second brings it back.
		Tap("AppHelper.HideHeaderObjects");
		Assert.Equal("menus: objectHome", Menus());
		Tap("AppHelper.HideHeaderObjects");
		Assert.Equal("menus: headerObjectButton objectHome", Menus());

		// connected already: each tap goes to more stars
		foreach (string m in new[] { "Info", "Home" }) {
			Tap("AppHelper.RequestToSwitchMenu " + m, "AppHelper.ConnectToFacebook");
			Assert.Equal(MENU_LIST.ML_MORE_STARS, App.currentMenu);
		}
	}

	[Fact]
	public void SpinStandsOnServerSlotAddsItsPrizeAndNewerServerVersionBlocksIt()
	{
		RegisterAndClose();
		Tap("AppHelper.RequestToSwitchMenu ButtonWoF", "AppHelper.ClosePopUpBox", "AppHelper.SpinTheWheel");
		float points = User.points;
		Assert.True(Until(() => Wheel.wheelIsSpinning));
		Assert.True(App.spriteStopButton.gameObject.activeSelf && !App.spriteSpinButton.gameObject.activeSelf);
		Tap("AppHelper.StopTheWheel");
		Assert.True(Until(() => !Wheel.wheelIsSpinning));
		Assert.True(App.spriteSpinButton.gameObject.activeSelf && !App.spriteStopButton.gameObject.activeSelf);
		// The wheel has 12 slots of 30 degrees. For example, z = 95 gives 3.17, which rounds to
		// slot 3, and z = 350 gives 11.67, which rounds to 12 and wraps by % 12 to slot 0.
		string won = Wheel.textPrizes[(int)Math.Round(Wheel.wheel.localEulerAngles.z / 30) % 12].text;
		// Thousands commas are stripped before parsing, so "1,000" adds 1000.
		Assert.Equal(points + float.Parse(won.Replace(",", ""), CultureInfo.InvariantCulture), User.points);
		Assert.Equal(2, User.stars);
		Assert.True(App.objectPopUpBox.activeSelf);
		Assert.Equal("Anda mendapat : " + won + " poin.", App.popupTextAddedPoints.text);
		// "#,0" with the invariant culture turns 1200 into "1,200".
		string total = User.points.ToString("#,0", CultureInfo.InvariantCulture);
		Assert.Equal(total + " poin", App.headerTextPoin.text);
		Assert.Equal(total, App.textSpinScore.text);

		Tap("AppHelper.ClosePopUpBox");
		// An app version below the server's latest must refuse the spin. The star count stays at 2
		// and no second getspinnum is sent.
		App.versionNumber = App.serverLatestVersion - 1;
		Tap("AppHelper.SpinTheWheel", "wait 0.5");
		Assert.False(Wheel.wheelIsSpinning);
		Assert.Equal("UPDATE APLIKASI!", App.popupTextCurrentPoints.text);
		Assert.Equal(2, User.stars);
		Assert.Equal(1, Count("request : getspinnum"));
	}

	[Fact]
	public void SpinsUntilNoStarShowShareButtonOnTheThirdThenVideoGivesAStar()
	{
		// With the share threshold at 0, the counter below must reach exactly 3 after three spins.
		App.totalNumToDisplayFbShare = 0;
		RegisterAndClose();
		Tap("AppHelper.RequestToSwitchMenu ButtonWoF");
		for (int i = 1; i <= 3; i++) {
			Tap("AppHelper.ClosePopUpBox");
			Spin();
			Assert.Equal(3 - i, User.stars);
			// Waits up to 2 s for the share button on the third spin, but only 0.3 s on the
			// others, where it must stay hidden.
			Assert.Equal(i == 3, Until(() => App.objectFbShareButton.activeSelf, i == 3 ? 2 : 0.3f));
		}
		Assert.Equal(3, App.currentNumToDisplayFbShare);
		// With no stars left, a spin plays a rewarded video instead of turning the wheel.
		Tap("AppHelper.ClosePopUpBox", "AppHelper.SpinTheWheel");
		Assert.Equal(0, User.stars);
		Assert.Contains("Unity Ads video shown: rewardedVideo", Output());
		Assert.True(Until(() => User.stars == 1));
		Assert.Equal("Anda mendapat 1 bintang!", App.popupTextAddedPoints.text);
		Assert.False(Wheel.wheelIsSpinning || App.objectFbShareButton.activeSelf);
	}

	[Fact]
	public void StarRegeneratesWhenItsDayRunsOutAndResumeResyncsTheTimer()
	{
		GameServer.Player player = Player(fbId, 1000, 2);
		// The last star dates from 8 s short of a full day (86400 s), so the regeneration timer
		// starts below 8 s.
		player.lastStar = Now - 86400 + 8;
		OwnServer(player);
		RegisterAndClose();
		Assert.Equal(2, User.stars);
		Assert.InRange(App.currentTimeRemainingToGetStar, 0.1f, 8f);
		// Waits 15 s, which leaves a margin over the 8 s timer.
		Assert.True(Until(() => User.stars == 3, 15));
		Assert.Equal("Bintang anda bertambah 1!", App.popupTextAddedPoints.text);
		Assert.True(App.currentTimeRemainingToGetStar > 86000);

		App.currentTimeRemainingToGetStar = 1000;
		Tap("AppHelper.ClosePopUpBox", "pause", "wait 0.5");
		// The timer was set to 1000 and the test waited 0.5 s while paused. Either a frozen or a
		// running timer stays within 990 to 1000.
		Assert.InRange(App.currentTimeRemainingToGetStar, 990f, 1000f);
		Tap("resume");
		// After resume the timer must be resynced from the server's star time, back near a full
		// day.
		Assert.True(Until(() => App.currentTimeRemainingToGetStar > 86000));
	}

	[Fact]
	public void ReturningPlayerADayLaterGetsTheDailyBonusBox()
	{
		Assert.True(Register());
		GameServer.Player player = Player(fbId, 1000);
		// The last bonus was a day and an hour ago, so the next bonus is due.
		player.lastBonus = Now - 86400 - 3600;
		OwnServer(player);
		Start();
		Assert.True(Until(() => App.objectDailyBonus.activeSelf));
		Assert.Equal("200 POIN", App.dailyBonusTextPoint.text);
		Assert.StartsWith("Anda memiliki 2x Bonus Harian", App.dailyBonusTextMultiplier.text);
		// 1000 starting points plus the 200 bonus gives 1200.
		Assert.Equal(1200, User.points);
		Assert.Equal("1,200 poin", App.headerTextPoin.text);
		Tap("AppHelper.CloseDailyBonusBox");
		Assert.Equal("menus: headerObjectButton objectHome", Menus());
	}

	[Fact]
	public void NoMenuSwitchWhileSpinningAndServerRefusesASpinWithoutStar()
	{
		RegisterAndClose();
		Tap("AppHelper.RequestToSwitchMenu ButtonWoF", "AppHelper.ClosePopUpBox", "AppHelper.SpinTheWheel");
		Assert.True(Until(() => Wheel.wheelIsSpinning));
		// A menu switch while the wheel spins must be ignored.
		Tap("AppHelper.RequestToSwitchMenu Home");
		Assert.Equal("menus: headerObjectButton objectWoF objectGeneralGame", Menus());
		Tap("AppHelper.StopTheWheel");
		Assert.True(Until(() => !Wheel.wheelIsSpinning));

		// After one spin the app holds 2 stars; these two server-side spins use them up, so the
		// next spin is refused by the server.
		OtherPhone("getspinnum");
		OtherPhone("getspinnum");
		float points = User.points;
		Tap("AppHelper.ClosePopUpBox", "AppHelper.SpinTheWheel");
		Assert.True(Until(() => App.popupTextCurrentPoints.text == "MOHON MAAF!"));
		Assert.Equal("Bintang anda sudah habis. Tonton video untuk mendapat bintang!", App.popupTextAddedPoints.text);
		Assert.False(Wheel.wheelIsSpinning);
		// A refused spin must leave the points unchanged.
		Assert.Equal(points, User.points);
		Tap("AppHelper.RequestToSwitchMenu Home");
		Assert.Equal("menus: headerObjectButton objectHome", Menus());
	}
}
