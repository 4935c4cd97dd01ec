/*
 * Tracks the counters of the current game and reports them to the social platform, PlayerPrefs and
 * analytics. When the local user is authenticated, setting Score, NumTilesSolved, NumTilesInARow
 * or NumTilesIncorrect reports achievement progress at fixed thresholds. Reset zeroes them between
 * games. EndSession takes the session length and track number and saves the best score overall and
 * per track, plus the best tile count. It then sends a gameOver analytics event. For authenticated
 * users it also increments the lifetime achievements, unlocks the duration achievements and posts
 * three leaderboard scores.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine.Analytics;
using GooglePlayGames.BasicApi;

public class ScoreController : MonoBehaviour {

    /// <summary>
    /// Only stored here and sent in the gameOver event; its value comes from callers.
    /// </summary>
    private int maxRate;

    public int MaxRate {
        get {
            return this.maxRate;
        }
        set {
            this.maxRate = value;
        }
    }

    private int score;

    public int Score {
        get {
            return this.score;
        }
        set {
            this.score = value;
            // Score checks use ">", so every later set above a threshold reports that achievement
            // again at 100%; a score of 9500 reports all four.
            if (Social.localUser.authenticated) {
                if (score > 1000) {
					Social.ReportProgress(ACHIEVEMENT_SCORE_1000, 100.0f, (bool reportSuccess) => { return; });
                }
				if (score > 3000) {
                    Social.ReportProgress(ACHIEVEMENT_SCORE_3000, 100.0f, (bool reportSuccess) => { return; });
				}
				if (score > 5000) {
                    Social.ReportProgress(ACHIEVEMENT_SCORE_5000, 100.0f, (bool reportSuccess) => { return; });
				}
				if (score > 9000) {
                    Social.ReportProgress(ACHIEVEMENT_SCORE_9000, 100.0f, (bool reportSuccess) => { return; });
				}
            }
        }
    }

    private int numTilesSolved;

    public int NumTilesSolved {
        get {
            return this.numTilesSolved;
        }
        set {
            this.numTilesSolved = value;
            if (Social.localUser.authenticated) {
                // Solve counts use "==", so an achievement is reported only when the value set is
                // exactly 100, 500 or 1000; the counter must step through each of these values.
                if (numTilesSolved == 100) {
					Social.ReportProgress(ACHIEVEMENT_SOLVE_100, 100.0f, (bool reportSuccess) => { return; });
                }
                if (numTilesSolved == 500) {
                    Social.ReportProgress(ACHIEVEMENT_SOLVE_500, 100.0f, (bool reportSuccess) => { return; });
                }
                if (numTilesSolved == 1000) {
                    Social.ReportProgress(ACHIEVEMENT_SOLVE_1000, 100.0f, (bool reportSuccess) => { return; });
                }
            }
        }
    }

    private int numTilesInARow;

    public int NumTilesInARow {
        get {
            return this.numTilesInARow;
        }
        set {
            this.numTilesInARow = value;
            if (Social.localUser.authenticated) {
                // Streak achievements use the same exact match, at 50 and 500.
                if (numTilesInARow == 50) {
                    Social.ReportProgress(ACHIEVEMENT_IN_A_ROW_50, 100.0f, (bool reportSuccess) => { return; });
                }
                if (numTilesInARow == 500) {
                    Social.ReportProgress(ACHIEVEMENT_IN_A_ROW_500, 100.0f, (bool reportSuccess) => { return; });
                }
            }
        }
    }

    private int numTilesIncorrect;

    public int NumTilesIncorrect {
        get {
            return this.numTilesIncorrect;
        }
        set {
            this.numTilesIncorrect = value;
            if (Social.localUser.authenticated) {
                if (numTilesIncorrect == 10) {
                    Social.ReportProgress(ACHIEVEMENT_INCORRECT_10, 100.0f, (bool reportSuccess) => { return; });
                }
            }
        }
    }

    /// <summary>
    /// Returns 0 until a first EndSession stores a score.
    /// </summary>
    public int BestScore {
        get {
            return PlayerPrefs.GetInt("highscore");
        }
    }

    public int BestScoreForTrack(int track) {
        // Uses one key per track, e.g. "highscore2" for track 2.
        return PlayerPrefs.GetInt("highscore" + track);
    }

    /// <summary>
    /// Assigns through the setters, so for an authenticated user each zero is checked against the
    /// achievement thresholds, none of which match 0.
    /// </summary>
    public void Reset() {
        NumTilesInARow = 0;
        Score = 0;
        NumTilesIncorrect = 0;
        NumTilesSolved = 0;
        MaxRate = 0;
    }

    private const string ACHIEVEMENT_SCORE_1000 = "ACHIEVEMENT_SCORE_1000_ID";
    private const string ACHIEVEMENT_SCORE_3000 = "ACHIEVEMENT_SCORE_3000_ID";
    private const string ACHIEVEMENT_SCORE_5000 = "ACHIEVEMENT_SCORE_5000_ID";
    private const string ACHIEVEMENT_SCORE_9000 = "ACHIEVEMENT_SCORE_9000_ID";

    private const string ACHIEVEMENT_SOLVE_100 = "ACHIEVEMENT_SOLVE_100_ID";
    private const string ACHIEVEMENT_SOLVE_500 = "ACHIEVEMENT_SOLVE_500_ID";
    private const string ACHIEVEMENT_SOLVE_1000 = "ACHIEVEMENT_SOLVE_1000_ID";

    private const string ACHIEVEMENT_IN_A_ROW_50 = "ACHIEVEMENT_IN_A_ROW_50_ID";
    private const string ACHIEVEMENT_IN_A_ROW_500 = "ACHIEVEMENT_IN_A_ROW_500_ID";

    private const string ACHIEVEMENT_INCORRECT_10 = "ACHIEVEMENT_INCORRECT_10_ID";

    private const string ACHIEVEMENT_DURATION_2_MINUTES = "ACHIEVEMENT_DURATION_2_MINUTES_ID";
    private const string ACHIEVEMENT_DURATION_5_MINUTES = "ACHIEVEMENT_DURATION_5_MINUTES_ID";

    private const string ACHIEVEMENT_LIFETIME_10000 = "ACHIEVEMENT_LIFETIME_10000_ID";
    private const string ACHIEVEMENT_LIFETIME_100000 = "ACHIEVEMENT_LIFETIME_100000_ID";

    private const string LEADERBOARD_HIGHSCORE = "LEADERBOARD_HIGHSCORE_ID";
    private const string LEADERBOARD_TILES = "LEADERBOARD_TILES_ID";
    private const string LEADERBOARD_DURATION = "LEADERBOARD_DURATION_ID";

    /// <summary>
    /// Each stored value is overwritten only by a higher result; "tilesSolved" holds the best count
    /// from a single game, not a running total.
    /// </summary>
    public void EndSession(float sessionLength, int trackNum) {
        if (score > PlayerPrefs.GetInt("highscore")) {
            PlayerPrefs.SetInt("highscore", score);
        }


        if (score > PlayerPrefs.GetInt("highscore" + trackNum)) {
            PlayerPrefs.SetInt("highscore" + trackNum, score);
        }
        if (numTilesSolved > PlayerPrefs.GetInt("tilesSolved")) {
            PlayerPrefs.SetInt("tilesSolved", numTilesSolved);
        }

        Analytics.CustomEvent("gameOver", new Dictionary<string, object> {
            {"score", score},
            {"numTiles", numTilesSolved},
            {"maxRate", maxRate},
            {"track", trackNum},
            {"sessionLength", sessionLength },
            {"numIncorrect", numTilesIncorrect},
            {"numTilesInARow", numTilesInARow }
        });

        if (Social.localUser.authenticated) {

            // achievements
            PlayGamesPlatform.Instance.IncrementAchievement(ACHIEVEMENT_LIFETIME_10000, Mathf.RoundToInt(numTilesSolved * 0.1f), (bool success) => { return; });
            PlayGamesPlatform.Instance.IncrementAchievement(ACHIEVEMENT_LIFETIME_100000, Mathf.RoundToInt(numTilesSolved * 0.1f), (bool success) => { return; });

            // The duration achievements unlock when sessionLength exceeds 120 and 300
            // respectively.
            if (sessionLength > 120) {
                Social.ReportProgress(ACHIEVEMENT_DURATION_2_MINUTES, 100.0f, (bool reportSuccess) => { return; });
            }
            if (sessionLength > 300) {
                Social.ReportProgress(ACHIEVEMENT_DURATION_5_MINUTES, 100.0f, (bool reportSuccess) => { return; });
            }

            // leaderboards
            Social.ReportScore(score, LEADERBOARD_HIGHSCORE, (bool success) => { return; });
            Social.ReportScore(numTilesSolved, LEADERBOARD_TILES, (bool success) => { return; });
            // The duration leaderboard gets sessionLength times 1000, rounded, so 95.5 becomes
            // 95500.
            Social.ReportScore(Mathf.RoundToInt(sessionLength * 1000), LEADERBOARD_DURATION, (bool success) => { return; });
        }
    }
}
