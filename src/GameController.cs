/*
 * Runs one round at a time. StartGame clears the stack, refills it with twelve tiles of random
 * direction, brings the zones on screen and restarts the music. Update then feeds the SolveRate
 * and the music every frame, until more than two seconds pass without a correct press. A press is
 * compared with tiles[0]: a match scores, sends that tile off in its direction, shifts the rest
 * down one unit and adds a new top tile, while a miss resets the run, shakes the camera and hints
 * at the right zone. Rate changes come back through the rateChanged event to ramp or de-ramp the
 * zones and tiles. GameOver stops play and shows tapToRestart, and OnTapToRestartClicked starts
 * the next round.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Joins the scripts into a game: keeps the stack of tiles, matches each zone press against the
/// bottom tile, and ends the game when no tile has been solved for TIME_TO_GAME_OVER seconds.
/// </summary>
public class GameController : MonoBehaviour {

    public enum Direction { LEFT, DOWN, RIGHT }

    private const int NUM_TILES_IN_STACK = 12;

    private const float TIME_TO_GAME_OVER = 2f;

    private const int POINTS_PER_TILE = 10;

    /// <summary>
    /// Indexed by (int)Direction, as are colorScheme and zones.
    /// </summary>
    private static readonly Vector3[] DIRECTION_VECTORS = {
        new Vector3(-1, 0, 0),
        new Vector3(0, -1, 0),
        new Vector3(1, 0, 0),
    };

    public Color[] colorScheme;

    public ScoreController scoreController;
    public AudioController audioController;
    public CameraShake cameraShake;
    public Starburst starburst;
    public Zone[] zones;
    public Tile tilePrefab;
    public Text scoreText;
    public Text bestScoreText;
    public GameObject tapToRestart;

    /// <summary>
    /// The stack from the bottom up.
    /// </summary>
    public List<Tile> tiles = new List<Tile>();

    private SolveRate solveRate;
    private bool playing;
    private float gameStartTime;
    private float timeOfLastSolve;

    void Start() {
        // ScoreController reports achievements only while signed in.
        Social.localUser.Authenticate((bool success) => { return; });
        StartGame();
    }

    private void StartGame() {
        scoreController.Reset();
        solveRate = new SolveRate();
        // Each round gets a fresh SolveRate, so the previous round's subscriptions are left
        // behind. The starburst is subscribed first, so it hears each change before OnRateChanged
        // does.
        solveRate.rateChanged += starburst.onRateChanged;
        solveRate.rateChanged += OnRateChanged;

        foreach (Tile tile in tiles) {
            Destroy(tile.gameObject);
        }
        tiles.Clear();
        for (int i = 0; i < NUM_TILES_IN_STACK; i++) {
            AddTileOnTop();
        }

        foreach (Zone zone in zones) {
            zone.MoveOnScreen();
        }
        audioController.UnSilenceTracks();
        audioController.GameStart();
        tapToRestart.SetActive(false);
        scoreText.text = "0";

        gameStartTime = Time.time;
        timeOfLastSolve = Time.time;
        playing = true;
    }

    private void AddTileOnTop() {
        Tile tile = Instantiate(tilePrefab);
        // Each tile is placed one unit above the previous top: with tiles.Count at 0 the first
        // tile sits at the controller's own position, and the twelfth sits 11 units up.
        tile.transform.position = transform.position + Vector3.up * tiles.Count;
        // The int overload of Range leaves out its max, so this draws 0, 1 or 2, one value per
        // Direction.
        tile.Direction = (Direction)Random.Range(0, DIRECTION_VECTORS.Length);
        tiles.Add(tile);
    }

    void Update() {
        if (!playing) {
            return;
        }
        solveRate.Update();
        audioController.AdjustMusicTracks(solveRate);
        // Only a correct solve resets timeOfLastSolve, so wrong presses do not hold off game over.
        if (Time.time - timeOfLastSolve > TIME_TO_GAME_OVER) {
            GameOver();
        }
    }

    public void OnDirectionButtonClicked(Direction direction) {
        if (!playing) {
            return;
        }
        Tile bottomTile = tiles[0];
        if (bottomTile.Direction == direction) {
            solveRate.OnTileSolvedCorrectly();
            timeOfLastSolve = Time.time;
            // For example, at solve-rate level 2 a tile is worth 10 × (1 + 2) = 30 points.
            scoreController.Score += POINTS_PER_TILE * (1 + solveRate.GetSolveRateLevelAsInt());
            scoreController.NumTilesSolved++;
            scoreController.NumTilesInARow++;
            audioController.PlaySolve();

            bottomTile.Move(DIRECTION_VECTORS[(int)direction]);
            tiles.RemoveAt(0);
            foreach (Tile tile in tiles) {
                // After RemoveAt(0), each remaining tile drops one unit, so the new bottom takes
                // the old bottom's place. AddTileOnTop then finds 11 tiles left and puts the new
                // one 11 units up.
                tile.transform.position += Vector3.down;
            }
            AddTileOnTop();
            scoreText.text = scoreController.Score.ToString();
        } else {
            solveRate.OnTileSolvedIncorrectly();
            scoreController.NumTilesIncorrect++;
            scoreController.NumTilesInARow = 0;
            audioController.PlayHit();
            cameraShake.Shake();
            zones[(int)bottomTile.Direction].Hint();
        }
    }

    private void OnRateChanged(int change, int newRate) {
        if (newRate > scoreController.MaxRate) {
            scoreController.MaxRate = newRate;
        }
        if (change > 0) {
            audioController.RampUp();
            foreach (Zone zone in zones) {
                zone.Ramp();
            }
            for (int i = 0; i < tiles.Count; i++) {
                tiles[i].Ramp(i);
            }
        } else {
            foreach (Zone zone in zones) {
                zone.DeRamp();
            }
        }
    }

    private void GameOver() {
        playing = false;
        audioController.SilenceTracks();
        foreach (Zone zone in zones) {
            zone.StopHint();
            zone.DeRamp();
            zone.MoveOffScreen();
        }
        scoreController.EndSession(Time.time - gameStartTime, audioController.CurrentTrackNum);
        ShowTrackScore(audioController.CurrentTrackNum);
        tapToRestart.SetActive(true);
    }

    public void ShowTrackScore(int trackNum) {
        bestScoreText.text = scoreController.BestScoreForTrack(trackNum).ToString();
    }

    public void OnTapToRestartClicked() {
        StartGame();
    }
}
