// Stand-ins for services that are not rebuilt here: the Play Games sign-in, achievement and
// leaderboard service, which signs a local player in at once with no network, writes each report
// to the log and tells its callback that it succeeded; and Unity Analytics, which writes each
// event and its data to the log.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms {

    public class LocalUser {

        public bool authenticated { get; set; }

        public void Authenticate(Action<bool> callback) {
            authenticated = true;
            Debug.Log("Social: signed in");
            callback(true);
        }
    }
}

namespace UnityEngine {

    public static class Social {

        public static LocalUser localUser { get; } = new LocalUser();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
            Report("ReportProgress " + achievementID + " " + progress, callback);
        }

        public static void ReportScore(long score, string board, Action<bool> callback) {
            Report("ReportScore " + board + " " + score, callback);
        }

        internal static void Report(string report, Action<bool> callback) {
            Debug.Log("Social: " + report);
            callback(true);
        }
    }
}

namespace UnityEngine.Analytics {

    public static class Analytics {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) {
            Debug.Log("Analytics: " + customEventName + " " + string.Join(", ", eventData.Select(pair => pair.Key + "=" + pair.Value)));
        }
    }
}

namespace GooglePlayGames {

    public class PlayGamesPlatform {

        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback) {
            UnityEngine.Social.Report("IncrementAchievement " + achievementID + " " + steps, callback);
        }
    }
}

namespace GooglePlayGames.BasicApi {

    // ScoreController's using needs this namespace; a namespace with no type in it is not seen
    // outside this assembly.
    internal static class Namespace {
    }
}
