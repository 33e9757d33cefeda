// The start: builds scene 0 (or the scene named by the first argument) and runs the commands read from
// standard input, one a line, printing every GameEvent posted.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        // With no argument the scene is null, which Host.Start turns into scene 0.
        Host.Start(args.Length > 0 ? args[0] : null);
        string line;
        // QuitRequested is checked before each read, so once a quit is requested no further line
        // is consumed. End of input also ends the loop.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (!Host.Run(line.Trim()))
                Console.WriteLine("unknown command: " + line);
        }
        Host.Close();
    }
}

/// <summary>
/// Plays the engine's part for the program and the tests: scenes, frames, taps, clicks and looks.
/// </summary>
public static class Host
{
    public static void Start(string scene)
    {
        // A fixed seed gives the same random sequence on every run, so a given command script
        // always produces the same output.
        UnityEngine.Random.seed = 1;
        Scenes.Register();
        Scenes.ResetEvents();
        // A named scene is turned into its index, and a missing name falls back to index 0.
        Engine.LoadScene(scene == null ? 0 : Engine.SceneIndex(scene));
        // One frame runs before the first command is read.
        Frames(1);
    }

    public static void Frames(int count)
    {
        // Stops early once a quit is requested, so any frames left over are skipped.
        for (int i = 0; i < count && !Engine.QuitRequested; i++)
            Engine.Frame();
    }

    public static void Wait(float seconds)
    {
        // At 60 frames a second, "wait 0.5" runs 30 frames. Math.Round rounds an exact half to the
        // even number.
        Frames((int)Math.Round(seconds * 60f));
    }

    /// <summary>
    /// Closing the app disables and destroys every object.
    /// </summary>
    public static void Close()
    {
        Engine.Shutdown();
        Console.WriteLine("closed");
    }

    public static bool Run(string line)
    {
        // The line splits into a command and the rest, at most two parts. "tap 10 20" gives "tap"
        // and "10 20". An empty line gives no words and is accepted silently.
        string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        string rest = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            case "tap":
                string[] xy = rest.Split(' ');
                Tap(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
                return true;
            case "click":
                Click(rest);
                return true;
            case "key":
                // Escape is the only key accepted. Any other key returns false, and Main reports
                // it as an unknown command.
                if (rest != "escape")
                    return false;
                Input.AddKeyDown(KeyCode.Escape);
                Frames(1);
                return true;
            case "answer":
                // The rest of the line is passed as the alert answer, and then one frame runs.
                EtceteraAndroid.answerAlert(rest);
                Frames(1);
                return true;
            case "pause":
            case "resume":
                // Both commands broadcast the same message, with true for pause and false for
                // resume.
                Engine.Broadcast("OnApplicationPause", words[0] == "pause");
                Frames(1);
                return true;
            case "wait":
                Wait(float.Parse(rest, CultureInfo.InvariantCulture));
                return true;
            case "look":
                Console.Write(Look());
                return true;
            case "quit":
                Application.Quit();
                return true;
        }
        return false;
    }

    public static void Tap(float x, float y)
    {
        // Each tap is a single touch in the Began phase, followed by one frame.
        Input.AddTouch(new Vector2(x, y), TouchPhase.Began);
        Frames(1);
    }

    /// <summary>
    /// NGUI's click on a shown object: OnPress(true), OnPress(false), OnClick.
    /// </summary>
    public static bool Click(string name)
    {
        GameObject go = GameObject.Find(name);
        Collider collider = go == null ? null : go.GetComponent<Collider>();
        // && binds tighter than ||, so an object with no collider can still be clicked. The click
        // is refused only when the object is missing, not shown, or has a collider that is
        // disabled.
        if (go == null || !Shown(go) || collider != null && !collider.enabled)
        {
            Console.WriteLine("nothing to click: " + name);
            return false;
        }
        // The press goes down, then up, then the click, all before a single frame runs.
        Engine.Send(go, "OnPress", true);
        Engine.Send(go, "OnPress", false);
        Engine.Send(go, "OnClick");
        Frames(1);
        return true;
    }

