// Info, Cart, winners, Facebook leaderboard, device change, rating, sharing.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

public class AccountTests : GameTest
{
	[Fact]
	public void InfoSavesValidPhoneOnServerClearsInvalidAndCopiesReferralCode()
	{
		RegisterAndClose();
		// The referral code is the player's uId and fbId joined by a hyphen, so it is only
		// complete once the player is registered.
		string code = User.uId + "-" + User.fbId;
		Tap("AppHelper.RequestToSwitchMenu Info", "AppHelper.CopyToClipboard");
		Assert.Equal(code, App.textReferralNumber.text);
		Assert.Contains("Clipboard: " + code, Output());

		// A four-digit number is refused: the input is emptied, the earlier number stays on screen
		// and no upduser request appears in the log.
		Tap("AppHelper.UpdatePhoneIsTyped 0812", "AppHelper.UpdatePhoneNumber");
		Assert.Equal("", App.inputPhoneNumber.value);
		Assert.Equal("081234567890", App.textPhoneNumber.text);
		Assert.Equal(0, Count("request : upduser"));

		// A valid number goes to the server; after the restart by Start the test waits for it to
		// come back into User.phoneNumber, so a number kept only on the screen would not pass.
		Tap("AppHelper.UpdatePhoneIsTyped 089876543210", "AppHelper.UpdatePhoneNumber");
		Assert.Equal("089876543210", App.textPhoneNumber.text);
		Assert.True(Until(() => Output().Contains("\"phone\":\"089876543210\"")));
		Start();
		Assert.True(Until(() => User.phoneNumber == "089876543210"));
	}

	[Fact]
	public void RedeemAfterConfirmationDeductsCostPostsToFacebookAndTweets()
	{
		// 12,000 points less the 10,000 that Redeem02 costs leave the 2,000 checked below; before
		// the answer the confirmation shows choice 1 and hides choice 0.
		OwnServer(Player(fbId, 12000));
		RegisterAndClose();
		Tap("AppHelper.RequestToSwitchMenu Cart", "AppHelper.RedeemPoint Redeem02");
		Assert.True(App.objectConfirm.activeSelf && App.objectConfirmChoice[1].activeSelf && !App.objectConfirmChoice[0].activeSelf);
		Assert.Contains("10,000 poin", App.confirmText.text);
		Tap("AppHelper.ConfirmAnswer Yes");
		Assert.True(Until(() => User.points == 2000));
		Assert.True(App.objectPopUpBox.activeSelf);
		Assert.Contains("pulsa Rp. 10,000", App.popupTextAddedPulsa.text);
		Assert.Contains("Facebook: posted to me/feed: message=Saya baru saja mendapat pulsa gratis sebanyak Rp. 10,000", Output());
		Assert.Contains("OpenURL: http://twitter.com/intent/tweet?text=", Output());
	}

	[Fact]
	public void RedeemWithoutPhoneOrEnoughPointsIsRefusedWithOneButtonNotice()
	{
		// With no registration there is no phone number, so that notice comes first and offers
		// only choice 0; Ok goes back to the cart.
		Tap("AppHelper.RequestToSwitchMenu Cart", "AppHelper.RedeemPoint Redeem01");
		Assert.Contains("masukkan nomor telpon", App.confirmText.text);
		Assert.True(App.objectConfirmChoice[0].activeSelf && !App.objectConfirmChoice[1].activeSelf && !App.objectConfirmChoice[2].activeSelf);
		Tap("AppHelper.ConfirmAnswer Ok");
		Assert.True(App.objectCart.activeSelf);

		// After a restart and registration the phone is set but the points fall short of Redeem01,
		// and neither refusal may send an rdmpls request.
		Start();
		RegisterAndClose();
		Tap("AppHelper.RequestToSwitchMenu Cart", "AppHelper.RedeemPoint Redeem01");
		Assert.Contains("tidak memiliki poin yang cukup", App.confirmText.text);
		Assert.True(App.objectConfirmChoice[0].activeSelf && !App.objectConfirmChoice[1].activeSelf);
		Tap("AppHelper.ConfirmAnswer Ok");
		Assert.True(App.objectCart.activeSelf);
		Assert.Equal(0, Count("request : rdmpls"));
	}

