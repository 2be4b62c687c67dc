// Stand-in for Google Play Games' PlayGamesPlatform (GooglePlayGames): nothing signs in; calls only log.
using UnityEngine;

namespace GooglePlayGames {
	public class PlayGamesPlatform {
		static PlayGamesPlatform instance;
		public static bool DebugLogEnabled;
		public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }
		public static PlayGamesPlatform Activate() {
			if (DebugLogEnabled) Debug.Log("[Play Games] activated (no Play Games services on this machine)");
			return Instance;
		}
		public void ShowLeaderboardUI(string leaderboardId) {
			Debug.Log("[Play Games] ShowLeaderboardUI " + leaderboardId + ": not signed in");
		}
	}
}
