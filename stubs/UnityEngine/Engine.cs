// Stand-in for the Unity engine's player loop (not available on this machine). Not a Unity type:
// the host program drives it. It keeps the scene's objects, calls Awake/OnEnable/Start/Update/
// OnDisable/OnDestroy as Unity orders them, resumes coroutines, fires Invoke, destroys objects at
// the end of the frame and loads scenes through the builders that the host registers (objects
// marked DontDestroyOnLoad stay).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> all = new List<GameObject>();
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
        static readonly List<GameObject> kept = new List<GameObject>();
        static int loading;
        static string pendingScene;

        /// <summary>The host's scene builders: each creates the objects of one scene.</summary>
        public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();

        /// <summary>Scene names by build index, for Application.LoadLevel(int).</summary>
        public static readonly List<string> BuildScenes = new List<string>();

        /// <summary>Errors and exceptions the game logged, in order.</summary>
        public static readonly List<string> Errors = new List<string>();

        public static string ActiveScene { get; private set; } = "";

        /// <summary>Set by the host's quit command (Host/GameHost.cs); the host's frame loop stops when it is true.</summary>
        public static bool QuitRequested;

        public static float Time { get; private set; }

        public static float DeltaTime { get; private set; }

        public static int FrameCount { get; private set; }

        internal static int pendingRequests;

        /// <summary>Whether a web request or a Photon operation is still awaiting its answer, or a scene load is pending.</summary>
        public static bool Busy { get { return pendingRequests > 0 || pendingScene != null; } }

        internal static IEnumerable<GameObject> AllObjects() { return all.ToArray(); }

        internal static IEnumerable<GameObject> Roots() { return roots.ToArray(); }

        public static IReadOnlyList<GameObject> RootObjects { get { return roots.ToArray(); } }

        internal static void Register(GameObject go) { all.Add(go); roots.Add(go); }

        internal static void Unregister(GameObject go) { all.Remove(go); roots.Remove(go); }

        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }

        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

        /// <summary>DontDestroyOnLoad: the object stays when another scene loads.</summary>
        internal static void Keep(GameObject go) { kept.Add(go); }

        /// <summary>Registers a clone made by Instantiate and wakes its scripts.</summary>
        internal static void Adopt(GameObject root, Transform parent)
        {
            List<GameObject> tree = new List<GameObject>();
            Walk(root, tree);
            all.AddRange(tree);
            roots.Add(root);
            root.transform.SetParent(parent, false);
            foreach (GameObject go in tree)
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb) { mb.awoken = false; mb.started = false; behaviours.Add(mb); }
            if (loading == 0 && root.activeInHierarchy) Wake(tree);
        }

        static void Walk(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.children) Walk(child.gameObject, into);
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            behaviours.Add(mb);
            if (loading == 0 && mb.gameObject.activeInHierarchy) WakeOne(mb);
        }

        static void Wake(List<GameObject> objects)
        {
            foreach (GameObject go in objects)
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) WakeOne(mb);
        }

        static void WakeOne(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                mb.CallByName("Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) mb.CallByName("OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (loading > 0) return;
            List<GameObject> tree = new List<GameObject>();
            Walk(go, tree);
            if (active) { Wake(tree); return; }
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb && mb.awoken)
                    {
                        if (mb.enabled) mb.CallByName("OnDisable");
                        StopCoroutines(mb, null);
                    }
        }

        internal static void EnabledChanged(MonoBehaviour mb, bool enabled)
        {
            if (loading > 0) return;
            if (!mb.awoken) { WakeOne(mb); return; }
            mb.CallByName(enabled ? "OnEnable" : "OnDisable");
        }

        internal static void ComponentDestroyed(Component c, bool wasActive)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (mb.awoken && wasActive && mb.enabled) mb.CallByName("OnDisable");
            if (mb.awoken) mb.CallByName("OnDestroy");
            StopCoroutines(mb, null);
            CancelInvoke(mb);
            behaviours.Remove(mb);
        }

        internal static void StartCoroutine(Coroutine c)
        {
            coroutines.Add(c);
            c.Advance();
        }

        internal static void StopCoroutines(MonoBehaviour owner, object which)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner != owner) continue;
                if (which == null || ReferenceEquals(which, c.routine))
                    c.Stop();
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add((owner, method, Time + delay));
        }

        internal static void CancelInvoke(MonoBehaviour owner)
        {
            invokes.RemoveAll(i => i.owner == (object)owner);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add((obj, Time + delay));
        }

        internal static void LoadScene(string name)
        {
            if (!SceneBuilders.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            pendingScene = name;
        }

        /// <summary>Loads a scene at once: the current scene's objects go, the builder makes the new ones.</summary>
        public static void LoadSceneNow(string name)
        {
            pendingScene = null;
            foreach (GameObject root in roots.ToArray())
                if (!kept.Contains(root)) root.DestroyNow();
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            ActiveScene = name;
            int firstNew = all.Count;
            loading++;
            try { SceneBuilders[name](); }
            finally { loading--; }
            List<GameObject> created = all.GetRange(firstNew, all.Count - firstNew);
            Wake(created);
        }

        /// <summary>Runs one frame of dt seconds.</summary>
        public static void Frame(float dt)
        {
            if (Paused) { Time += dt; return; }
            if (pendingScene != null) LoadSceneNow(pendingScene);
            global::PhotonNetwork.Poll();
            FrameCount++;
            DeltaTime = dt * UnityEngine.Time.timeScale;
            Time += DeltaTime;
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.destroyed || mb.started || !mb.awoken || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                mb.started = true;
                mb.CallByName("Start");
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.started && mb.enabled && mb.gameObject.activeInHierarchy) mb.CallByName("Update");
            foreach (var i in invokes.ToArray())
            {
                if (i.due > Time || !invokes.Contains(i)) continue;
                invokes.Remove(i);
                if (i.owner.destroyed) continue;
                i.owner.CallByName(i.method);
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed) { c.Stop(); continue; }
                if (c.Ready()) c.Advance();
            }
            coroutines.RemoveAll(c => c.done);
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.started && mb.enabled && mb.gameObject.activeInHierarchy) mb.CallByName("LateUpdate");
            foreach (var d in destroyQueue.ToArray())
            {
                if (d.due > Time) continue;
                destroyQueue.Remove(d);
                d.obj.DestroyNow();
            }
            Input.EndFrame();
        }

        /// <summary>A paused app: the clock goes on, but no script, coroutine or network message runs until it resumes.</summary>
        public static bool Paused { get; private set; }

        /// <summary>Tells every script that the app was paused or resumed.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) mb.CallByName("OnApplicationPause", paused);
            Paused = paused;
        }

        /// <summary>Sends a message by name to every script on an active object that has the method (Photon's callbacks).</summary>
        internal static void SendMessageToAll(string method, object arg)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) mb.CallByName(method, arg);
        }

        /// <summary>Destroys everything, for a fresh start.</summary>
        public static void Reset()
        {
            global::PhotonNetwork.Reset();
            foreach (GameObject root in roots.ToArray()) root.DestroyNow();
            all.Clear(); roots.Clear(); kept.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            pendingScene = null;
            Paused = false;
            ActiveScene = "";
            Errors.Clear();
        }
    }
}
