/*
 * Turns the timing of tile solves into a level from 0 to 5. Each correct solve adds up to 5
 * points, and faster solves after the previous one earn more. Update drains the points, and a
 * wrong answer cuts them by a fifth and clears the recent solve times. The level is 0.2 times the
 * square root of the points, capped at MAX_LEVEL. Update raises rateChanged when the whole-number
 * level moves. The remaining methods read the fractional progress within a level, which other code
 * uses for music and visuals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SolveRate {

    /// <summary>
    /// Receives the level difference and the new whole level, e.g. (1, 3) when rising from 2.
    /// </summary>
    public event Action<int, int> rateChanged;

    private const float TIME_FOR_MAX_SOLVE_POINTS = 0.1f;

    private const float TIME_FOR_MIN_SOLVE_POINTS = 2f;

    private const float BASE_POINTS = 5f;

    private const float SOLVE_POINTS_ATTRITION_RATE_PER_SECOND = 0.5f;

    private const float LEVEL_POINTS_CONSTANT = 0.2f;

    private const int MAX_LEVEL = 5;

    private const int NUM_TILES_TO_AVERAGE_TIME_OVER = 5;

    private float timeOfLastSolve;
    private float solvePoints;
    private Queue<float> solveTimes;

    private int currentRate;

    private const float LEVEL_SMOOTHING = 0.2f;

    public SolveRate() {
        solveTimes = new Queue<float>();
        // Seeds the queue with one 1-second entry so the average has a value before any solve.
        solveTimes.Enqueue(1f);
    }

    public void Update() {
        float attritionAmount = SOLVE_POINTS_ATTRITION_RATE_PER_SECOND * Time.deltaTime;
        float timeSinceLastSolve = Time.time - timeOfLastSolve;
        // The whole time since the last solve is added every frame on top of the per-second rate,
        // so the drain grows the longer no tile is solved.
        float totalAttrition = attritionAmount + timeSinceLastSolve;
        solvePoints = Mathf.Max(0, solvePoints - totalAttrition);
        int currentLevel = GetSolveRateLevelAsInt();

        if (currentLevel != currentRate) {
            rateChanged(currentLevel - currentRate, currentLevel);
            currentRate = currentLevel;
        }
    }

    public void OnTileSolvedCorrectly() {
        float solveTime = Time.time - timeOfLastSolve;
        timeOfLastSolve = Time.time;

        solveTimes.Enqueue(solveTime);
        // Keeps only the five most recent solve times.
        while(solveTimes.Count > NUM_TILES_TO_AVERAGE_TIME_OVER) {
            solveTimes.Dequeue();
        }

        float timeAssessment = AssessSolveTime(solveTime);
        // A 0.5 s solve assesses to 1 - 0.4/1.9, about 0.79, times 5 for about 3.9 points.
        float solveAmount = timeAssessment * BASE_POINTS;
        solvePoints += solveAmount;
    }

    public void OnTileSolvedIncorrectly() {
        solveTimes = new Queue<float>();
        solvePoints *= 0.8f;
    }

    public float AssessSolveTime(float solveTime) {
        // Maps 0.1 s or less to 1 and 2 s or more to 0, linearly in between.
        return 1f - Mathf.Clamp((solveTime - TIME_FOR_MAX_SOLVE_POINTS) / (TIME_FOR_MIN_SOLVE_POINTS-TIME_FOR_MAX_SOLVE_POINTS), 0f, 1f);
    }

    public float GetAverageSolveTime() {
        float averageTime = 0f;
        foreach (float t in solveTimes) {
            averageTime += t;
        }
        float timeSinceLastSolve = Time.time - timeOfLastSolve;
        // After a gap longer than 2 s, returns 2 s, which assesses to 0.
        if (timeSinceLastSolve > TIME_FOR_MIN_SOLVE_POINTS) {
            return TIME_FOR_MIN_SOLVE_POINTS;
        } else {
            // The open gap counts as one more sample, hence the division by Count + 1.
            averageTime += timeSinceLastSolve;
            return averageTime / (solveTimes.Count + 1);
        }
    }

    public float AssessAverageSolveTime() {
        return AssessSolveTime(GetAverageSolveTime());
    }

    public float GetSolveRateLevel() {
        // 100 points gives 0.2 * 10 = level 2; level 5 needs 625 points.
        return Mathf.Min(LEVEL_POINTS_CONSTANT * Mathf.Sqrt(solvePoints), MAX_LEVEL);
    }

    public int GetSolveRateLevelAsInt() {
        return Mathf.FloorToInt(GetSolveRateLevel());
    }

    public float GetNormalisedSolveRateLevel() {
        return GetSolveRateLevel() / MAX_LEVEL;
    }

    public float GetProgressThroughLevel(int level) {
        float currentLevel = GetSolveRateLevel();
        // A level above the current one gives 0; otherwise the fraction reached, so at level 2.3,
        // level 1 gives 1 and level 2 gives 0.3.
        if (level > currentLevel) {
            return 0f;
        }
        return Mathf.Clamp(currentLevel - level, 0f, 1f);
    }

    public float GetSmoothedLevelValue() {

        float smoothedLevel = 0f;

        float solveRateLevel = GetSolveRateLevel();
        float solveRateLevelRounded = GetSolveRateLevelAsInt();
		
        float levelProgress = solveRateLevel - solveRateLevelRounded;

        // Returns an exact whole level as it is; otherwise the first 0.2 of progress ramps to a
        // full step, so 2.1 gives 2.5 and 2.3 gives 3.
        if (levelProgress <= 0f) {
            return solveRateLevelRounded;
        } else if (levelProgress > LEVEL_SMOOTHING) {
            smoothedLevel = 1f;
        } else {
            smoothedLevel = levelProgress * (1 / LEVEL_SMOOTHING);
        }
		
        return smoothedLevel + solveRateLevelRounded;
    }

    public float GetSmoothedLevelValue(int level) {

        float smoothedLevel = 0f;

        // Same ramp for a chosen level: at 2.1, level 2 gives 0.5 and level 3 gives 0.
        float levelProgress = GetSolveRateLevel() - level;
		
        if (levelProgress <= 0f) {
            return 0f;
        } else if (levelProgress > LEVEL_SMOOTHING) {
            smoothedLevel = 1f;
        } else {
            smoothedLevel = levelProgress * (1 / LEVEL_SMOOTHING);
        }
		
        return smoothedLevel;
    }
}
