// Stand-in for the Facebook SDK (Facebook.Unity): a plain sign-in service for the account named by the settings
// FB_USER_ID, FB_USER_NAME, FB_USER_EMAIL, FB_USER_BIRTHDAY, FB_USER_GENDER. Graph API calls are answered here;
// scores are kept in the file FB_SCORES_FILE (fb-scores.json) so players who play one after another share them.
// With FB_LOGIN=cancel the player cancels the login prompt.
// Every callback runs at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;

namespace Facebook.Unity {
	public enum HttpMethod { GET, POST }

	public interface IResult {
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
	}

	class Result : IResult {
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; } = "";
	}

	public class AccessToken {
		public static AccessToken CurrentAccessToken;
		public string UserId, TokenString;
	}

	public static class FB {
		public static bool IsInitialized, IsLoggedIn;
		static IEnumerable<string> permissions;

		static string Setting(string name, string value) {
			return Environment.GetEnvironmentVariable(name) ?? value;
		}

		/// <summary>
		/// onHideUnity is ignored here; the SDK calls it when a Facebook view covers or uncovers
		/// the game.
		/// </summary>
		public static void Init(Action onInit, Action<bool> onHideUnity) {
			IsInitialized = true;
			onInit();
		}

		/// <summary>
		/// Empty here; the SDK sends an app activation event to Facebook.
		/// </summary>
		public static void ActivateApp() {
		}

		public static void LogInWithReadPermissions(IEnumerable<string> scope, Action<IResult> callback) {
			string id = Setting("FB_USER_ID", "100000000000001");
			if (Setting("FB_LOGIN", "") == "cancel") {
				Debug.Log("Facebook: login cancelled");
				callback(new Result { Cancelled = true, RawResult = new JsonObject { ["cancelled"] = true }.ToJsonString() });
				return;
			}
			// The requested scope is kept as is, and me/permissions later reports every entry as
			// granted, whereas the SDK reports what the player granted.
			permissions = scope;
			IsLoggedIn = true;
			AccessToken.CurrentAccessToken = new AccessToken { UserId = id, TokenString = "token-" + id };
			Debug.Log("Facebook: signed in as " + Setting("FB_USER_NAME", "Budi Santoso") + " (" + id + ")");
			callback(new Result { RawResult = new JsonObject { ["user_id"] = id, ["access_token"] = "token-" + id }.ToJsonString() });
		}

		public static void API(string query, HttpMethod method, Action<IResult> callback, IDictionary<string, string> formData = null) {
			if (!IsLoggedIn) {
				callback(new Result { Error = "not signed in" });
				return;
			}
			callback(new Result { RawResult = Answer(query.TrimStart('/'), method, formData ?? new Dictionary<string, string>()).ToJsonString() });
		}

		public static void API(string query, HttpMethod method, Action<IResult> callback, WWWForm formData) {
			// The form's fields are dropped for a photo placeholder; the SDK uploads the form
			// itself.
			API(query, method, callback, new Dictionary<string, string> { ["photo"] = "(image)" });
		}

		public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, Action<IResult> callback) {
			// No share dialog opens, and toId, picture and mediaSource are ignored, unlike the
			// SDK, which shows its share dialog.
			Debug.Log("Facebook: shared " + link + " \"" + linkName + "\": " + linkCaption + " / " + linkDescription);
			callback(new Result { RawResult = new JsonObject { ["cancelled"] = false, ["postId"] = AccessToken.CurrentAccessToken.UserId + "_" + DateTime.Now.Ticks }.ToJsonString() });
		}

		static JsonNode Answer(string query, HttpMethod method, IDictionary<string, string> formData) {
			string id = AccessToken.CurrentAccessToken.UserId;
			if (query.StartsWith("me?fields=friends")) {
				return new JsonObject { ["id"] = id, ["friends"] = new JsonObject { ["data"] = new JsonArray() } };
			}
			if (query.StartsWith("me?")) {
				return new JsonObject {
					["id"] = id,
					["name"] = Setting("FB_USER_NAME", "Budi Santoso"),
					["email"] = Setting("FB_USER_EMAIL", "budi@mail.example"),
					["birthday"] = Setting("FB_USER_BIRTHDAY", "01/31/1990"),
					["gender"] = Setting("FB_USER_GENDER", "male"),
					["picture"] = new JsonObject { ["data"] = new JsonObject { ["url"] = "http://graph.facebook.example/" + id + "/picture" } }
				};
			}
			if (query == "me/permissions") {
				return Data(permissions.Select(p => new JsonObject { ["permission"] = p, ["status"] = "granted" }));
			}
			if (!query.Contains("/scores")) {
				Debug.Log("Facebook: posted to " + query + ": " + string.Join(", ", formData.Where(f => f.Key != "access_token").Select(f => f.Key + "=" + f.Value)));
				return new JsonObject { ["id"] = id + "_" + DateTime.Now.Ticks };
			}
			string file = Setting("FB_SCORES_FILE", "fb-scores.json");
			List<JsonNode> scores = File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file))["data"].AsArray().Select(s => s.DeepClone()).ToList() : new List<JsonNode>();
			if (method == HttpMethod.GET) {
				return Data(scores.Take(5));
			}
			scores.RemoveAll(s => (string)s["user"]["id"] == id);
			scores.Add(new JsonObject { ["score"] = int.Parse(formData["score"]), ["user"] = new JsonObject { ["id"] = id, ["name"] = Setting("FB_USER_NAME", "Budi Santoso") } });
			File.WriteAllText(file, Data(scores.OrderByDescending(s => (int)s["score"])).ToJsonString());
			return new JsonObject { ["success"] = true };
		}

		static JsonObject Data(IEnumerable<JsonNode> items) {
			return new JsonObject { ["data"] = new JsonArray(items.ToArray()) };
		}
	}
}