	[Fact]
	public void WinnersListShowsTheRedeemsWithMaskedPhoneAndScrollsPastTheSixthRow()
	{
		// 40,000 points pay for one Redeem02 at 10,000, leaving the 30,000 waited for, then six
		// Redeem01 at 5,000 in the loop below, from 25,000 down to 0, so seven redeems reach the
		// list.
		OwnServer(Player(fbId, 40000));
		RegisterAndClose();
		Tap("AppHelper.RequestToSwitchMenu Trophy", "AppHelper.RefreshWinnersList");
		Assert.True(Until(() => WinnerDetailsHelper.instance.winnersIsSet));
		Tap("WinnerWrapContent.WrapContent");
		Tap("AppHelper.RequestToSwitchMenu Cart", "AppHelper.RedeemPoint Redeem02", "AppHelper.ConfirmAnswer Yes");
		Assert.True(Until(() => User.points == 30000));
		Tap("AppHelper.RequestToSwitchMenu Trophy", "AppHelper.RefreshWinnersList");
		WinnerItemHelper[] boxes = WinnerDetailsHelper.instance.offerScrollObjects;
		Assert.True(Until(() => boxes[0].gameObject.activeSelf));
		Assert.Equal("Pemain " + fbId, boxes[0].textWinnerName.text);
		// The registered 081234567890 keeps its first eight digits and its last four become
		// asterisks.
		Assert.Equal("08123456****", boxes[0].textWinnerPhone.text);
		Assert.Equal("PULSA RP. 10,000", boxes[0].textOfferName.text);
		Assert.All(boxes.Skip(1), b => Assert.False(b.gameObject.activeSelf));

		for (int points = 25000; points >= 0; points -= 5000) {
			Tap("AppHelper.RequestToSwitchMenu Cart", "AppHelper.RedeemPoint Redeem01", "AppHelper.ConfirmAnswer Yes");
			Assert.True(Until(() => User.points == points));
		}
		Tap("AppHelper.RequestToSwitchMenu Trophy", "AppHelper.RefreshWinnersList");
		// With seven entries the boxes show only 5,000 redeems; the test expects one WrapContent
		// tap to bring the 10,000 entry into box 0 and the next to leave a 5,000 one in box 1.
		Assert.True(Until(() => boxes[5].gameObject.activeSelf));
		Assert.All(boxes, b => Assert.Equal("PULSA RP. 5,000", b.textOfferName.text));
		Tap("WinnerWrapContent.WrapContent");
		Assert.Equal("PULSA RP. 10,000", boxes[0].textOfferName.text);
		Tap("WinnerWrapContent.WrapContent");
		Assert.Equal("PULSA RP. 5,000", boxes[1].textOfferName.text);

		// A native entry kept through a refresh: its broken image link is asked for once, not every frame.
		Assert.True(Until(() => FBAudienceNetwork.instance.nativeAd != null));
		LinkCounter broken = new LinkCounter("http://ads.example/broken.jpg");
		WinnerDetailsHelper.instance.winnersList.Add(new TheWinners("Iklan", "", "", 0, 0, 0, "", broken.link, FBAudienceNetwork.instance.linkNativeIndication, ""));
		// Two seconds of frames after the refresh would let a fetch made every frame happen many
		// times, which the count of 1 rules out.
		Tap("AppHelper.RefreshWinnersList", "wait 2");
		Assert.Equal(1, broken.count);
	}

	[Fact]
	public void TrophyListsTwoPlayersFacebookScoresHighestFirst()
	{
		string first = fbId, second = fbId + "2";
		// The second player has more points, 700,000 against 600,000, so its row must come first:
		// b is found and is smaller than a.
		OwnServer(Player(first, 600000), Player(second, 700000));
		Environment.SetEnvironmentVariable("FB_USER_NAME", "Pertama " + first);
		Assert.True(Register());
		// A new device and a new FB_USER_ID make the second registration a different player; the
		// first keeps the name set through FB_USER_NAME.
		NewDevice("device-" + second);
		Environment.SetEnvironmentVariable("FB_USER_ID", second);
		Environment.SetEnvironmentVariable("FB_USER_NAME", "Kedua " + second);
		Start();
		Assert.True(Register());
		Tap("AppHelper.RequestToSwitchMenu Trophy");
		var names = App.rankTextName.Select(l => l.text).ToList();
		int a = names.IndexOf("Pertama " + first), b = names.IndexOf("Kedua " + second);
		Assert.True(b >= 0 && a > b, string.Join(" | ", names));
		Assert.Equal("700,000 poin", App.rankTextTraveled[b].text);
		Assert.Equal("600,000 poin", App.rankTextTraveled[a].text);
		Assert.True(App.rankGameObject[a].activeSelf && App.rankGameObject[b].activeSelf);
	}

	// Sign-in and registration steps on a new device, up to the device confirmation.
	bool SignInUntilConfirmation()
	{
		Tap("AppHelper.ConnectToFacebook", "wait 0.5", "AppHelper.ReferralIsTyped", "AppHelper.InitialLoginGoToPhone", "wait 0.5",
			"AppHelper.PhoneIsTyped 081234567890", "AppHelper.InitialLoginGoToHome");
		// Gives false when no uId arrives or no confirmation opens within Until's wait, so each
		// caller asserts on the result.
		return Until(() => User.uId != "" && App.objectConfirm.activeSelf);
	}

