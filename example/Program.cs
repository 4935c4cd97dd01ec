// Plays the part of Unity's player: loads the scene, runs its frames at 60 a second, and turns
// each line of standard input into the tap or click that Unity would deliver, printing the screen
// after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

const float ACTION_DELAY = 0.2f;
const string WORDS = "words: left, down, right, restart, next, prev, mute, wait S";

GameController gc = Scene.Load();
AudioController audio = gc.audioController;
Scene.Run(Scene.FRAME_TIME);

Dictionary<string, Action> actions = new Dictionary<string, Action> {
    { "restart", () => {
        // No tap reaches a hidden object.
        if (gc.tapToRestart.activeSelf) {
            gc.tapToRestart.GetComponent<ClickToRestart>().OnPointerDown(new PointerEventData());
        }
    } },
    { "next", audio.NextTrack },
    { "prev", audio.PrevTrack },
    { "mute", audio.OnMuteClicked },
};
foreach (Zone zone in gc.zones) {
    actions[zone.direction.ToString().ToLower()] = () => zone.OnPointerDown(new PointerEventData());
}

string line;
while ((line = Console.ReadLine()) != null) {
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) {
        Scene.Run(seconds);
    } else if (words.Length == 1 && actions.TryGetValue(words[0], out Action action)) {
        Scene.Run(ACTION_DELAY);
        action();
    } else {
        Console.WriteLine(WORDS);
        continue;
    }
    Console.WriteLine(string.Join(" | ",
        "score " + gc.scoreText.text,
        "best " + gc.bestScoreText.text,
        audio.trackText.text.Replace('\n', ' '),
        "stack " + string.Join(" ", gc.tiles.Select(tile => tile.Direction)),
        "layers " + string.Join(" ", audio.musicTracks.Select(track => track.volume.ToString("0.00", CultureInfo.InvariantCulture))),
        audio.muteButton.GetComponent<Image>().sprite.name)
        + (gc.tapToRestart.activeSelf ? " | TAP TO RESTART" : ""));
}
