// Stand-in for the Unity engine, host side (not Unity API): the scene list, the frame loop and the input a host feeds in.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class StandIn
    {
        /// <summary>Folders that Resources.Load searches, in order.</summary>
        public static readonly List<string> ResourceRoots = new List<string>();
        /// <summary>File that keeps PlayerPrefs; null keeps them in memory.</summary>
        public static string PrefsFile;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static string pendingLevel;
        internal static GameObject clickTarget;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static string CurrentScene { get; private set; }
        /// <summary>How many scenes have been loaded so far.</summary>
        public static int LoadCount { get; private set; }
        public static IEnumerable<GameObject> Roots { get { return roots.Where(r => !r.destroyed).ToArray(); } }

        public static void AddScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Clears every object, the scene list's current scene, the prefs and the time: a fresh player.</summary>
        public static void Reset()
        {
            roots.Clear(); pendingDestroy.Clear(); pressed.Clear(); Input.held.Clear();
            pendingLevel = null; clickTarget = null; CurrentScene = null;
            Time.time = 0; Time.deltaTime = 0; Time.timeScale = 1;
            PlayerPrefs.Reset();
        }

        /// <summary>Destroys every root not marked DontDestroyOnLoad and builds the named scene.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject root in roots.ToArray())
                if (!root.keepOnLoad) root.DestroyNow();
            CurrentScene = name;
            LoadCount++;
            Action build;
            if (scenes.TryGetValue(name, out build)) build();
            else Debug.LogError("Scene '" + name + "' couldn't be loaded");
        }

        /// <summary>One frame: Start before a behaviour's first Update, Update, then deferred Destroy and a pending level load.</summary>
        public static void Frame(float dt)
        {
            Input.held.Clear();
            Input.held.UnionWith(pressed);
            pressed.Clear();
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                if (!mb.started) { mb.started = true; mb.Call("Start"); }
                if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) mb.Call("Update");
            }

            foreach (Object o in pendingDestroy.ToArray())
            {
                if (o is Component c && !(c is Transform)) { c.gameObject.components.Remove(c); c.destroyed = true; }
                else o.DestroyNow();
            }
            pendingDestroy.Clear();
            clickTarget = null;

            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadScene(level);
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject root in roots.ToArray()) Collect(root, list);
            return list;
        }
        static void Collect(GameObject go, List<MonoBehaviour> list)
        {
            if (go.destroyed || !go.activeSelf) return;
            foreach (Component c in go.components) if (c is MonoBehaviour mb) list.Add(mb);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, list);
        }

        /// <summary>The key is held (GetKey and GetKeyDown true) for the next frame.</summary>
        public static void PressKey(KeyCode key) { pressed.Add(key); }

        /// <summary>A UI Button invokes onClick; an object with a collider becomes what Physics.Raycast hits, with the left button down for the next frame.</summary>
        public static void Click(GameObject go)
        {
            Button button = go.GetComponent<Button>();
            if (button != null) { button.onClick.Invoke(); return; }
            clickTarget = go;
            pressed.Add(KeyCode.Mouse0);
        }

        /// <summary>OnApplicationQuit on every behaviour.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in Behaviours()) mb.Call("OnApplicationQuit");
        }
    }
}
