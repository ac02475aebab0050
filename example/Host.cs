// The host's part for this example: it loads the scene into the Unity stand-in, turns typed
// commands into frames, and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host {

    public static void Start() {
        Engine.Load(Scene.Build);
    }

    static KeyCode? Key(string word) => word switch {
        "left" => KeyCode.LeftArrow,
        "right" => KeyCode.RightArrow,
        "up" => KeyCode.UpArrow,
        "down" => KeyCode.DownArrow,
        "space" => KeyCode.Space,
        _ => null
    };

    /// <summary>
    /// "left", "right", "up", "down" or "space": that key goes down for one frame. "hold left|right
    /// SECONDS" and "wait SECONDS" run frames. Anything else is said to be unknown and skipped.
    /// </summary>
    public static bool Run(string command) {
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float seconds = 0f;
        bool timed = words.Length > 1 && float.TryParse(words[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0f;
        if (words.Length == 1 && Key(words[0]) != null)
            Engine.Frame(Key(words[0]), true);
        else if (words.Length == 3 && words[0] == "hold" && (words[1] == "left" || words[1] == "right") && timed)
            Frames(seconds, Key(words[1]));
        else if (words.Length == 2 && words[0] == "wait" && timed)
            Frames(seconds, null);
        else {
            Console.WriteLine("Unknown command: " + command.Trim());
            return false;
        }
        return true;
    }

    static void Frames(float seconds, KeyCode? key) {
        for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
            Engine.Frame(key, i == 0);
    }

    /// <summary>
    /// Every visible non-empty Text as "its path: its text", then the player's room, x and
    /// animator state with the camera's x, then the active sprites in the player's room.
    /// </summary>
    public static string Screen() {
        StringBuilder screen = new StringBuilder();
        foreach (Text text in Resources.FindObjectsOfTypeAll<Text>())
            if (text.text != string.Empty && Visible(text.transform))
                screen.AppendLine(Path(text.transform, null) + ": " + text.text);
        Player player = Player.Instance;
        Transform room = player.currentRoom.transform;
        screen.AppendLine(FormattableString.Invariant($"{room.name}: player x {Round(player.transform.position.x):0.00} {player.GetComponentInChildren<Animator>().state}, camera x {Round(Camera.main.transform.position.x):0.00}"));
        screen.AppendLine("sprites: " + string.Join(", ", Resources.FindObjectsOfTypeAll<SpriteRenderer>()
            .Where(s => s.gameObject.activeInHierarchy).Select(s => Path(s.transform, room)).Where(p => p != null)));
        return screen.ToString();
    }

    // Adding 0 turns a rounded -0 into 0.
    static double Round(float x) => Math.Round(x, 2) + 0.0;

    /// <summary>Active, and every CanvasGroup on it and on its parents above alpha 0.</summary>
    static bool Visible(Transform t) {
        if (!t.gameObject.activeInHierarchy) return false;
        for (; t != null; t = t.parent) {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && group.alpha <= 0f) return false;
        }
        return true;
    }

    /// <summary>The path below top, or null when t is not under top; a null top gives the full path.</summary>
    static string Path(Transform t, Transform top) {
        string path = t.name;
        for (t = t.parent; t != top; t = t.parent) {
            if (t == null) return null;
            path = t.name + "/" + path;
        }
        return path;
    }
}
