/*
 * Stand-in for Unity's services: Time, Screen, Input, Debug, Resources (files under the project's
 * Resources/ folder), PlayerPrefs (kept in a file), Handheld, AndroidJavaClass (calls the static
 * methods of the ad stand-in with the same class name) and SceneManager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => 1f / 60f;
    }

    public static class Screen
    {
        public static int width => 720;
        public static int height => 1280;
    }

    public enum KeyCode { A, D }

    // GetMouseButtonDown/Up and GetKeyDown/Up are true in the one frame after the change.
    public static class Input
    {
        public static Vector3 mousePosition { get; private set; }
        private static bool mouseHeld, mouseHeldBefore;
        private static HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>();

        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseHeld && !mouseHeldBefore;
        public static bool GetMouseButtonUp(int button) => button == 0 && !mouseHeld && mouseHeldBefore;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !keysBefore.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !keys.Contains(key) && keysBefore.Contains(key);

        // The host's side: what the player does between frames.
        public static void SetMouse(bool held, Vector3 position) { mouseHeld = held; mousePosition = position; }
        public static void SetMouse(bool held) { mouseHeld = held; }
        public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }

        internal static void EndFrame() { mouseHeldBefore = mouseHeld; keysBefore = new HashSet<KeyCode>(keys); }

        internal static void Reset() { mouseHeld = mouseHeldBefore = false; keys.Clear(); keysBefore.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Handheld
    {
        public static void Vibrate() => Console.WriteLine("vibrate");
    }

    // Loads the files under the project's Resources/ folder: an image as a Texture2D (or a Sprite
    // over it), a sound as an AudioClip; null where no file stands at the path.
    public static class Resources
    {
        private static string root;
        private static readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

        public static Object Load(string path) => Load(path, typeof(Texture2D));

        public static Object Load(string path, Type type)
        {
            string file = Find(path);
            if (file == null) return null;
            if (type == typeof(AudioClip)) return new AudioClip { name = Path.GetFileName(path) };
            if (!textures.TryGetValue(path, out Texture2D texture))
            {
                byte[] png = File.ReadAllBytes(file);
                // A PNG's IHDR chunk holds the width and height, big-endian, at bytes 16 and 20.
                texture = new Texture2D { name = path, width = BigEndian(png, 16), height = BigEndian(png, 20) };
                textures[path] = texture;
            }
            if (type == typeof(Sprite)) return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            return texture;
        }

        private static int BigEndian(byte[] b, int i) => b.Length < i + 4 ? 0 : b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];

        private static string Find(string path)
        {
            if (root == null)
            {
                for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null && root == null; dir = dir.Parent)
                {
                    if (Directory.Exists(Path.Combine(dir.FullName, "Resources"))) root = Path.Combine(dir.FullName, "Resources");
                }
                if (root == null) return null;
            }
            string dirName = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dirName)) return null;
            return Directory.GetFiles(dirName, Path.GetFileName(path) + ".*").FirstOrDefault();
        }
    }

    // Keeps its strings in a file, one "key<TAB>value" a line, written on every change.
    public static class PlayerPrefs
    {
        public static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "drift-game", "playerprefs.txt");
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != path)
                {
                    values = File.Exists(path)
                        ? File.ReadAllLines(path).Select(l => l.Split('\t')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
                        : new Dictionary<string, string>();
                    loadedFrom = path;
                }
                return values;
            }
        }

        public static string GetString(string key) => Values.TryGetValue(key, out string v) ? v : "";

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllLines(path, values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    // Unity's bridge to Java on Android: here it calls the static method of the class in the
    // stand-ins that has the same full name.
    public class AndroidJavaClass : IDisposable
    {
        private readonly Type type;

        public AndroidJavaClass(string className)
        {
            type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null)
                ?? throw new InvalidOperationException("no Java class " + className);
        }

        public void CallStatic(string methodName, params object[] args) => Call(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => (T)Call(methodName, args);
        private object Call(string methodName, object[] args) => type.GetMethod(methodName).Invoke(null, args);
        // No native handle stands behind the stand-in: nothing to release.
        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The build settings: scene index to the code that builds that scene's objects.
        public static readonly List<Action> scenes = new List<Action>();

        // As in Unity, the new scene replaces the old one at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) { Engine.pendingScene = sceneBuildIndex; }
    }
}
