/*
 * Runs every server request of the game and routes each answer to the manager that uses it. The
 * public DB and Start methods build a form text with Data and pass it to Request, which puts an
 * HttpConnection on this object, keeps the text in requestData and starts it through Send. Each
 * frame Update polls open connections: an answer is parsed as JSON and dispatched by HandleAnswer,
 * while an empty or late one moves to failedList and opens a Retry pop-up. RestartConnection
 * resends failed requests with their kept text; if the pop-up is closed instead, Update destroys
 * them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;
using Communication;

// sends the game's requests to the server and hands each answer on
public class ServerHelper : MonoBehaviour {
	public static ServerHelper instance;

	/// <summary>
	/// Set by HandleAnswer to an event the server answered with an error; empty means no such event
	/// waits to be sent again.
	/// </summary>
	public string eventRequestedPreviously;
	/// <summary>
	/// In seconds, measured with Time.time from the last time Send started the request.
	/// </summary>
	public float timeOut = 15f;

	List<ConnectionServer> connectionList = new List<ConnectionServer>();
	// requests with no answer, waiting for Retry (RestartConnection) or Cancel
	List<ConnectionServer> failedList = new List<ConnectionServer>();
	/// <summary>
	/// Kept until the request succeeds or is dropped, so RestartConnection can resend the same
	/// text; a request sitting in failedList still has its entry.
	/// </summary>
	Dictionary<ConnectionServer, string> requestData = new Dictionary<ConnectionServer, string>();

	void Awake() {
		if(instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
	}

	void Update() {
		bool failed = false;
		// Iterates a copy because the loop removes entries from connectionList.
		foreach(ConnectionServer conn in connectionList.ToArray()) {
			bool finished = conn.connection.isFinish();
			// With timeOut 15, a request sent at time 10 is still waited for at 24.9; from 25 on
			// it is taken out even if unfinished.
			if(!finished && Time.time - conn.time < timeOut)
				continue;

			connectionList.Remove(conn);
			// An unfinished request counts as an empty answer, so late and empty answers both take
			// the failure path.
			string answer = finished ? conn.connection.getHttpContent() : "";
			if(string.IsNullOrEmpty(answer)) {
				// The connection's coroutines are stopped but the component is kept, so Send can
				// reuse it on Retry.
				conn.connection.StopAllCoroutines();
				failedList.Add(conn);
				failed = true;
			} else {
				requestData.Remove(conn);
				Destroy(conn.connection);
				HandleAnswer(conn.eventName, JSON.Parse(answer));
			}
		}

		// However many requests failed in a frame, one pop-up is opened. The drop branch runs only
		// in a frame with no new failure, so a request that fails while the box is open keeps the
		// earlier failed ones as well.
		if(failed) {
			AppHelper.instance.OpenSelectPopUpBox("KONEKSI GAGAL", "Tidak dapat terhubung ke server. Periksa koneksi internet anda, lalu coba lagi.");
		} else if(failedList.Count > 0 && !AppHelper.instance.objectPopUpBox.activeSelf) {
			// the pop-up was closed with Cancel: the failed requests are dropped
			foreach(ConnectionServer conn in failedList) {
				requestData.Remove(conn);
				Destroy(conn.connection);
			}
			failedList.Clear();
		}
	}

	/// <summary>
	/// Counts only failed requests waiting for Retry or Cancel, not those still in flight.
	/// </summary>
	public int GetConnectionListCount() {
		return failedList.Count;
	}

	public void RestartConnection() {
		// Looping here is sound because Send adds to connectionList, never to failedList; each
		// resent request gets a new start time and so a full timeOut again.
		foreach(ConnectionServer conn in failedList) {
			Send(conn);
		}
		failedList.Clear();
	}

	void Request(string eventName, string data) {
		// Each request owns a new HttpConnection component on this object; the time given here is
		// replaced by Send.
		ConnectionServer conn = new ConnectionServer(gameObject.AddComponent<HttpConnection>(), Time.time, eventName);
		requestData[conn] = data;
		Send(conn);
	}

	void Send(ConnectionServer conn) {
		string errMsg = "";
		conn.time = Time.time;
		if(conn.eventName == eventRequestedPreviously) {
			eventRequestedPreviously = "";
		}
		// The error text is only logged; the request is still added below, so it ends on the
		// timeout or empty-answer path in Update.
		conn.connection.getRequest(conn.eventName, requestData[conn], ref errMsg);
		if(!string.IsNullOrEmpty(errMsg)) {
			Debug.Log("request " + conn.eventName + " : " + errMsg);
		}
		connectionList.Add(conn);
	}

	// name=value pairs joined by "&", each value escaped; the names end with "="
	string Data(params object[] pairs) {
		// Data("start=", 0, "end=", 500) gives start=0&end=500. Names go in as given and only
		// values are escaped; a null value becomes empty text, and an odd number of arguments
		// throws when the last name has no value.
		string data = "";
		for(int i = 0; i < pairs.Length; i += 2) {
			data += (i > 0 ? ConstCommunication.VARIABLE_AMPERSEN_STRING : "") + pairs[i] + WWW.EscapeURL("" + pairs[i + 1]);
		}
		return data;
	}

	string UserData(string fbId, string name, string email, string phone, DateTime dob, string gender, string profilePic, string deviceId) {
		return Data(ConstCommunication.VARIABLE_PARAM_FBID, fbId, "name=", name, "email=", email, "phone=", phone, "dob=", dob.ToString("yyyy-MM-dd"), "gender=", gender, "ppic=", profilePic, "dvcid=", deviceId);
	}

	public void DBRegisterUser(string fbId, string name, string email, string phone, DateTime dob, string gender, string profilePic, string deviceId, string referral) {
		// The referral is a second Data call joined with the same separator, so it follows dvcid
		// as one more pair.
		Request(ConstCommunication.VARIABLE_REQUEST_REGISTER_USER, UserData(fbId, name, email, phone, dob, gender, profilePic, deviceId) + ConstCommunication.VARIABLE_AMPERSEN_STRING + Data("ref=", referral));
	}

	public void DBUpdateUser(string fbId, string name, string email, string phone, DateTime dob, string gender, string profilePic, string deviceId) {
		Request(ConstCommunication.VARIABLE_REQUEST_UPDATE_USER, UserData(fbId, name, email, phone, dob, gender, profilePic, deviceId));
	}

	public void DBSwitchID(string fbId, string deviceId) {
		Request(ConstCommunication.VARIABLE_REQUEST_SWITCH_DEVICE, Data(ConstCommunication.VARIABLE_PARAM_FBID, fbId, "dvcid=", deviceId));
	}

	public void DBGetSpinNum(string fbId) {
		Request(ConstCommunication.VARIABLE_REQUEST_GET_SPINNUM, Data(ConstCommunication.VARIABLE_PARAM_FBID, fbId));
	}

	public void DBRegenStar(string fbId) {
		Request(ConstCommunication.VARIABLE_REQUEST_REGEN_STAR, Data(ConstCommunication.VARIABLE_PARAM_FBID, fbId));
	}

	public void DBDoRate(string fbId) {
		Request(ConstCommunication.VARIABLE_REQUEST_DO_RATE, Data(ConstCommunication.VARIABLE_PARAM_FBID, fbId));
	}

	public void DBRedeemPulsa(string fbId, int pulsa, string deviceId, int version) {
		Request(ConstCommunication.VARIABLE_REQUEST_REDEEM_PULSA, Data(ConstCommunication.VARIABLE_PARAM_FBID, fbId, "pulsa=", pulsa, "dvcid=", deviceId, "ver=", version));
	}

	public void DBAddStar(string fbId, bool isBannerInsteadOfVideo) {
		Request(ConstCommunication.VARIABLE_REQUEST_ADD_STAR, Data(ConstCommunication.VARIABLE_PARAM_FBID, fbId, "banner=", isBannerInsteadOfVideo ? 1 : 0));
	}

	public void DBFeedShareToFb(string fbId) {
		Request(ConstCommunication.VARIABLE_REQUEST_SHARE_FB, Data(ConstCommunication.VARIABLE_PARAM_FBID, fbId));
	}

	public void StartGetWinnersCoroutine(string fbId) {
		Request(ConstCommunication.VARIABLE_REQUEST_GET_WINNERS, Data(ConstCommunication.VARIABLE_PARAM_FBID, fbId));
	}

	public void StartGetEmailsCoroutine(string fbId, int startNum, int endNum) {
		Request(ConstCommunication.VARIABLE_REQUEST_GET_EMAILS, Data(ConstCommunication.VARIABLE_PARAM_FBID, fbId, "start=", startNum, "end=", endNum));
	}

	public void DBSetupNewsletter(string fbId, int startNum, int endNum) {
		Request(ConstCommunication.VARIABLE_REQUEST_SETUP_NEWSLETTER, Data(ConstCommunication.VARIABLE_PARAM_FBID, fbId, "start=", startNum, "end=", endNum));
	}

	public void DBResetNewsletter(string fbId) {
		Request(ConstCommunication.VARIABLE_REQUEST_RESET_NEWSLETTER, Data(ConstCommunication.VARIABLE_PARAM_FBID, fbId));
	}

	public void DBTestSendCron(string fbId) {
		Request(ConstCommunication.VARIABLE_REQUEST_TEST_SEND_CRON, Data(ConstCommunication.VARIABLE_PARAM_FBID, fbId));
	}

	// the answer: {"status":"ok"|"error", "message", "time", "user", and the event's own values}
	void HandleAnswer(string eventName, JSONNode json) {
		// An error answer stops here: no user data, settings or star time are applied.
		if(json["status"].Value == "error") {
			// closing the pop-up sends it again, once (AppHelper.ClosePopUpBox; Send clears the name)
			eventRequestedPreviously = eventName;
			AppHelper.instance.OpenWarningPopUpBox("MOHON MAAF!", json["message"].Value);
			return;
		}
		// Any successful answer clears a pending resend, whatever event it belongs to.
		eventRequestedPreviously = "";

		JSONNode user = json["user"];
		switch(eventName) {
		case ConstCommunication.VARIABLE_REQUEST_REGISTER_USER:
		case ConstCommunication.VARIABLE_REQUEST_UPDATE_USER:
			UserHelper.instance.UpdateDataFromServer(user["id"].Value, user["fbid"].Value, user["name"].Value, user["email"].Value, user["phone"].Value, user["gender"].Value, user["ppic"].Value,
				user["stars"].AsInt, user["lastStar"].AsFloat, user["dvcid"].Value, user["lastSwitch"].AsFloat, user["points"].AsInt, user["bonusMult"].AsFloat, user["lastBonus"].AsFloat,
				user["rated"].AsInt, user["created"].AsFloat, user["updated"].AsFloat, json["time"].AsFloat);
			AppHelper.instance.CheckDeviceID();
			UpdateSettings(json["settings"]);
			// bonus is the answer's top-level value; the box opens only when it is above 0.
			if(json["bonus"].AsInt > 0) {
				AppHelper.instance.OpenDailyBonusBox(json["bonus"].AsInt);
			}
			break;
		case ConstCommunication.VARIABLE_REQUEST_GET_SPINNUM:
			// the wheel sets the points and stars when it stands
			SpinWheel.instance.StartSpin(json["slot"].AsInt, json["added"].AsInt, user["points"].AsInt, user["stars"].AsInt);
			break;
		case ConstCommunication.VARIABLE_REQUEST_REDEEM_PULSA:
			UpdateUser(user);
			// The redeemed pulsa and its cost come from the top of the answer, not from user.
			AppHelper.instance.OpenPopUpBox(user["points"].AsInt, user["stars"].AsInt, -1, -1, -1, json["pulsa"].AsInt, json["cost"].AsInt, -1, -1, -1);
			break;
		case ConstCommunication.VARIABLE_REQUEST_GET_WINNERS:
			WinnerDetailsHelper.instance.UpdateWinnersList(json["names"].AsArray, json["numbers"].AsArray);
			break;
		case ConstCommunication.VARIABLE_REQUEST_GET_EMAILS:
			PrintEmails(json["emails"].AsArray);
			break;
		default:
			// Other events apply only the user record, when the answer has one.
			if(user != null) {
				UpdateUser(user);
			}
			break;
		}

		if(user != null) {
			// a star is due a day after the last one (in double, as a float loses the seconds)
			AppHelper.instance.currentTimeRemainingToGetStar = (float)(user["lastStar"].AsDouble + AppHelper.instance.maxTimeToGetStar - json["time"].AsDouble);
		}
		// A message is shown even on success, after the event's own handling has run.
		if(!string.IsNullOrEmpty(json["message"].Value)) {
			AppHelper.instance.OpenWarningPopUpBox("INFO", json["message"].Value);
		}
	}

	// the stars, points, rating and device of the server's record, and the header refreshed
	void UpdateUser(JSONNode user) {
		UserHelper.instance.stars = user["stars"].AsInt;
		UserHelper.instance.points = user["points"].AsInt;
		UserHelper.instance.lastEarnedStar = user["lastStar"].AsFloat;
		UserHelper.instance.deviceId = user["dvcid"].Value;
		UserHelper.instance.lastSwitchedDevice = user["lastSwitch"].AsFloat;
		UserHelper.instance.isAppRated = (short)user["rated"].AsInt;
		UserHelper.instance.AddStars(0);
		UserHelper.instance.AddPoints(0);
	}

	void UpdateSettings(JSONNode settings) {
		JSONArray prize = settings["prizes"].AsArray;
		JSONArray cost = settings["pulsaCost"].AsArray;
		// prizes must hold at least twelve values and pulsaCost at least five, read by position;
		// spinSpeed is passed on as a whole array.
		UserHelper.instance.UpdateServerData(prize[0].AsFloat, prize[1].AsFloat, prize[2].AsFloat, prize[3].AsFloat, prize[4].AsFloat, prize[5].AsFloat, prize[6].AsFloat, prize[7].AsFloat, prize[8].AsFloat, prize[9].AsFloat,
			prize[10].AsFloat, prize[11].AsFloat, settings["eventBonus"].AsFloat,
			cost[0].AsFloat, cost[1].AsFloat, cost[2].AsFloat, cost[3].AsFloat, cost[4].AsFloat,
			settings["spinSpeed"].AsArray, settings["multIncrease"].AsFloat, settings["multMax"].AsFloat, settings["multDivider"].AsFloat, settings["minChanger"].AsFloat, settings["maxChanger"].AsFloat, settings["startChanger"].AsInt,
			settings["videoTries"].AsInt,
			settings["shareNum"].AsInt, settings["interstitialInsteadOfVideo"].AsFloat, settings["appNext"].AsInt, settings["moblyft"].AsInt, settings["moblyftFirst"].AsInt,
			settings["version"].AsInt);

		// Every id, and the useBannerTop and useBoth flags too, goes to the ad managers as text.
		JSONNode ids = settings["admob"];
		AdmobManager.instance.UpdateAdmobIdFromServer(ids["banner"].Value, ids["interstitial"].Value, ids["native"].Value, ids["customNative"].Value, ids["bannerTop"].Value, ids["interstitialTop"].Value, ids["useBannerTop"].Value);
		ids = settings["fan"];
		FBAudienceNetwork.instance.UpdateFANIdFromServer(ids["banner"].Value, ids["interstitial"].Value, ids["native"].Value);
		ids = settings["inmobi"];
		InMobiManager.instance.UpdateInmobiStatus(ids["banner"].Value, ids["interstitial"].Value, ids["useBoth"].Value);

		HeaderBannerHelper.instance.UpdateBannerList(settings["headerBanners"].AsArray);

		JSONNode banner = settings["banner"];
		GlobalHelper.instance.GetBannerImage(banner["image"].Value, banner["header"].Value, banner["description"].Value, banner["link"].Value);
	}

	// printed in chunks, as AppHelper.SortEmail does
	void PrintEmails(JSONArray emails) {
		string toDisplay = "";
		// Every 490 emails a line is logged: with 1000 emails, lines come after the 490th and
		// 980th, and the last one carries the other 20. The final log runs even for an empty list.
		int stopAt = 490;
		for(int i = 0; i < emails.Count; i++) {
			toDisplay += emails[i].Value + ",";
			if((i + 1) % stopAt == 0) {
				Debug.Log("Email : " + toDisplay);
				toDisplay = "";
			}
		}
		Debug.Log("Email : " + toDisplay);
	}
}
