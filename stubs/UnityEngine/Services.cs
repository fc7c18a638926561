// Stand-in for the Unity engine: resources, input, time, logging, the data folder, JSON and the
// active scene.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Unicode;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> handedIn = new Dictionary<string, Object>();

        //Stand-in only: hands in an asset, such as a prefab, under a path; it leaves the scene
        public static void Add(string path, Object asset)
        {
            handedIn[path] = asset;
            if (asset is GameObject gameObject)
            {
                gameObject.transform.Detach();
            }
        }

        internal static void Clear()
        {
            handedIn.Clear();
        }

        //Reads the Resources folder of the build output: path.txt as a TextAsset, path.png as a Sprite
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (File.Exists(file + ".txt"))
            {
                return new TextAsset(File.ReadAllText(file + ".txt")) { name = Path.GetFileName(path) };
            }
            if (File.Exists(file + ".png"))
            {
                return new Sprite { name = Path.GetFileName(path) };
            }
            Object asset;
            return handedIn.TryGetValue(path, out asset) ? asset : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }
    }

    public static class Input
    {
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && Frames.mouseDown;
        }
    }

    public static class Time
    {
        //A fixed frame of game time, so that a run is repeatable
        public static float deltaTime { get { return 1f / 60f; } }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        internal static void LogException(Exception exception)
        {
            Console.WriteLine("Error: " + exception);
        }
    }

    public static class Application
    {
        //Where the game keeps its data; the start or a test may set it
        public static string dataPath { get; set; } = Directory.GetCurrentDirectory();
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Encoder = JavaScriptEncoder.Create(UnicodeRanges.All)
        };

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string activeSceneName;

        public static Scene GetActiveScene()
        {
            return new Scene { name = activeSceneName };
        }
    }
}
