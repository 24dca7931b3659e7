// A plain stand-in of the Unity engine, written from the game's callers: not Unity itself.
// The engine's own part: the scene, the frame loop, coroutines and scene loads, driven by a host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        class Routine { public MonoBehaviour owner; public IEnumerator body; public float until; public int frame; }

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>(), started = new HashSet<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        public static int frameCount;
        internal static string sceneAsked;
        /// <summary>Told the name of the scene the game asked for, once the current one is unloaded.</summary>
        public static Action<string> sceneLoaded;

        public static void Add(GameObject root)
        {
            roots.Add(root);
            foreach (GameObject go in Tree(root)) { go.inScene = true; }
            Activated(root);
        }

        public static IEnumerable<GameObject> All() { return roots.ToArray().SelectMany(Tree); }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            return new[] { go }.Concat(go.transform.children.ToArray().SelectMany(t => Tree(t.gameObject)));
        }

        static List<MonoBehaviour> Behaviours(IEnumerable<GameObject> objects)
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        /// <summary>Awake for what becomes active; coroutines stop on what goes inactive.</summary>
        internal static void Activated(GameObject go)
        {
            foreach (MonoBehaviour b in Behaviours(Tree(go))) { if (awoken.Add(b)) { Call(b, "Awake"); } }
            routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
        }

        /// <summary>One frame: Start for new scripts, Update, coroutines, then a scene load asked for.</summary>
        public static void Frame()
        {
            frameCount++;
            List<MonoBehaviour> fresh;
            while ((fresh = Behaviours(All()).Where(b => !started.Contains(b)).ToList()).Count > 0)
            {
                foreach (MonoBehaviour b in fresh) { if (b.gameObject.activeInHierarchy && started.Add(b)) { Call(b, "Start"); } }
            }
            foreach (MonoBehaviour b in Behaviours(All())) { if (b.gameObject.activeInHierarchy) { Call(b, "Update"); } }
            foreach (Routine r in routines.ToArray())
            {
                if (routines.Contains(r) && r.frame < frameCount && Time.time >= r.until) { Step(r); }
            }
            Input.keysDown.Clear();
            if (sceneAsked != null)
            {
                string name = sceneAsked;
                sceneAsked = null;
                Unload();
                if (sceneLoaded != null) { sceneLoaded(name); }
            }
        }

        /// <summary>Destroys the whole scene, calling OnDestroy on every script that was awake.</summary>
        public static void Unload()
        {
            foreach (GameObject go in All().ToList())
            {
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>()) { if (awoken.Contains(b)) { Call(b, "OnDestroy"); } }
                go.destroyed = true;
                foreach (Component c in go.components) { c.destroyed = true; }
            }
            roots.Clear();
            routines.Clear();
            awoken.Clear();
            started.Clear();
        }

        internal static void Run(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            try
            {
                if (!r.body.MoveNext()) { routines.Remove(r); return; }
            }
            catch (Exception e)
            {
                routines.Remove(r);
                Console.WriteLine("Exception: " + e.Message);
                return;
            }
            WaitForSeconds w = r.body.Current as WaitForSeconds;
            r.until = Time.time + (w == null ? 0 : w.seconds);
            r.frame = frameCount;
        }

        /// <summary>Calls a script's message by name, printing what it throws as Unity's console does.</summary>
        internal static bool Call(object target, string method, object value = null)
        {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) { return false; }
            try
            {
                m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine("Exception: " + e.InnerException.Message);
            }
            return true;
        }
    }

    public static class Time
    {
        /// <summary>
        /// A settable field here, so every frame lasts 0.02 seconds unless the host changes it;
        /// Unity measures deltaTime frame by frame and makes it read-only.
        /// </summary>
        public static float deltaTime = 0.02f;
        /// <summary>
        /// Derived from the frame count, so it moves only when Engine.Frame runs, unlike Unity's
        /// clock, which follows real time.
        /// </summary>
        public static float time { get { return Engine.frameCount * deltaTime; } }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        /// <summary>Set by the host: the pointer, and the keys pressed this frame.</summary>
        public static Vector3 mousePosition;
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
    }

    public enum SystemLanguage { English, Russian }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// Stays at local network unless set, where Unity reports the device's real state.
        /// </summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool quitRequested;

        public static SystemLanguage systemLanguage
        {
            // Only Russian or English here; Unity reports many more languages.
            get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English; }
        }

        /// <summary>
        /// Only raises the flag the host loop reads; Unity closes the player.
        /// </summary>
        public static void Quit() { quitRequested = true; }
    }

    /// <summary>Ints by key, in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key) { return ints.TryGetValue(key, out int v) ? v : 0; }
        public static void SetInt(string key, int value) { ints[key] = value; }
        public static bool HasKey(string key) { return ints.ContainsKey(key); }
        public static void DeleteAll() { ints.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        public static int Range(int min, int max) { return min < max ? rng.Next(min, max) : min; }
        /// <summary>
        /// Max is never returned here, while Unity's float Range includes it.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene is swapped at the end of the frame; scenes themselves are the host's.</summary>
        public static void LoadScene(string sceneName) { Engine.sceneAsked = sceneName; }
    }
}
