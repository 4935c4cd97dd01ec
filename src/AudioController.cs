/*
 * Plays a layered music track plus sound effects, and stores the chosen track and the mute state
 * in PlayerPrefs. Each track is split into layers, one per musicTracks source. The layers are
 * loaded from Resources by track and layer index and started together. Layer 0 is the base layer,
 * while AdjustMusicTracks fades the higher layers in from a SolveRate. Changing track saves the
 * index, reloads the layers, updates the label, asks GameController to show that track's score and
 * sends an analytics event. Muting works through the global AudioListener volume.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class AudioController : MonoBehaviour {

    /// <summary>
    /// Progress within a level at which a layer reaches full volume; below it the volume rises
    /// linearly from zero.
    /// </summary>
    private const float LEVEL_THRESHOLD_FOR_MAX_AUDIO_VOLUME = 0.2f;

    private const int NUM_TRACKS = 5;

    public AudioSource[] musicTracks; // sound levels here will be adjusted for each track (e.g. 1 for vocals, 1 for synths, etc)
    private int currentTrack;

    public AudioSource tileHit;
    public AudioSource tileSolve;

    public AudioSource gameStart;
    public AudioSource rampUp;

    public Button muteButton;
    public Text trackText;

    /// <summary>
    /// Indexed by track number, so it must hold NUM_TRACKS entries; "\n" splits a label over two
    /// lines.
    /// </summary>
    private string[] trackNames = new string[NUM_TRACKS] {
		"STACKSTORM",
		"BEATS\nOUT 4.0",
		"HORIZON",
		"STACKWAVE",
		"SUPER STACK",
	};

    void Start() {
        // PlayerPrefs.GetInt returns 0 for a missing key, so a first run starts on track 0 and,
        // below, unmuted; a stored "volume" of 1 means muted.
        currentTrack = PlayerPrefs.GetInt("track");
        LoadTrack(currentTrack);

        if (PlayerPrefs.GetInt("volume") == 0) {
            UnMute();
        } else {
            Mute();
        }
	}

    public int CurrentTrackNum {
        get { return currentTrack; }
    }

    public void NextTrack() {
        currentTrack++;
        // Wraps forward, e.g. 4 goes to 0 with five tracks.
        if (currentTrack >= NUM_TRACKS) {
            currentTrack = 0;
        }
        PlayerPrefs.SetInt("track", currentTrack);
        LoadTrack(currentTrack);

        Analytics.CustomEvent("trackChange", new Dictionary<string, object> {
            {"newTrackNum", currentTrack}
        });
    }

    public void PrevTrack() {
        currentTrack--;
        // Wraps backward, e.g. 0 goes to 4.
        if (currentTrack < 0) {
            currentTrack = NUM_TRACKS-1;
        }
        PlayerPrefs.SetInt("track", currentTrack);
        LoadTrack(currentTrack);

        Analytics.CustomEvent("trackChange", new Dictionary<string, object> {
            {"newTrackNum", currentTrack}
        });
    }

    private void LoadTrack(int trackNum) {
        for (int i = 0; i < musicTracks.Length; i++) {
            // Paths take the form "Audio/track2layer1"; all layers are restarted together so they
            // stay in step.
            musicTracks[i].clip = Resources.Load("Audio/track" + trackNum + "layer" + i) as AudioClip;
            musicTracks[i].Play();
        }
        trackText.text = trackNames[trackNum];

        FindObjectOfType<GameController>().ShowTrackScore(trackNum);
    }

    public void SilenceTracks() {
        for (int i = 0; i < musicTracks.Length; i++) {
            musicTracks [i].volume = 0f;
        }
    }

    public void UnSilenceTracks() {
        // turn back up the primary layer
        musicTracks[0].volume = 1f;
    }

    public void PlayHit() {
        tileHit.Play();
    }

    public void PlaySolve() {
        tileSolve.Play();
    }

    public void GameStart() {
        gameStart.Play();
    }

    public void RampUp() {
        rampUp.Play();
    }

    /// <summary>
    /// Layer 0 is skipped and keeps its own volume. Layer i follows progress through level i:
    /// progress 0.1 gives 0.1 * 5 = 0.5 volume, and anything above 0.2 gives 1.
    /// </summary>
    public void AdjustMusicTracks(SolveRate solveRate) {
        for (int i = 1; i < musicTracks.Length; i++) {
            float fullness = solveRate.GetProgressThroughLevel(i);
            float volume = 0f;

            if (fullness > LEVEL_THRESHOLD_FOR_MAX_AUDIO_VOLUME) {
                volume = 1f;
            } else {
                volume = fullness * (1 / LEVEL_THRESHOLD_FOR_MAX_AUDIO_VOLUME);
            }
            musicTracks[i].volume = volume;
        }
    }

    public void OnMuteClicked() {
        // Toggles only when the listener volume is exactly 1 or 0; any other value leaves it
        // unchanged.
        if (AudioListener.volume == 1) {
            Mute();
        } else if (AudioListener.volume == 0) {
            UnMute();
        }
    }

    private void Mute() {
        muteButton.GetComponent<Image>().sprite = Resources.Load("Sprites/button_sound_off", typeof(Sprite)) as Sprite;
        AudioListener.volume = 0f;
        PlayerPrefs.SetInt("volume", 1);
    }

    private void UnMute() {
        muteButton.GetComponent<Image>().sprite = Resources.Load("Sprites/button_sound_on", typeof(Sprite)) as Sprite;
        AudioListener.volume = 1;
        PlayerPrefs.SetInt("volume", 0);
    }
}
