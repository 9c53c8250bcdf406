// Stand-in for the Unity player's frame loop: the host (host/) calls Player.Frame to run one frame,
// which calls Start, Update, coroutines, Invoke, LateUpdate, OnPostRender and OnGUI on the scene's
// scripts and destroys what was destroyed, as the engine does. Player also holds what the host
// sets: the data paths, the network switch, the scene builders, quitting.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static bool BuildingAsset;
        static bool constructing;
        static int deferWake;
        static readonly List<GameObject> deferred = new List<GameObject>();

        /// <summary>Builders of the scenes by name, set by the host; SceneManager calls them.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static string DataPath = "Assets";
        public static string PersistentDataPath = "persistent";
        public static bool NetworkOn = true;
        public static bool QuitRequested;
        public static float FrameTime = 0.02f;
        /// <summary>Called with the URL that Application.OpenURL is given.</summary>
        public static Action<string> OpenedUrl = PrintUrl;
        static void PrintUrl(string url) { Console.WriteLine("OpenURL " + url); }

        public static IEnumerable<GameObject> SceneObjects() { return scene.Where(g => !g.destroyed).ToList(); }
        internal static void Register(GameObject go) { scene.Add(go); if (deferWake > 0) deferred.Add(go); }

        /// <summary>
        /// Makes a component as Unity does: an engine call in its constructor or field initialisers is
        /// refused, the refusal logged, and the component kept with the fields set before it.
        /// </summary>
        internal static Component Construct(Type type)
        {
            var c = (Component)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            constructing = true;
            try { type.GetConstructor(Type.EmptyTypes).Invoke(c, null); }
            catch (TargetInvocationException e) when (e.InnerException is UnityException)
            {
                Debug.LogException(e.InnerException);
                typeof(MonoBehaviour).GetConstructor(Type.EmptyTypes).Invoke(c, null);
            }
            finally { constructing = false; }
            return c;
        }
        internal static void Refuse(string call)
        {
            if (constructing) throw new UnityException(call + " is not allowed to be called from a MonoBehaviour constructor (or instance field initializer), call it in Awake or Start instead.");
        }

        /// <summary>Builds objects with Awake held back until the whole build is done, as a scene or view loads.</summary>
        public static void Build(Action build)
        {
            deferWake++;
            try { build(); }
            finally { deferWake--; }
            if (deferWake > 0) return;
            List<GameObject> built = deferred.ToList();
            deferred.Clear();
            foreach (GameObject go in built) if (go.transform.parent == null && !go.destroyed) Activate(go);
        }

        /// <summary>Awake and OnEnable for every active script under go that has not had them.</summary>
        internal static void Activate(GameObject go)
        {
            if (deferWake > 0 || go.isAsset || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour) Wake((MonoBehaviour)c);
            foreach (Transform child in go.transform.children.ToList()) Activate(child.gameObject);
        }
        internal static void Wake(MonoBehaviour mb)
        {
            if (deferWake > 0 || mb.destroyed) return;
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.enabled && !mb.enableSent && mb.gameObject.activeInHierarchy) { mb.enableSent = true; Send(mb, "OnEnable"); }
        }
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToList())
            {
                var mb = c as MonoBehaviour;
                if (mb == null) continue;
                if (mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable"); }
                mb.StopAllCoroutines();
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            string key = type.FullName + "." + name + "/" + args;
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            methods[key] = m;
            return m;
        }

        /// <summary>Calls a script's message method by name, as the engine does; false when it has none.</summary>
        internal static bool Send(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 1);
            object[] args = new[] { arg };
            if (m == null) { m = FindMethod(mb.GetType(), name, 0); args = null; }
            if (m == null) return false;
            try
            {
                object result = m.Invoke(mb, args);
                // Any message method that returns an IEnumerator is run as a coroutine here,
                // whatever its name. Unity does this only for messages such as Start, and reports
                // an error for Update.
                if (result is IEnumerator) mb.StartCoroutine((IEnumerator)result);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                    {
                        var mb = c as MonoBehaviour;
                        if (mb != null && mb.enabled && mb.awoken && !mb.destroyed) list.Add(mb);
                    }
            return list;
        }
        static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            // Time moves on by the fixed FrameTime each frame, and FixedUpdate is never sent.
            // Unity, by contrast, calls FixedUpdate at its own fixed timestep.
            Time.Advance(FrameTime);
            foreach (MonoBehaviour mb in Behaviours().Where(b => !b.started))
                if (Live(mb)) { mb.started = true; Send(mb, "Start"); }
            foreach (MonoBehaviour mb in Behaviours()) if (mb.started && Live(mb)) Send(mb, "Update");
            foreach (MonoBehaviour mb in Behaviours())
                foreach (var inv in mb.invokes.Where(i => i.Value <= Time.time).ToList())
                {
                    mb.invokes.Remove(inv);
                    Send(mb, inv.Key);
                }
            RunCoroutines(false);
            foreach (MonoBehaviour mb in Behaviours()) if (mb.started && Live(mb)) Send(mb, "LateUpdate");
            // Rendering: scripts on an enabled camera get OnPostRender after it has drawn (nothing is drawn).
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && Live(mb) && mb.GetComponent<Camera>() != null && mb.GetComponent<Camera>().enabled) Send(mb, "OnPostRender");
            foreach (Event e in Event.ForFrame())
            {
                Event.current = e;
                foreach (MonoBehaviour mb in Behaviours()) if (mb.started && Live(mb)) Send(mb, "OnGUI");
            }
            Event.current = null;
            RunCoroutines(true);
            foreach (var d in toDestroy.Where(d => d.Value <= Time.time).ToList())
            {
                toDestroy.Remove(d);
                DestroyNow(d.Key);
            }
            SceneManagement.SceneManager.LoadPending();
            Input.EndFrame();
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (GameObject go in SceneObjects())
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                {
                    mb.coroutines.RemoveAll(c => c.done);
                    foreach (Coroutine co in mb.coroutines.ToList())
                        if (!co.done && Ready(co, endOfFrame)) Step(co);
                }
        }
        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.waitingFor;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= co.resumeAt;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
            return true;
        }

        /// <summary>Runs a coroutine up to its next yield.</summary>
        internal static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                co.waitingFor = y;
                if (y is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
                if (y is CustomYieldInstruction) ((CustomYieldInstruction)y).Settle();
                return;
            }
        }

        internal static void DestroyLater(Object obj, float t) { toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy) Deactivate(go);
                DestroyTree(go);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                return;
            }
            var c = obj as Component;
            // Destroying a Transform is ignored here without a message, while Unity logs an error
            // and leaves the Transform in place.
            if (c is Transform) return;
            if (c != null)
            {
                var mb = c as MonoBehaviour;
                if (mb != null && mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable"); }
                if (mb != null && mb.awoken) Send(mb, "OnDestroy");
                if (mb != null) mb.StopAllCoroutines();
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }
        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList()) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToList())
            {
                var mb = c as MonoBehaviour;
                if (mb != null && mb.awoken) Send(mb, "OnDestroy");
                if (mb != null) mb.StopAllCoroutines();
                c.destroyed = true;
            }
            go.destroyed = true;
            scene.Remove(go);
        }

        /// <summary>Destroys every scene object not kept with DontDestroyOnLoad (a single scene load).</summary>
        internal static void ClearScene(Func<GameObject, bool> which)
        {
            foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null && !g.keepOnLoad && which(g)).ToList())
                DestroyNow(go);
        }
        internal static string LoadingScene;
        internal static void BuildScene(string name)
        {
            Action build;
            if (!Scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            string before = LoadingScene;
            LoadingScene = name;
            try { Build(build); }
            finally { LoadingScene = before; }
        }

        /// <summary>Clears the scene and the player's state, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            scene.Clear();
            toDestroy.Clear();
            QuitRequested = false;
            NetworkOn = true;
            OpenedUrl = PrintUrl;
            Time.Reset();
            Input.Reset();
            Resources.Reset();
            PlayerPrefs.Reload();
            SceneManagement.SceneManager.Reset();
        }
    }
}
