// The start: builds the chosen scene and the prefab templates, runs frames at 1/60 s and reads one
// command a line from standard input, as a person would play.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
    const string Usage = "usage: play [--seed N] [main|playground|test-table|test-effect|test-monster|test-player|test-item|input-recorder]";

    static int Main(string[] args)
    {
        // With the invariant culture, numbers print with a dot and parse the same way on any
        // machine.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        string scene = "main";
        for (int i = 0; i < args.Length; i++)
        {
            // "--seed N" consumes the next argument, and int.Parse throws if N is not a whole
            // number. Any other argument becomes the scene, so the last one wins. A trailing
            // "--seed" with no value becomes the scene name and is then rejected as unknown.
            if (args[i] == "--seed" && i + 1 < args.Length) UnityEngine.Random.InitState(int.Parse(args[++i]));
            else scene = args[i];
        }
        if (scene != "main" && Array.IndexOf(Sandbox.Scenes, scene) < 0)
        {
            Console.WriteLine(Usage);
            return 1;
        }

        // The templates are registered before the scene is built.
        Prefabs.RegisterAll();
        Engine.LoadScene(() => {
            if (scene == "main") MainScene.Create();
            else Sandbox.Create(scene);
        });
        // Two seconds is 120 frames, run before the first printout.
        frames(2f);
        Show.Print();

        string line;
        // Reading stops on a quit command or at the end of input.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with "#" are skipped without being echoed.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try
            {
                run(line);
            }
            catch (FormatException)
            {
                Console.WriteLine("? " + line);
            }
        }
        // OnApplicationQuit is broadcast only after a quit, not when the input simply ends.
        if (Engine.QuitRequested) Engine.Broadcast("OnApplicationQuit");
        return 0;
    }

    static void frames(float seconds)
    {
        // The frame count is seconds × 60, rounded, so 0.5 s runs 30 frames. Zero or less runs
        // none, and a quit stops the loop early.
        for (int i = Mathf.RoundToInt(seconds * 60f); i > 0 && !Engine.QuitRequested; i--) Engine.Frame();
    }

    static float number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

    /// <summary>
    /// A name with an optional number after it.
    /// </summary>
    static string nameAndNumber(string text, out float value, float otherwise)
    {
        // The split is at the last space, so "start 2" gives "start" with value 2. "Gold Panel"
        // does not end in a number, so the whole text is kept and value takes the default.
        int space = text.LastIndexOf(' ');
        if (space > 0 && float.TryParse(text.Substring(space + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            return text.Substring(0, space);
        value = otherwise;
        return text;
    }

    static void run(string line)
    {
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        // The command is the first word, and rest is everything after it, trimmed.
        string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
        float value;
        switch (command)
        {
            case "click":
                // The click index is truncated to an int; the default of 1 means the first match.
                click(nameAndNumber(rest, out value, 1f), (int)value);
                break;
            case "hold":
                hold(nameAndNumber(rest, out value, 1f), value);
                break;
            case "key":
                Input.QueueKey((KeyCode)Enum.Parse(typeof(KeyCode), rest));
                frames(Time.FrameStep);
                break;
            case "tap":
                string[] xy = rest.Split(' ');
                // The format is "tap x y [button]"; the mouse button defaults to 0 when the third
                // number is left out.
                Input.QueueMouseButton(xy.Length > 2 ? int.Parse(xy[2]) : 0, new Vector3(number(xy[0]), number(xy[1]), 0f));
                frames(Time.FrameStep);
                break;
            case "swipe":
                // Any word other than "up" swipes down.
                swipe(rest == "up" ? 1f : -1f);
                break;
            case "gui":
                GUI.Press(rest);
                frames(Time.FrameStep);
                break;
            case "wait":
                frames(number(rest));
                break;
            case "show":
                Show.Print();
                break;
            case "pause-app":
            case "resume-app":
                // The flag is true for pause-app and false for resume-app.
                Engine.Broadcast("OnApplicationPause", command == "pause-app");
                break;
            case "quit":
                Engine.QuitRequested = true;
                break;
            default:
                throw new FormatException();
        }
    }

    /// <summary>
    /// A click reaches an active, interactable button that no parent canvas group blocks.
    /// </summary>
    static bool clickable(GameObject go)
    {
        // Any CanvasGroup from the object up to the root that is not interactable, or that does
        // not block raycasts, stops the click. An object without a Button passes the last check,
        // which is why hold accepts objects that are not buttons.
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group && (!group.interactable || !group.blocksRaycasts)) return false;
        }
        Button button = go.GetComponent<Button>();
        return !button || (button.enabled && button.interactable);
    }

    static GameObject find(string name, int index)
    {
        // Filtering on Transform counts each object once; a RectTransform counts too, being a
        // Transform. The index counts down over the matches in the order FindObjectsOfType returns
        // them, so index 2 picks the second. An index of 0 or less never matches.
        foreach (Component c in UnityEngine.Object.FindObjectsOfType<Component>())
            if (c is Transform && c.name == name && --index == 0) return c.gameObject;
        Console.WriteLine("No active " + name);
        return null;
    }

    static void click(string name, int index)
    {
        GameObject go = find(name, index);
        if (!go) return;
        // Click needs an actual Button. Its onClick list is invoked directly and then one frame
        // step runs.
        if (!clickable(go) || !go.GetComponent<Button>())
        {
            Console.WriteLine(name + " does not respond");
            return;
        }
        go.GetComponent<Button>().onClick.Invoke();
        frames(Time.FrameStep);
    }

    static void hold(string name, float seconds)
    {
        GameObject go = find(name, 1);
        if (!go) return;
        if (!clickable(go))
        {
            Console.WriteLine(name + " does not respond");
            return;
        }
        // Every pointer-down handler on the object gets an event, the given seconds run, then
        // every pointer-up handler fires, followed by one more frame step.
        foreach (IPointerDownHandler handler in go.GetComponents<IPointerDownHandler>()) handler.OnPointerDown(new PointerEventData());
        frames(seconds);
        foreach (IPointerUpHandler handler in go.GetComponents<IPointerUpHandler>()) handler.OnPointerUp(new PointerEventData());
        frames(Time.FrameStep);
    }

    /// <summary>
    /// One finger down in the middle of the screen, moved a seventh of the screen, lifted.
    /// </summary>
    static void swipe(float direction)
    {
        // The swipe moves a seventh of the screen height, so on a 700-pixel-high screen it travels
        // 100 pixels. The three touches are queued in order, and three frame steps run.
        Vector2 start = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Vector2 end = new Vector2(start.x, start.y + direction * Screen.height / 7f);
        Input.QueueTouches(new Touch { fingerId = 0, position = start, phase = TouchPhase.Began });
        Input.QueueTouches(new Touch { fingerId = 0, position = end, phase = TouchPhase.Moved });
        Input.QueueTouches(new Touch { fingerId = 0, position = end, phase = TouchPhase.Ended });
        frames(3 * Time.FrameStep);
    }
}
