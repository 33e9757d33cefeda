// The scenes of the build settings, built in code with blank placeholder art: 0 Splash, 1 Main,
// 2 VoxelBuilder. Each builds under an inactive root, sets the fields, then activates it as a scene
// load does.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Ticks ResetPlayerPrefs in the next Main scene.
    /// </summary>
    public static bool ResetSavedData;

    /// <summary>
    /// A second call returns here because Splash is already known, so the three scenes are never
    /// added twice.
    /// </summary>
    public static void Register()
    {
        if (Engine.SceneIndex("Splash") >= 0)
            return;
        Engine.AddScene("Splash", BuildSplash);
        Engine.AddScene("Main", BuildMain);
        Engine.AddScene("VoxelBuilder", BuildVoxelBuilder);
    }

    /// <summary>
    /// The dispatcher's lists are static: a fresh process starts with them empty, so the host empties
    /// them when it starts (never at a scene load), and puts in the printer of posted events.
    /// </summary>
    public static void ResetEvents()
    {
        // Each closed type such as GameEventDispatcher<int> has its own copy of the static
        // receivers list, so each one is cleared on its own through reflection. A data type left
        // out of this array would keep its receivers from earlier.
        foreach (Type data in new[] { typeof(int), typeof(bool), typeof(float), typeof(string), typeof(GameMode), typeof(GameObject) })
        {
            Type dispatcher = typeof(GameEventDispatcher<>).MakeGenericType(data);
            ((System.Collections.IList)dispatcher.GetField("receivers", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        }
        // The printers are added after the clearing loop, so that loop cannot remove them.
        GameEventDispatcher<int>.AddReceiver(Print);
        GameEventDispatcher<bool>.AddReceiver(Print);
        GameEventDispatcher<float>.AddReceiver(Print);
        GameEventDispatcher<string>.AddReceiver(Print);
        GameEventDispatcher<GameMode>.AddReceiver(Print);
        GameEventDispatcher<GameObject>.AddReceiver(Print);
    }

    /// <summary>
    /// Print matches GameEventListener&lt;T&gt;, so one generic method serves all six dispatchers.
    /// It writes "event ", the context, a space and then the data, joined by string concatenation,
    /// so null data leaves the end empty.
    /// </summary>
    static void Print<T>(T data, GameEvent context)
    {
        Console.WriteLine("event " + context + " " + data);
    }

    static void BuildSplash()
    {
        GameObject root = Root("Splash");
        // The MainCamera tag is what lets Camera.main find this camera.
        Camera camera = Make("Splash Camera", root.transform, new Vector3(0, 0, -10)).AddComponent<Camera>();
        camera.gameObject.tag = "MainCamera";
        GameObject logo = Make("Splash Logo", root.transform, Vector3.zero);
        GUITexture texture = logo.AddComponent<GUITexture>();
        // -512 and -256 are half of the 1024 by 512 size, so the inset is centred on the logo's
        // position.
        texture.pixelInset = new Rect(-512, -256, 1024, 512);
        CustomSplash splash = logo.AddComponent<CustomSplash>();
        splash.texture = texture;
        splash.splashTime = 3f;
        root.SetActive(true);
    }

    static void BuildVoxelBuilder()
    {
        // SetActive(false) must come before the AddComponent calls. AddComponent wakes a component
        // only on an object active in the hierarchy, so the template's Voxel never wakes while it
        // waits in Resources under the name Voxel.
        GameObject prefab = new GameObject("Voxel");
        prefab.SetActive(false);
        prefab.AddComponent<BoxCollider>();
        prefab.AddComponent<MeshRenderer>().sharedMaterial = new Material();
        prefab.AddComponent<Voxel>();
        Resources.Add("Voxel", prefab);

        GameObject root = Root("VoxelBuilder");
        Camera camera = Make("Main Camera", root.transform, new Vector3(0, 0, -10)).AddComponent<Camera>();
        camera.gameObject.tag = "MainCamera";
        ColorPicker picker = Make("Color Picker", root.transform, Vector3.zero).AddComponent<ColorPicker>();
        picker.SelectedColor = Color.red;
        // These entries are paired by index with colorNames. For example, index 4 is Color.clear
        // with "Clear".
        picker.colors = new[] { Color.red, Color.green, Color.blue, Color.white, Color.clear };
        picker.colorNames = new[] { "Red", "Green", "Blue", "White", "Clear" };
        picker.firstButtonPos = new Rect(10, 10, 140, 60);
        VoxelBuilder builder = Make("Voxel Builder", root.transform, Vector3.zero).AddComponent<VoxelBuilder>();
        builder.width = 8;
        builder.height = 6;
        builder.voxelSize = 1f;
        builder.colorPicker = picker;
        // The text field runs from x 900 to 1120 (900 + 220), and the save button starts at 1130,
        // which leaves a 10-pixel gap.
        builder.textFieldPos = new Rect(900, 10, 220, 60);
        builder.saveButtonPos = new Rect(1130, 10, 140, 60);
        // This button loads Main, the scene that Register adds second.
        Button("Main Button", root.transform, new Vector3(1000, 0, 0), "menu").gameObject.AddComponent<LoadSceneOnClick>().sceneName = "Main";
        root.SetActive(true);
    }

    /// <summary>
    /// The root starts inactive, and so does everything under it. AddComponent therefore wakes
    /// nothing until the builder's final SetActive(true), so each component first runs with the
    /// field values the builder has already set.
    /// </summary>
    static GameObject Root(string name)
    {
        GameObject root = new GameObject(name);
        root.SetActive(false);
        return root;
    }

    /// <summary>
    /// The local pose is set after parenting, so the position is taken relative to the parent, and
    /// rotation and scale start at identity.
    /// </summary>
    static GameObject Make(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = localPosition;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        return go;
    }

    /// <summary>
    /// Every pixel is set one at a time, and Apply is called once after the loops. A width or
    /// height of 0 leaves the loops empty.
    /// </summary>
    static Texture2D Flat(int width, int height, Color color)
    {
        Texture2D texture = new Texture2D(width, height);
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
                texture.SetPixel(x, y, color);
        }
        texture.Apply();
        return texture;
    }
}
