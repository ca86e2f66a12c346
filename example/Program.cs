/*
 * Drives the game from standard input and writes a trace of what happens. Begin installs
 * Scenes.Build as the scene builder, loads scene 0 and runs one frame. Main then hands each line
 * to Run until input ends or Engine.quit is set. Run turns a command into pointer, button, key or
 * wait input, and each of these ends by running frames through Engine.Frame, where its effects
 * take hold. Point resolves coordinates or object names to world positions, Pointer maps them to
 * the screen through the main camera, and Show prints one object's state.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the host's part: builds each scene, runs the frames and turns typed commands into taps,
/// drags, button presses and keys. The trace goes to standard output.
/// </summary>
public static class Program
{
    static void Main()
    {
        Begin();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    /// <summary>Starts the game afresh at scene 0.</summary>
    public static void Begin()
    {
        // The invariant culture makes float.TryParse read "1.5" and makes the trace print numbers
        // with a dot, whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.Reset();
        Engine.builder = Scenes.Build;
        SceneManager.LoadScene(0);
        Engine.Frame();
    }

    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.FirstOrDefault() ?? "", argument = words.Length > 1 ? words[1] : "";
        // A name that Point cannot resolve leaves from null, so the tap or drag does nothing
        // beyond Point's own message. The last branch excludes both commands, so no
        // unknown-command line follows.
        Vector3? from = command == "tap" || command == "drag" ? Point(argument) : null;
        Vector3? to = command == "drag" && from != null ? Point(words.Length > 2 ? words[2] : "") : null;
        if (command == "tap" && from != null)
        {
            Pointer(from.Value, true);
            Pointer(from.Value, false);
        }
        else if (command == "drag" && to != null)
        {
            Vector3 way = to.Value - from.Value;
            // This keeps held points at most 0.1 world units apart. A drag 0.25 long gives
            // ceil(2.5) + 1 = 4, so there are five held frames at fractions 0, 1/4 and so on up to
            // 1, then one release. A drag of zero length still holds for two frames.
            int steps = (int)Math.Ceiling(Math.Sqrt(way.x * way.x + way.y * way.y) / 0.1) + 1;
            for (int i = 0; i <= steps; i++)
            {
                Pointer(from.Value + way * ((float)i / steps), true);
            }
            Pointer(to.Value, false);
        }
        else if (command == "press")
        {
            // GameObject.Find returns only active objects, so a hidden button is refused just like
            // a missing one.
            Button button = GameObject.Find(argument)?.GetComponent<Button>();
            if (button == null)
            {
                Say("press refused: no shown button named " + argument);
                return;
            }
            button.onClick.Invoke();
            Engine.Frame();
        }
        else if (command == "key" && argument == "escape")
        {
            Input.keysHeld.Add(KeyCode.Escape);
            Engine.Frame();
            Input.keysHeld.Remove(KeyCode.Escape);
        }
        else if (command == "wait" && float.TryParse(argument, out float seconds))
        {
            // Time is counted at 60 frames a second, so "wait 0.5" runs 30 frames, and it stops
            // early once the game quits.
            for (int frame = 0; frame < Math.Round(seconds * 60) && !Engine.quit; frame++)
            {
                Engine.Frame();
            }
        }
        else if (command == "show")
        {
            Show(argument);
        }
        else if (command != "tap" && command != "drag" && command != "")
        {
            Say("unknown command: " + line);
        }
    }

    static void Say(string text)
    {
        Engine.output.WriteLine(text);
    }

    /// <summary>`x,y` in world units, or the position of the first shown object of that name.</summary>
    static Vector3? Point(string text)
    {
        string[] xy = text.Split(',');
        if (xy.Length == 2 && float.TryParse(xy[0], out float x) && float.TryParse(xy[1], out float y))
        {
            return new Vector3(x, y, 0f);
        }
        GameObject target = GameObject.Find(text);
        if (target == null)
        {
            Say("no shown object named " + text);
            return null;
        }
        return target.transform.position;
    }

    static void Pointer(Vector3 world, bool held)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        Input.mousePosition = new Vector3(screen.x, screen.y, 0f);
        Input.mouseHeld = held;
        Engine.Frame();
    }

    static void Show(string name)
    {
        // Engine.objects is searched when Find, which skips inactive objects, finds nothing, so
        // hidden objects can still be shown.
        GameObject target = GameObject.Find(name) ?? Engine.objects.Find(o => o.name == name);
        if (target == null)
        {
            Say("no object named " + name);
            return;
        }
        Transform transform = target.transform;
        SpriteRenderer renderer = target.GetComponent<SpriteRenderer>();
        Sprite sprite = renderer?.sprite ?? target.GetComponent<Image>()?.sprite;
        Say($"{name} {(target.activeInHierarchy ? "shown" : "hidden")} position {transform.position} scale {transform.localScale}"
            + $" rotation {transform.rotation.eulerAngles.z:0.00} sprite {sprite?.name ?? "none"} colour {renderer?.color.ToString() ?? "none"}");
    }
}
