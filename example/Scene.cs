// Builds, in code, the scene that Unity would load for the game: only the objects that the scripts
// look up or that the GameController is wired to. The example and the tests load it from here.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Load empties the frame loop, then creates each object and fills the public fields that an editor
/// would fill, returning the GameController through which callers reach the rest. Run then drives
/// the scene in fixed 1/60-second frames. No Awake or Start runs inside Load; they all wait for the
/// first frame step.
/// </summary>
public static class Scene {

    public const float FRAME_TIME = 1f / 60f;

    public static GameController Load() {
        // This must come first. Every new GameObject adds itself to the frame loop's scene list,
        // so without the reset the objects of an earlier Load would keep running beside these, and
        // time would not restart at zero.
        FrameLoop.NewScene();

        GameObject camera = new GameObject("Main Camera");
        camera.transform.position = new Vector3(0f, 5f, -10f);
        camera.AddComponent<Camera>();

        GameController gc = new GameObject("GameController").AddComponent<GameController>();
        // There is one colour per Direction, in the order LEFT, DOWN, RIGHT, because
        // GameController indexes this array by (int)Direction.
        gc.colorScheme = new Color[] { new Color(0.9f, 0.3f, 0.3f), new Color(0.3f, 0.9f, 0.3f), new Color(0.3f, 0.3f, 0.9f) };
        gc.scoreController = gc.gameObject.AddComponent<ScoreController>();
        gc.cameraShake = camera.AddComponent<CameraShake>();

        AudioController audio = new GameObject("AudioController").AddComponent<AudioController>();
        audio.musicTracks = new AudioSource[5];
        for (int i = 0; i < audio.musicTracks.Length; i++) {
            audio.musicTracks[i] = audio.gameObject.AddComponent<AudioSource>();
        }
        audio.tileHit = audio.gameObject.AddComponent<AudioSource>();
        audio.tileSolve = audio.gameObject.AddComponent<AudioSource>();
        audio.gameStart = audio.gameObject.AddComponent<AudioSource>();
        audio.rampUp = audio.gameObject.AddComponent<AudioSource>();
        audio.muteButton = new GameObject("MuteButton").AddComponent<Button>();
        audio.muteButton.gameObject.AddComponent<Image>();
        audio.trackText = new GameObject("TrackText").AddComponent<Text>();
        gc.audioController = audio;

        // Left and right sit above the down zone; Zone.Awake takes its particles in this order.
        gc.zones = new Zone[3];
        // The cast maps 0, 1, 2 to LEFT, DOWN, RIGHT, so zones[i] matches (int)direction, and the
        // names come out as LEFTZone, DOWNZone and RIGHTZone.
        for (int i = 0; i < gc.zones.Length; i++) {
            GameController.Direction direction = (GameController.Direction)i;
            RectTransform rect = new GameObject(direction + "Zone").AddComponent<RectTransform>();
            rect.rect = new Rect(0f, 0f, 360f, 200f);
            rect.anchoredPosition = new Vector2(0f, direction == GameController.Direction.DOWN ? 0f : 200f);
            foreach (string particles in new[] { "PressParticles", "HintParticles", "RampParticles" }) {
                new GameObject(particles).AddComponent<ParticleSystem>().transform.SetParent(rect);
            }
            gc.zones[i] = rect.gameObject.AddComponent<Zone>();
            gc.zones[i].direction = direction;
        }

        GameObject starburst = new GameObject("Starburst");
        gc.starburst = starburst.AddComponent<Starburst>();
        starburst.AddComponent<Rotating>().rotateZ = 20f;
        starburst.AddComponent<Renderer>();
        starburst.AddComponent<ColourChanger>().colors = new Color[] { new Color(1f, 0.8f, 0.2f), new Color(0.2f, 0.8f, 1f) };

        BGScroller background = new GameObject("Background").AddComponent<BGScroller>();
        background.scrollSpeed = 0.5f;
        background.tileSizeX = 4f;

        gc.tapToRestart = new GameObject("TapToRestart");
        gc.tapToRestart.AddComponent<ClickToRestart>();
        // It starts hidden, so its ClickToRestart gets no Awake or Start until GameOver shows it.
        gc.tapToRestart.SetActive(false);
        gc.scoreText = new GameObject("ScoreText").AddComponent<Text>();
        gc.bestScoreText = new GameObject("BestScoreText").AddComponent<Text>();

        // The prefab is an asset: inactive, so it neither runs nor is found. Tile colours child 0.
        GameObject tile = new GameObject("Tile");
        gc.tilePrefab = tile.AddComponent<Tile>();
        new GameObject("Face").AddComponent<Renderer>().transform.SetParent(tile.transform);
        new GameObject("RampParticles").AddComponent<ParticleSystem>().transform.SetParent(tile.transform);
        // The prefab is deactivated only after its children are attached; each Instantiate copy
        // comes out active.
        tile.SetActive(false);
        return gc;
    }

    public static void Run(float seconds) {
        // Seconds are rounded to whole frames: 0.2 s gives 12 frames, while anything under half a
        // frame (about 0.0083 s) or a negative time runs none.
        for (int frames = Mathf.RoundToInt(seconds / FRAME_TIME); frames > 0; frames--) {
            FrameLoop.Step(FRAME_TIME);
        }
    }
}
