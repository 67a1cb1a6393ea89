// Stand-in for Unity Ads (UnityEngine.Advertisements): initializes at once, is ready once initialized, and Show
// prints the placement and calls resultCallback with Finished at once.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		public static bool isSupported = true;
		public static bool isInitialized;

		public static void Initialize(string gameId, bool testMode = false) {
			isInitialized = true;
		}

		public static bool IsReady(string placementId) {
			return isInitialized;
		}

		public static void Show(string placementId, ShowOptions options) {
			Debug.Log("Unity Ads video shown: " + placementId);
			options.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}
