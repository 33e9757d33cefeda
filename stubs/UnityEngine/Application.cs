// Stand-in for UnityEngine.Application: scene loading by the build settings' names and indices,
// quitting, screenshots (blank: there is no renderer) and the folder for saved data.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate = -1;

        /// <summary>
        /// Where saved data lives; the host or a test may point it elsewhere.
        /// </summary>
        public static string persistentDataPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "touch-shooter");

        static AsyncOperation pending;

        public static void LoadLevel(string name)
        {
            Engine.pendingScene = Engine.SceneIndex(name);
        }

        /// <summary>
        /// The scene loads at the end of the first frame in which allowSceneActivation is true.
        /// </summary>
        public static AsyncOperation LoadLevelAsync(int index)
        {
            pending = new AsyncOperation(index);
            return pending;
        }

        internal static void EndFrame()
        {
            if (pending != null && pending.allowSceneActivation)
            {
                pending.isDone = true;
                Engine.pendingScene = pending.scene;
                pending = null;
            }
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }

        /// <summary>
        /// Writes a blank screen-sized PNG; a relative name lands in persistentDataPath.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            Directory.CreateDirectory(persistentDataPath);
            byte[] png = new Texture2D(Screen.width, Screen.height).EncodeToPNG();
            File.WriteAllBytes(Path.Combine(persistentDataPath, filename), png);
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal readonly int scene;
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }

        internal AsyncOperation(int scene)
        {
            this.scene = scene;
        }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 800;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Resources
    {
        static readonly System.Collections.Generic.Dictionary<string, Object> assets =
            new System.Collections.Generic.Dictionary<string, Object>();

        public static Object Load(string path)
        {
            Object asset;
            return assets.TryGetValue(path, out asset) ? asset : null;
        }

        /// <summary>
        /// The host registers a prefab under a path; it leaves the scene and gets no messages.
        /// </summary>
        public static void Add(string path, GameObject prefab)
        {
            Engine.MakeAsset(prefab);
            prefab.m_Active = true;
            assets[path] = prefab;
        }
    }
}
