// The host's part of the stand-in engine: what the Unity player does and has no public API for. It runs the
// frames, holds the assets the host adds, the platform, the input held, the URL mapping and the Android calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Player
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Behaviour> behaviours = new List<Behaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> pendingDestroy = new List<Object>();
        internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static HashSet<int> mouseDown = new HashSet<int>(), mouseDownNext = new HashSet<int>();
        internal static List<KeyValuePair<string, string>> urlMap = new List<KeyValuePair<string, string>>();
        internal static int frame;

        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Assembly-CSharp");
        public static string deviceUniqueIdentifier = Environment.MachineName;
        public static int screenWidth = 640, screenHeight = 480;
        public static HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        public static bool quitRequested;
        public static List<string> openedUrls = new List<string>();
        public static List<string> androidCalls = new List<string>();
        public static List<string> errors = new List<string>();

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static void Track(Component c) { if (c is Behaviour b) behaviours.Add(b); }
        internal static void RegisterTree(GameObject go)
        {
            Register(go);
            foreach (var c in go.components) Track(c);
            foreach (var child in go.transform.children) RegisterTree(child.gameObject);
        }

        // Runs one frame of the given length: Start, Update, coroutines, LateUpdate, end of frame, destroys.
        public static void Step(float seconds = 1 / 60f)
        {
            frame++;
            Time.deltaTime = seconds;
            Time.time += seconds;
            Time.realtimeSinceStartup += seconds;
            mouseDown = mouseDownNext;
            mouseDownNext = new HashSet<int>();
            foreach (var b in behaviours.ToArray())
                if (!b.started && b.awoken && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Lifecycle.Call(b, "Start");
                }
            Send("Update");
            RunCoroutines(false);
            Send("LateUpdate");
            RunCoroutines(true);
            mouseDown.Clear();
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        public static void Run(float seconds, float step = 1 / 60f)
        {
            for (int i = (int)Math.Round(seconds / step); i > 0; i--) Step(step);
        }

        static void Send(string message, object arg = null)
        {
            foreach (var b in behaviours.ToArray())
                if (b.started && b.isActiveAndEnabled) Lifecycle.Call(b, message, arg);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) coroutines.Remove(co);
                else if (co.Ready(endOfFrame)) co.Advance();
            }
        }

        static void DestroyNow(Object o)
        {
            if (o is GameObject go)
            {
                go.transform.parent = null;
                Lifecycle.Kill(go);
            }
            else if (o is Component c)
            {
                Lifecycle.Kill(c);
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        // Adds a prefab, clip, shader or other asset under its Resources path ("UI/UIStart"). A GameObject
        // added becomes an asset: its tree leaves the scene and runs no lifecycle.
        public static void AddAsset(string path, Object asset)
        {
            if (asset is GameObject go)
            {
                go.SetActiveRaw(true);
                MakeAsset(go);
            }
            assets[path] = asset;
        }
        static void MakeAsset(GameObject go)
        {
            go.isAsset = true;
            objects.Remove(go);
            foreach (var c in go.components) behaviours.Remove(c as Behaviour);
            foreach (var child in go.transform.children) MakeAsset(child.gameObject);
        }

        public static void ClickMouse(int button) { mouseDownNext.Add(button); }
        public static void SetFocus(bool focus) { Send("OnApplicationFocus", focus); }

        // Points a URL prefix the code names at another, so that a fixed address reaches this machine.
        public static void MapUrl(string prefix, string to) { urlMap.Add(new KeyValuePair<string, string>(prefix, to)); }
        internal static string Map(string url)
        {
            foreach (var m in urlMap)
                if (url.StartsWith(m.Key)) return m.Value + url.Substring(m.Key.Length);
            return url;
        }

        // Empties the scene and the host's state, for a test that starts anew.
        public static void Reset()
        {
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null) Lifecycle.Kill(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            assets.Clear();
            urlMap.Clear();
            keysHeld.Clear();
            mouseDownNext.Clear();
            openedUrls.Clear();
            androidCalls.Clear();
            errors.Clear();
            PlayerPrefs.cache = null;
            quitRequested = false;
            platform = RuntimePlatform.LinuxPlayer;
            Time.time = Time.deltaTime = 0;
            AudioListener.volume = 1;
        }
    }
}