	[Fact]
	public void ReturningPlayerOnAnotherDeviceConfirmsAndSwitchesOnServer()
	{
		Assert.True(Register());
		// Registering on one device and starting again on another makes the stored device id
		// differ, which opens the confirmation with choices 1 and 2.
		NewDevice("device-new-" + fbId);
		Start();
		Assert.True(SignInUntilConfirmation());
		Assert.Contains("ID unik ponsel anda berubah", App.confirmText.text);
		Assert.True(App.objectConfirmChoice[1].activeSelf && App.objectConfirmChoice[2].activeSelf);
		Tap("AppHelper.ConfirmAnswer Yes");
		Assert.True(Until(() => User.deviceId == "device-new-" + fbId));
		Assert.Contains("berhasil diubah", App.popupTextAddedPoints.text);
		Assert.True(App.objectHome.activeSelf);
	}

	[Fact]
	public void DeviceSwitchDeclinedOrWithinTwoWeeksIsNotMade()
	{
		GameServer.Player player = Player(fbId, 0);
		// 13 days (13 × 86,400 seconds) since the last switch is less than two weeks, so the Yes
		// after the restart is refused and the old device id stays.
		player.lastSwitch = Now - 13 * 86400;
		player.dvcid = "old-phone";
		OwnServer(player);
		Assert.True(SignInUntilConfirmation());
		// Declining leaves the player on the home screen and sends no swtchdvc request.
		Tap("AppHelper.ConfirmAnswer No");
		Assert.True(App.objectHome.activeSelf);
		Assert.Equal(0, Count("request : swtchdvc"));

		// Start opens the confirmation again, since the device id still differs from the stored
		// one.
		Start();
		Assert.True(Until(() => App.objectConfirm.activeSelf));
		Tap("AppHelper.ConfirmAnswer Yes");
		Assert.True(Until(() => App.objectPopUpBox.activeSelf));
		Assert.Contains("dua minggu sekali", App.popupTextAddedPoints.text);
		Assert.Equal("old-phone", User.deviceId);
	}

	[Fact]
	public void RatingOpensStoreAndIsCreditedOnResumeOnce()
	{
		RegisterAndClose();
		Tap("AppHelper.RateApp");
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.wheel", Output());
		// The credit comes on the return to the app, pause then resume, and raises stars to 5.
		Tap("pause", "resume");
		Assert.True(Until(() => User.isAppRated == 1 && User.stars == 5));
		Assert.Contains("Terima kasih atas rating", App.popupTextAddedPoints.text);

		// A second rating after the credit must send no further dorate or upduser request, so both
		// counts stay at 1.
		Tap("AppHelper.ClosePopUpBox", "AppHelper.RateApp", "pause", "resume");
		Assert.Equal(1, Count("request : dorate"));
		Assert.Equal(1, Count("request : upduser"));
	}

	[Fact]
	public void RatingTwiceBeforeTheAnswerIsCreditedOnceByServer()
	{
		OwnServer(Player(fbId, 0, 1));
		RegisterAndClose();
		Tap("AppHelper.RateApp", "pause", "resume", "AppHelper.RateApp", "pause", "resume");
		// Both requests carrying "rated":1 are awaited, then 0.3 seconds more for the answers,
		// before stars must read 3 and the server's refusal text must appear exactly once.
		Assert.True(Until(() => Count("\"rated\":1") >= 2));
		Tap("wait 0.3");
		Assert.Equal(3, User.stars);
		// the two answers may come back in either order
		Assert.Equal(1, Count("sudah pernah memberi rating"));
	}

	[Fact]
	public void ShareToFacebookIsCreditedAndScreenshotIsPostedAndSaved()
	{
		RegisterAndClose();
		// stars is read first, so the share credit is checked as one more than before, whatever
		// the starting value.
		int stars = User.stars;
		Tap("AppHelper.ShareToFb");
		Assert.True(Until(() => User.stars == stars + 1));
		Assert.Contains("Terima kasih sudah berbagi", App.popupTextAddedPoints.text);

		Tap("AppHelper.ClosePopUpBox", "AppHelper.TakeScreenshot");
		string file = Path.Combine(Application.persistentDataPath, "Kabut Dunia");
		// The test waits until the file exists and isTakingScreenshot has cleared, then compares
		// its first four bytes, so an empty or cut-short file does not pass.
		Assert.True(Until(() => File.Exists(file) && !App.isTakingScreenshot));
		Assert.Contains("Facebook: posted to me/photos", Output());
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(file).Take(4));
	}
}
