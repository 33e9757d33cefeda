/*
 * Gives each xUnit test a clean start and end: xUnit builds a new instance per test, so the
 * constructor wipes static state left by earlier tests and Dispose tears the scene down. The
 * helpers drive the game through Host commands, taps and frame steps, and look objects up in
 * Engine.AllObjects. The assembly attribute keeps tests from running in parallel, since all this
 * state is static.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh scene of the program, a fresh temporary persistentDataPath and fresh
/// service stand-ins, and reads what the program prints.
/// </summary>
public abstract class Play : IDisposable
{
    /// <summary>
    /// Types whose static fields would otherwise carry values from one test into the next in the
    /// same process; the constructor resets them all.
    /// </summary>
    static readonly Type[] Services = { typeof(EtceteraAndroid), typeof(EtceteraAndroidManager), typeof(PlayGameServices),
        typeof(GPGManager), typeof(ChartboostAndroid), typeof(ChartboostAndroidManager), typeof(AdMob),
        typeof(AdMobAndroidManager), typeof(Unibiller), typeof(Everyplay) };

    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();
    readonly string folder = Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N"));

    protected Play()
    {
        Application.persistentDataPath = folder;
        foreach (Type service in Services)
        {
            foreach (FieldInfo field in service.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.IsLiteral || field.IsInitOnly)
                    continue;
                object value = field.GetValue(null);
                // Delegates such as event handlers, strings and string arrays go back to null, and
                // bools go to false. Any other field whose type has a parameterless Clear is
                // emptied in place, so a static List holding two items stays the same instance
                // with none. Fields of other types, such as ints, keep their values.
                if (typeof(Delegate).IsAssignableFrom(field.FieldType) || field.FieldType == typeof(string) || field.FieldType == typeof(string[]))
                    field.SetValue(null, null);
                else if (field.FieldType == typeof(bool))
                    field.SetValue(null, false);
                else if (value != null && field.FieldType.GetMethod("Clear", Type.EmptyTypes) != null)
                    field.FieldType.GetMethod("Clear", Type.EmptyTypes).Invoke(value, null);
            }
        }
        Engine.Exceptions.Clear();
        Engine.QuitRequested = false;
        Time.timeScale = 1f;
        SMFBuildSettings.amazon = false;
        Scenes.ResetSavedData = false;
        PlayerControls.score = 0;
        PlayerControls.isPlaying = false;
        Console.SetOut(output);
    }

    public void Dispose()
    {
        // The engine shuts down while output is still captured, and the assertion comes last, so
        // the console is restored and the folder deleted even when the assertion fails the test.
        Engine.Shutdown();
        Console.SetOut(console);
        if (Directory.Exists(folder))
            Directory.Delete(folder, true);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// What the program printed since the last call.
    /// </summary>
    protected string Printed()
    {
        string text = output.ToString();
        output.GetStringBuilder().Clear();
        return text;
    }

    protected static void Start(string scene = null)
    {
        Host.Start(scene);
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
            Assert.True(Host.Run(command), command);
    }

    /// <summary>
    /// From a fresh Main scene to the mode select.
    /// </summary>
    protected static void ToModeSelect()
    {
        Start("Main");
        Run("tap 640 400", "wait 1.2");
    }

    /// <summary>
    /// From the mode select to the start of a round in that mode.
    /// </summary>
    protected static void StartRound(GameMode mode)
    {
        Run("click " + mode + " Mode", "wait 4.5");
        Assert.True(PlayerControls.isPlaying);
    }

    protected static T Find<T>(string name) where T : Component
    {
        // First throws when no object has the name; when several do, the earliest in AllObjects
        // wins.
        return Engine.AllObjects().First(go => go.name == name).GetComponent<T>();
    }

    protected static T Only<T>() where T : Component
    {
        return Engine.AllObjects().Select(go => go.GetComponent<T>()).First(c => c != null);
    }

    protected static List<Target> LiveTargets()
    {
        return Engine.AllObjects().Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Target>())
            .Where(t => t != null && t.isActive && !t.shot && OnScreen(t.transform.position)).ToList();
    }

    protected static bool OnScreen(Vector3 position)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(position);
        // The strict inequalities keep a 20-pixel margin: on a screen 1280 wide, x must lie
        // between 20 and 1260, exclusive, and the same holds for y.
        return p.x > 20 && p.x < Screen.width - 20 && p.y > 20 && p.y < Screen.height - 20;
    }

    protected static void Shoot(Target target)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(target.transform.position);
        Host.Tap(p.x, p.y);
    }

    /// <summary>
    /// Shoots the first live target that is not a civilian, at a player's pace; false when there is
    /// none yet.
    /// </summary>
    protected static bool ShootOne(Func<Target, bool> which = null)
    {
        Target target = LiveTargets().FirstOrDefault(t => !t.civilian && (which == null || which(t)));
        if (target == null)
        {
            // One frame passes even when nothing was shot, so a caller that loops until true lets
            // time run and targets appear.
            Host.Frames(1);
            return false;
        }
        Shoot(target);
        Host.Frames(14);
        return true;
    }

    protected static void Miss()
    {
        // (20, 20) lies on the margin that OnScreen rejects, so it is never the centre of a target
        // that LiveTargets returns.
        Host.Tap(20, 20);
    }

    protected static int Pref(string key, int fallback = 0)
    {
        return PlayerPrefs.GetInt(key, fallback);
    }
}
