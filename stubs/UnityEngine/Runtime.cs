// Stand-in for the engine's runtime statics: Time, Input, KeyCode, Cursor, Application, Debug,
// RenderSettings and SceneManagement. Plain: Host feeds them each frame.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }

        internal static float time;
        internal static int frameCount;
    }

    public enum KeyCode
    {
        Backspace,
        Return,
        Escape,
        Space,
        KeypadEnter,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow,
        N,
        S,
        W,
        Y
    }

    public static class Input
    {
        static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static HashSet<int> buttonsDown = new HashSet<int>();
        internal static string[] joystickNames = new string[0];

        public static Vector3 mousePosition { get; internal set; }

        internal static void BeginFrame(HashSet<KeyCode> keys, HashSet<int> buttons)
        {
            keysDown = new HashSet<KeyCode>(keys);
            buttonsDown = new HashSet<int>(buttons);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        // A press lasts one frame here, so held and pressed are the same.
        public static bool GetMouseButton(int button)
        {
            return buttonsDown.Contains(button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return buttonsDown.Contains(button);
        }

        public static string[] GetJoystickNames()
        {
            return joystickNames;
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; }
    }

    public static class Application
    {
        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityStandIn");

        public static bool isPlaying
        {
            // This is fixed at true. In a built Unity player it is also true, but in the editor it
            // is false outside play mode.
            get { return true; }
        }

        /// <summary>
        /// A per-user folder; the host and the tests may point it elsewhere.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }

        public static void Quit()
        {
            // This only raises the flag for Host. It does not close the application as Unity's
            // Quit does.
            Host.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        /// <summary>
        /// Unity's Additive mode is absent from this stub.
        /// </summary>
        Single
    }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>
        /// Loads at the start of the next frame, after destroying all but what DontDestroyOnLoad kept.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            Host.RequestScene(sceneBuildIndex);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = Host.activeScene };
        }
    }
}