    /// <summary>
    /// Active, and under no hidden panel.
    /// </summary>
    public static bool Shown(GameObject go)
    {
        if (!go.activeInHierarchy)
            return false;
        // The walk starts at the object itself, so a panel on the object counts as well as one on
        // any ancestor.
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            EnableDisableOnEvent panel = t.GetComponent<EnableDisableOnEvent>();
            if (panel != null && !panel.GetDisplayed())
                return false;
        }
        return true;
    }

    public static string Look()
    {
        System.Text.StringBuilder text = new System.Text.StringBuilder();
        Camera main = Camera.main;
        // Only shown objects are listed. Labels and sprites need a non-zero alpha and a non-empty
        // text or sprite name, and line breaks in a label become spaces so each entry stays on one
        // line.
        foreach (GameObject go in Engine.AllObjects())
        {
            if (!Shown(go))
                continue;
            EnableDisableOnEvent panel = go.GetComponent<EnableDisableOnEvent>();
            UILabel label = go.GetComponent<UILabel>();
            UISprite sprite = go.GetComponent<UISprite>();
            GUITexture texture = go.GetComponent<GUITexture>();
            BoxCollider box = go.GetComponent<BoxCollider>();
            SpriteRenderer spriteRenderer = go.GetComponent<SpriteRenderer>();
            Voxel voxel = go.GetComponent<Voxel>();
            if (panel != null)
                text.AppendLine("panel " + go.name);
            if (label != null && label.alpha > 0 && !string.IsNullOrEmpty(label.text))
                text.AppendLine("label " + go.name + ": " + label.text.Replace("\n", " "));
            if (sprite != null && sprite.alpha > 0 && !string.IsNullOrEmpty(sprite.spriteName))
                text.AppendLine("sprite " + go.name + ": " + sprite.spriteName + " " + sprite.color);
            // Play-field positions are projected through Camera.main and rounded to whole pixels.
            if (spriteRenderer != null && spriteRenderer.color.a > 0 && main != null)
                text.AppendLine("sprite " + go.name + " at " + ScreenPoint(main, go) + " " + spriteRenderer.color);
            if (texture != null)
                text.AppendLine("texture " + go.name + " inset " + Format(texture.pixelInset));
            // A voxel is reported with its colour, or as "hidden" when not in use. The else keeps
            // it from also being listed as a collider.
            if (voxel != null)
                text.AppendLine("voxel " + go.name + " at " + ScreenPoint(main, go) + " " + (voxel.inUse ? voxel.newColor.ToString() : "hidden") + (go.transform.parent != null ? " in " + go.transform.parent.name : ""));
            else if (box != null && box.enabled && main != null && OnScreen(main, go))
            {
                Target target = go.GetComponent<Target>();
                // Flags are tested in a fixed order: civilian first, then combo, then bonus, and a
                // plain target last. An object with a collider but no Target is listed as
                // "collider".
                string kind = target == null ? "collider" : target.civilian ? "civilian" : target.combo ? "combo target" : target.bonus ? "bonus target" : "target";
                text.AppendLine(kind + " " + go.name + " at " + ScreenPoint(main, go));
            }
        }
        foreach (var button in Engine.Buttons)
            text.AppendLine("button " + button.Value + " at " + Math.Round(button.Key.x + button.Key.width / 2) + " " + Math.Round(Screen.height - button.Key.y - button.Key.height / 2));
        return text.ToString();
    }

    static bool OnScreen(Camera camera, GameObject go)
    {
        Vector3 p = camera.WorldToScreenPoint(go.transform.position);
        // The bounds are inclusive, so a point lying exactly on a screen edge still counts as on
        // screen.
        return p.x >= 0 && p.y >= 0 && p.x <= Screen.width && p.y <= Screen.height;
    }

    static string ScreenPoint(Camera camera, GameObject go)
    {
        Vector3 p = camera.WorldToScreenPoint(go.transform.position);
        return Math.Round(p.x) + " " + Math.Round(p.y);
    }

    static string Format(Rect r)
    {
        return "(" + r.x + ", " + r.y + ", " + r.width + ", " + r.height + ")";
    }
}
