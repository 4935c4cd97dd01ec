/*
 * Runs whole game jobs through the scene the tests load, advancing time with Scene.Run and
 * pressing zones or the restart notice with a fresh PointerEventData, then checks score, audio,
 * tiles, camera, zones and saved preferences. The constructor clears saved preferences and loads
 * the scene, so every test starts from that freshly loaded state. Tap is the only input path for
 * play: it lets time pass, reads the bottom tile's direction and presses the zone that matches it
 * or the one that doesn't. Two tests load the scene a second time to check that values survive a
 * reload.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each job through the scene that the example builds, with taps delivered as the example does.
/// </summary>
public class JobTests {

    private readonly GameController gc;

    public JobTests() {
        // Preferences are cleared before the load, because the reload tests show that the loaded
        // scene takes its track and mute state from them.
        PlayerPrefs.DeleteAll();
        gc = LoadScene();
    }

    private static GameController LoadScene() {
        GameController loaded = Scene.Load();
        // One frame time is run before any test reads the returned controller.
        Scene.Run(Scene.FRAME_TIME);
        return loaded;
    }

    private void Tap(bool matching) {
        // Every tap waits 0.2 s of scene time first, so 15 taps span 3 s.
        Scene.Run(0.2f);
        int direction = (int)gc.tiles[0].Direction;
        // The zone index is the bottom tile's direction as an int, and a wrong tap takes the next
        // index modulo 3, so direction 2 gives zone 2 when matching and zone 0 when not.
        gc.zones[matching ? direction : (direction + 1) % 3].OnPointerDown(new PointerEventData());
    }

    [Fact]
    public void AMatchingTapScoresAndKnocksTheBottomTileOff() {
        Tile bottomTile = gc.tiles[0];
        Tap(true);
        ScoreController score = gc.scoreController;
        // One matching tap is worth 10 points, one tile solved and a streak of one.
        Assert.Equal(("10", 10, 1, 1), (gc.scoreText.text, score.Score, score.NumTilesSolved, score.NumTilesInARow));
        Assert.True(gc.audioController.tileSolve.isPlaying);
        Assert.DoesNotContain(bottomTile, gc.tiles);
        Assert.Equal(12, gc.tiles.Count);
        // The next tile becomes the bottom tile and sits at the controller's position at once.
        Assert.Equal(gc.transform.position, gc.tiles[0].transform.position);
        // The knocked tile still exists 0.4 s after the tap and is gone by 0.55 s.
        Scene.Run(0.4f);
        Assert.Contains(bottomTile, UnityEngine.Object.FindObjectsOfType<Tile>());
        Scene.Run(0.15f);
        Assert.DoesNotContain(bottomTile, UnityEngine.Object.FindObjectsOfType<Tile>());
    }

    [Fact]
    public void AWrongTapShakesTheCameraAndHintsTheBottomTilesZone() {
        Vector3 rest = Camera.main.transform.position;
        Tap(true);
        // The first tap builds a streak of one, so the check that follows shows the wrong tap
        // resetting it to 0.
        Tap(false);
        Assert.Equal((1, 0), (gc.scoreController.NumTilesIncorrect, gc.scoreController.NumTilesInARow));
        Assert.True(gc.audioController.tileHit.isPlaying);
        // The hint plays on the zone that would have matched the bottom tile, which is still in
        // place after a miss.
        Assert.True(gc.zones[(int)gc.tiles[0].Direction].hintParticles.isPlaying);
        Scene.Run(Scene.FRAME_TIME);
        // The shake has moved the camera one frame later and has settled back to rest within half
        // a second.
        Assert.NotEqual(rest, Camera.main.transform.position);
        Scene.Run(0.5f);
        Assert.Equal(rest, Camera.main.transform.position);
    }

    [Fact]
    public void QuickMatchingTapsRaiseTheLevel() {
        float starburstBase = gc.starburst.transform.position.y;
        for (int i = 0; i < 15; i++) {
            Tap(true);
        }
        Assert.True(gc.scoreController.MaxRate >= 1);
        Assert.True(gc.audioController.rampUp.isPlaying);
        Assert.All(gc.zones, zone => Assert.True(zone.rampParticles.isPlaying));
        // Reaching a level makes the second music layer audible.
        Assert.True(gc.audioController.musicTracks[1].volume > 0f);
        Assert.True(gc.starburst.transform.position.y > starburstBase);
    }

    [Fact]
    public void TwoSecondsWithoutASolveEndTheGameAndATapOnTheNoticeRestartsIt() {
        RectTransform leftZone = gc.zones[0].GetComponent<RectTransform>();
        Tap(true);
        // The tap's own 0.2 s wait plus these 2.6 s puts more than two seconds since the only
        // solve.
        Scene.Run(2.6f);
        Assert.All(gc.audioController.musicTracks, track => Assert.Equal(0f, track.volume));
        // Game over moves the left zone out to x = -360, and the restart brings it back to 0.
        Assert.Equal(new Vector2(-360f, 200f), leftZone.anchoredPosition);
        // The score is saved both as the overall best and under the current track's key, track 0
        // here.
        Assert.Equal((10, 10, 1), (PlayerPrefs.GetInt("highscore"), PlayerPrefs.GetInt("highscore0"), PlayerPrefs.GetInt("tilesSolved")));
        Assert.Equal("10", gc.bestScoreText.text);
        Assert.True(gc.tapToRestart.activeSelf);

        gc.tapToRestart.GetComponent<ClickToRestart>().OnPointerDown(new PointerEventData());
        Scene.Run(0.55f);
        Assert.Equal(("0", false), (gc.scoreText.text, gc.tapToRestart.activeSelf));
        Assert.Equal(new Vector2(0f, 200f), leftZone.anchoredPosition);
    }

    [Fact]
    public void TracksWrapShowTheirBestAndOutliveAReload() {
        AudioController audio = gc.audioController;
        // A best score is set for track 4 so that the wrap from track 0 shows a stored value.
        PlayerPrefs.SetInt("highscore4", 70);
        audio.PrevTrack();
        Assert.Equal((4, "SUPER STACK", "70", "track4layer1"), (audio.CurrentTrackNum, audio.trackText.text, gc.bestScoreText.text, audio.musicTracks[1].clip.name));
        audio.NextTrack();
        // Next from track 4 wraps to 0, and since track 0 has no stored best the text reads "0".
        Assert.Equal((0, "STACKSTORM", "0", "track0layer1"), (audio.CurrentTrackNum, audio.trackText.text, gc.bestScoreText.text, audio.musicTracks[1].clip.name));
        audio.PrevTrack();
        // Track 4 is chosen again before the reload to show that the choice survives it.
        Assert.Equal(4, LoadScene().audioController.CurrentTrackNum);
    }

    [Fact]
    public void MuteSilencesTheListenerAndOutlivesAReload() {
        gc.audioController.OnMuteClicked();
        Assert.Equal((0f, "button_sound_off"), (AudioListener.volume, gc.audioController.muteButton.GetComponent<Image>().sprite.name));
        AudioController reloaded = LoadScene().audioController;
        Assert.Equal((0f, "button_sound_off"), (AudioListener.volume, reloaded.muteButton.GetComponent<Image>().sprite.name));
        reloaded.OnMuteClicked();
        Assert.Equal((1f, "button_sound_on"), (AudioListener.volume, reloaded.muteButton.GetComponent<Image>().sprite.name));
    }

    [Fact]
    public void BackgroundScrollsAndWrapsTheStarburstTurnsAndItsTintBlends() {
        BGScroller background = UnityEngine.Object.FindObjectOfType<BGScroller>();
        ColourChanger colourChanger = UnityEngine.Object.FindObjectOfType<ColourChanger>();
        Scene.Run(1f);
        // Started on the first frame, so each has run for all of Time.time.
        Quaternion rotation = colourChanger.transform.rotation;
        // Rotating at 20 degrees per second about z, the quaternion's z part is the sine of half
        // the angle; after 1 s that is sin(10°).
        Assert.Equal((float)Math.Sin(20 * Time.time / 2 * Math.PI / 180), rotation.z, 4);
        Color tint = colourChanger.GetComponent<Renderer>().material.GetColor("_TintColor");
        // The red channel of the tint falls linearly from 1 by 0.8 over changeColourTime.
        Assert.Equal(1f - 0.8f * Time.time / colourChanger.changeColourTime, tint.r, 4);
        Scene.Run(9f);
        // After these 10 s the background has wrapped back by one tileSizeX.
        Assert.Equal(Time.time * background.scrollSpeed - background.tileSizeX, background.transform.position.x, 3);
    }
}
