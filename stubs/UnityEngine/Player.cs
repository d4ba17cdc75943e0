// The host's part of the stand-in engine: what the Unity player does and has no public API for. It runs the
// frames, holds the assets the host adds, the platform, the input (held, and taps and typing on the screen), the
// URL mapping and the Android calls.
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

        // Runs one frame of the given length: Start, Update, coroutines, animation events, LateUpdate, end of frame,
        // destroys.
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
            foreach (var a in behaviours.OfType<Animator>().ToArray())
                if (a.isActiveAndEnabled) a.RaiseEvents();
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

        // The player's input on the active object at a path: the first name through GameObject.Find, the rest
        // through Transform.Find. Each returns what it could not do, or null.
        static GameObject Find(string path)
        {
            var names = path.Split('/', 2);
            var go = GameObject.Find(names[0]);
            var t = go == null || names.Length == 1 ? go?.transform : go.transform.Find(names[1]);
            return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
        }

        // A tap: a Button's onClick, a Toggle flipped, or else OnMouseDown as Unity sends it to a tapped piece. A tap on
        // a widget also reaches, with OnMouseDown, what stands under it: the objects within tapReach of its position on
        // both axes, as a finger on a board square hits the piece there (their colliders are art, not here).
        const float tapReach = 0.5f;
        public static string Click(string path)
        {
            var go = Find(path);
            if (go == null) return "no active object at " + path;
            ClickMouse(0);
            var widget = go.GetComponent<UI.Selectable>();
            var at = go.transform.position;
            if (widget != null)
                foreach (var hit in objects.Where(o => o != go && o.activeInHierarchy).ToArray())
                    if (Math.Abs(hit.transform.position.x - at.x) < tapReach && Math.Abs(hit.transform.position.y - at.y) < tapReach)
                        hit.SendMessage("OnMouseDown");
            if (widget != null && !widget.interactable) return path + " is not interactable";
            if (widget is UI.Button button) button.onClick.Invoke();
            else if (widget is UI.Toggle toggle)
            {
                toggle.isOn = !toggle.isOn;
                toggle.onValueChanged.Invoke(toggle.isOn);
            }
            else go.SendMessage("OnMouseDown");
            return null;
        }

        public static string Type(string path, string text)
        {
            var field = Find(path)?.GetComponent<UI.InputField>();
            if (field == null) return "no input field at " + path;
            field.text = text;
            field.onEndEdit.Invoke(text);
            return null;
        }

        public static string Slide(string path, float value)
        {
            var slider = Find(path)?.GetComponent<UI.Slider>();
            if (slider == null) return "no slider at " + path;
            slider.value = value;
            slider.onValueChanged.Invoke(value);
            return null;
        }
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
