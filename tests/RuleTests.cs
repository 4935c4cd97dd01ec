/*
 * Checks the rules below play directly: solve-time assessment, levels from points, per-level
 * progress, music layer volumes, achievements and end-of-session records. Time comes from
 * FrameLoop, which the constructor and QuickSolves reset with NewScene, and then each Step adds to
 * it. Reports to Social show up as console text, so Log captures it for the achievement and
 * leaderboard checks. The level figures follow 0.2 times the square root of the points, so 110
 * points give 2.098 and 625 give 5.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RuleTests {

    public RuleTests() {
        PlayerPrefs.DeleteAll();
        FrameLoop.NewScene();
    }

    /// <summary>
    /// Console.Out is swapped for a StringWriter while the action runs, and the finally block puts
    /// the old writer back even if the action throws; the captured text is returned.
    /// </summary>
    internal static string Log(Action action) {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try {
            action();
        } finally {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    // Solves 0.05 s apart from a scene's start, each fast enough for the full 5 points.
    private static SolveRate QuickSolves(int count) {
        FrameLoop.NewScene();
        SolveRate solveRate = new SolveRate();
        for (int i = 0; i < count; i++) {
            FrameLoop.Step(0.05f);
            solveRate.OnTileSolvedCorrectly();
        }
        return solveRate;
    }

    [Fact]
    public void SolveTimeIsAssessedFromOneAtATenthOfASecondToZeroAtTwoSeconds() {
        SolveRate solveRate = new SolveRate();
        // Between the ends the scale is linear, so 1.05 s, midway from 0.1 to 2, gives 0.5.
        Assert.Equal(1f, solveRate.AssessSolveTime(0.1f));
        Assert.Equal(0.5f, solveRate.AssessSolveTime(1.05f), 4);
        Assert.Equal(0f, solveRate.AssessSolveTime(2f));
    }

    [Fact]
    public void QuickSolvesRaiseTheLevelAndAWrongSolveKeepsEightyPercentOfThePoints() {
        // Six quick solves make 30 points, level 0.2 × √30 ≈ 1.095, so Update reports a change of
        // 1 to level 1.
        SolveRate solveRate = QuickSolves(6);
        (int change, int newRate) raised = (0, 0);
        solveRate.rateChanged += (change, newRate) => raised = (change, newRate);
        solveRate.Update();
        Assert.Equal((1, 1), raised);

        solveRate = QuickSolves(6);
        solveRate.OnTileSolvedIncorrectly();
        // The wrong solve keeps 24 of the 30 points, which is level ≈ 0.98.
        Assert.Equal(0.2f * Mathf.Sqrt(30f * 0.8f), solveRate.GetSolveRateLevel(), 4);
    }

    [Fact]
    public void AverageSolveTimeCountsTheWaitAndIsPinnedAfterTwoSecondsWithoutASolve() {
        SolveRate solveRate = new SolveRate();
        FrameLoop.Step(0.5f);
        solveRate.OnTileSolvedCorrectly();
        FrameLoop.Step(0.3f);
        // The 0.3 s waited since the last solve counts toward the average.
        Assert.Equal(0.6f, solveRate.GetAverageSolveTime(), 4);
        FrameLoop.Step(2f);
        // With more than two seconds since the last solve, the average reads exactly 2.
        Assert.Equal(2f, solveRate.GetAverageSolveTime());
    }

    [Fact]
    public void ProgressAndSmoothedLevelFollowTheLevelReached() {
        // 110 points: level 2.098.
        SolveRate solveRate = QuickSolves(22);
        Assert.Equal(1f, solveRate.GetProgressThroughLevel(1));
        Assert.Equal(0.098f, solveRate.GetProgressThroughLevel(2), 3);
        Assert.Equal(0f, solveRate.GetProgressThroughLevel(3));
        // The smoothed value reaches full within the first 0.2 of a level, so 0.098 of level 2
        // gives 0.098 / 0.2 = 0.49, and the total is 2 + 0.49.
        Assert.Equal(2.49f, solveRate.GetSmoothedLevelValue(), 2);
        Assert.Equal(1f, solveRate.GetSmoothedLevelValue(1));
        Assert.Equal(0.49f, solveRate.GetSmoothedLevelValue(2), 2);
        Assert.Equal(0f, solveRate.GetSmoothedLevelValue(3));
        // 125 points: level 2.236, past the first 0.2 of level 2.
        Assert.Equal(3f, QuickSolves(25).GetSmoothedLevelValue());
        // 625 points: the top level, exactly.
        Assert.Equal(5f, QuickSolves(125).GetSmoothedLevelValue());
    }

    [Fact]
    public void MusicLayersAboveTheBaseFollowProgressThroughTheirLevels() {
        AudioController audio = Scene.Load().audioController;
        // The base layer's volume is set by hand to show that AdjustMusicTracks leaves it alone.
        audio.musicTracks[0].volume = 0.3f;
        audio.AdjustMusicTracks(QuickSolves(22));
        Assert.Equal(0.3f, audio.musicTracks[0].volume);
        // Each layer above the base takes the smoothed value of its own level: 1, 0.49 and 0 at
        // 110 points.
        Assert.Equal(1f, audio.musicTracks[1].volume);
        Assert.Equal(0.49f, audio.musicTracks[2].volume, 2);
        Assert.Equal(0f, audio.musicTracks[3].volume);
    }

    [Fact]
    public void AchievementsAreReportedOnlyWhileSignedIn() {
        ScoreController score = new GameObject("Score").AddComponent<ScoreController>();
        Action play = () => {
            score.Reset();
            // 1001 points and 100 solved tiles pass the 1000-score and 100-solve achievement
            // thresholds.
            score.Score = 1001;
            for (int i = 0; i < 100; i++) {
                score.NumTilesSolved++;
            }
        };
        // Signed out, play reports no achievement at all.
        Social.localUser.authenticated = false;
        Assert.DoesNotContain("ACHIEVEMENT", Log(play));

        Social.localUser.Authenticate(success => { });
        string log = Log(play);
        Assert.Contains("ACHIEVEMENT_SCORE_1000_ID", log);
        Assert.Contains("ACHIEVEMENT_SOLVE_100_ID", log);
    }

    [Fact]
    public void EndSessionKeepsTheBestScoresAndReportsTheSession() {
        ScoreController score = new GameObject("Score").AddComponent<ScoreController>();
        Social.localUser.Authenticate(success => { });
        score.Score = 50;
        score.NumTilesSolved = 5;
        // Only the first session's output is captured, and its 130 s count for the 2-minute
        // achievement but not the 5-minute one, with the duration posted in milliseconds.
        string log = Log(() => score.EndSession(130f, 2));
        score.Reset();
        score.Score = 30;
        score.NumTilesSolved = 3;
        score.EndSession(10f, 1);

        // The second session's 30 points on track 1 leave the overall best at 50, and each track
        // keeps its own best.
        Assert.Equal((50, 50, 30, 5), (score.BestScore, score.BestScoreForTrack(2), score.BestScoreForTrack(1), PlayerPrefs.GetInt("tilesSolved")));
        Assert.Contains("ACHIEVEMENT_DURATION_2_MINUTES_ID", log);
        Assert.DoesNotContain("ACHIEVEMENT_DURATION_5_MINUTES_ID", log);
        Assert.Contains("LEADERBOARD_HIGHSCORE_ID 50", log);
        Assert.Contains("LEADERBOARD_TILES_ID 5", log);
        Assert.Contains("LEADERBOARD_DURATION_ID 130000", log);
    }
}
