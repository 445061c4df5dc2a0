// Stand-in for the Unity engine: art, text, animation, sound, camera, language, saved settings and
// (Social) the platform's leaderboard service. Nothing is drawn or heard; the host prints the state.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// Missing art: a blank named placeholder.
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    /// Missing sound: a blank named placeholder.
    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool enabled = true;
        public int sortingOrder;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Camera : Behaviour
    {
        /// The active camera whose object is tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                    if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() != null)
                        return go.GetComponent<Camera>();
                return null;
            }
        }
        /// The host gives mouse positions in world units.
        public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
    }

    public class AudioSource : Behaviour
    {
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Engine.sounds.Add(clip ? clip.name : "?"); }
    }

    /// One state of an Animator: what it sets on the object at a time from 0 to 1.
    internal class AnimationClip
    {
        public string name;
        public float length;
        public Action<GameObject, float> pose;
    }

    public class Animator : Behaviour
    {
        internal List<AnimationClip> clips = new List<AnimationClip>();
        internal int state;
        internal float time;

        public static int StringToHash(string name)
        {
            int h = 17;
            foreach (char c in name) h = unchecked(h * 31 + c);
            return h;
        }

        /// For the host; the first clip is the default state.
        public void AddClip(string name, float length, Action<GameObject, float> pose)
        {
            clips.Add(new AnimationClip { name = name, length = length, pose = pose });
            if (clips.Count == 1) ResetDefault();
        }

        /// Playing the state already playing goes on without restarting.
        public void Play(int hash)
        {
            if (!gameObject.activeInHierarchy || hash == state) return;
            state = hash;
            time = 0;
        }

        internal void ResetDefault()
        {
            state = clips.Count > 0 ? StringToHash(clips[0].name) : 0;
            time = 0;
        }

        internal void Step(float dt)
        {
            if (!enabled || !gameObject.activeInHierarchy) return;
            foreach (AnimationClip c in clips)
                if (StringToHash(c.name) == state)
                {
                    time += dt;
                    c.pose(gameObject, Math.Min(1, time / c.length));
                }
        }
    }

    public enum SystemLanguage { Russian, English, German, Spanish, French, Italian, Unknown }

    public static class Application
    {
        /// From the process's LC_ALL or LANG.
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LC_ALL");
                if (string.IsNullOrEmpty(lang)) lang = Environment.GetEnvironmentVariable("LANG") ?? "";
                string[] codes = { "ru", "en", "de", "es", "fr", "it" };
                for (int i = 0; i < codes.Length; i++)
                    if (lang.StartsWith(codes[i])) return (SystemLanguage)i;
                return SystemLanguage.Unknown;
            }
        }
    }

    /// Saved settings: a plain file in the working folder, read back at the next start.
    public static class PlayerPrefs
    {
        public const string file = "playerprefs.txt";
        static Dictionary<string, int> values = Load();

        static Dictionary<string, int> Load()
        {
            var d = new Dictionary<string, int>();
            if (File.Exists(file))
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] kv = line.Split('=');
                    if (kv.Length == 2 && int.TryParse(kv[1], out int v)) d[kv[0]] = v;
                }
            return d;
        }

        public static void SetInt(string key, int value) { values[key] = value; }
        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out int v) ? v : defaultValue; }
        public static void DeleteAll() { values.Clear(); }

        public static void Save()
        {
            var lines = new List<string>();
            foreach (var kv in values) lines.Add(kv.Key + "=" + kv.Value);
            File.WriteAllLines(file, lines);
        }
    }

    /// The platform's leaderboard service (a sign-in service): a local player and the best score
    /// per board, kept for this run.
    public static class Social
    {
        public class LocalUser
        {
            public bool authenticated;
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback(true);
            }
        }

        public static LocalUser localUser = new LocalUser();
        public static Dictionary<string, long> boards = new Dictionary<string, long>();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!localUser.authenticated) { callback(false); return; }
            if (!boards.ContainsKey(board) || boards[board] < score) boards[board] = score;
            callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            Console.WriteLine("leaderboard:" + (boards.Count == 0 ? " no scores" : ""));
            foreach (var kv in boards) Console.WriteLine("  " + kv.Key + ": " + kv.Value + " (" + "local player)");
        }
    }
}

namespace UnityEngine.UI
{
    /// Nothing of the UI is used; this only lets `using UnityEngine.UI` compile.
    internal class Unused { }
}

namespace TMPro
{
    public class TextMeshPro : UnityEngine.Component
    {
        public string text = "";
        public int sortingOrder;
    }
}
