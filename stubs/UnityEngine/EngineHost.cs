// Stand-in for the Unity engine: the host side (frame loop, lifecycle, coroutines, messages, scenes, resources),
// with SceneManager and Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Plays Unity's part. A frame: WWW results that arrived become visible, time advances by FrameTime,
    /// pressed keys apply, pending destroys run, 2D physics moves bodies and sends triggers, Start (once),
    /// Update, coroutines, LateUpdate, destroys, then a scene load asked for in the frame.
    /// </summary>
    public static class EngineHost
    {
        /// <summary>Game seconds per frame.</summary>
        internal const float FrameTime = 1f / 30f;
        /// <summary>Application.OpenURL records here.</summary>
        public static List<string> OpenedUrls = new List<string>();
        /// <summary>Application.Quit sets it.</summary>
        public static bool QuitRequested;
        /// <summary>While true, new GameObjects (and copies) are prefabs: no Awake/OnEnable/Update, outside the scene.</summary>
        public static bool BuildingPrefabs;
        /// <summary>Silences Debug output.</summary>
        public static bool Quiet;
        /// <summary>Exceptions thrown by game code the engine called (logged and swallowed, as Unity does).</summary>
        public static List<Exception> Exceptions = new List<Exception>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<WWW> requests = new List<WWW>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static readonly Dictionary<string, Object[]> bundles = new Dictionary<string, Object[]>();
        internal static readonly List<string> sceneOrder = new List<string>();
        internal static HashSet<KeyCode> keysNow = new HashSet<KeyCode>(), keysNext = new HashSet<KeyCode>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<(Object obj, float at)> timedDestroy = new List<(Object, float)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        static readonly Dictionary<Type, Callbacks> callbackCache = new Dictionary<Type, Callbacks>();
        static string pendingScene, prefsPath;
        static bool inFrame;

        static EngineHost() => Reset();

        // ---------------- host API ----------------

        /// <summary>Destroys every object and clears registrations, scenes, time, keys, PlayerPrefs (new file) and settings.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.m_Parent == null) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); requests.Clear();
            toDestroy.Clear(); timedDestroy.Clear(); scenes.Clear(); sceneOrder.Clear(); resources.Clear(); bundles.Clear();
            keysNow.Clear(); keysNext.Clear(); OpenedUrls.Clear(); Exceptions.Clear();
            pendingScene = null; QuitRequested = false; BuildingPrefabs = false; inFrame = false;
            // Random is reseeded with 0 on every Reset, so random sequences repeat from run to
            // run; Unity seeds it differently at each start.
            Time.Reset(); Random.InitState(0); Physics2D.Reset(); Application.Reset(); Screen.Reset();
            // Each Reset points PlayerPrefs at a new file in the temp folder, so saved values are
            // gone after a Reset; Unity keeps them between runs in its own per-platform storage.
            PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "playerprefs-" + Guid.NewGuid().ToString("N") + ".txt");
        }

        /// <summary>Runs frames; before each, waits (wall clock, up to 35 s) while a WWW is in flight.</summary>
        public static void Step(int frames = 1)
        {
            if (inFrame) throw new InvalidOperationException("EngineHost.Step called from inside a frame.");
            for (int i = 0; i < frames; i++)
            {
                var clock = Stopwatch.StartNew();
                while (requests.Any(r => !r.Finished) && clock.Elapsed.TotalSeconds < 35) Thread.Sleep(2);
                Frame();
            }
        }

        public static void RunFor(float seconds) => Step((int)Math.Ceiling(seconds / FrameTime - 1e-3));

        /// <summary>Steps until the condition holds (checked before each frame); false when maxSeconds of game time pass first.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 30f)
        {
            float end = Time.time + maxSeconds;
            while (!condition())
            {
                if (Time.time >= end - 1e-4f) return false;
                Step();
            }
            return true;
        }

        /// <summary>SceneManager.LoadScene(name) clears the scene and calls build.</summary>
        public static void RegisterScene(string name, Action build)
        {
            if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
            scenes[name] = build;
        }

        /// <summary>Resources.Load(path) answers it; a GameObject becomes a prefab (leaves the scene).</summary>
        public static void RegisterResource(string path, Object asset)
        {
            resources[path] = asset;
            MakeAsset(asset);
        }

        /// <summary>A downloaded bundle whose bytes read (UTF-8, trimmed) "assetbundle:name" holds these assets.</summary>
        public static void RegisterAssetBundle(string name, params Object[] assets)
        {
            bundles[name] = assets;
            foreach (Object a in assets) MakeAsset(a);
        }

        /// <summary>Input.GetKeyUp/GetKeyDown/GetKey(key) are true for exactly the next frame.</summary>
        public static void PressKey(KeyCode key) => keysNext.Add(key);

        /// <summary>Where PlayerPrefs.Save writes; setting it loads that file (or starts empty).</summary>
        public static string PlayerPrefsPath
        {
            get => prefsPath;
            set { prefsPath = value; PlayerPrefs.Load(value); }
        }

        static void MakeAsset(Object asset)
        {
            GameObject go = asset as GameObject ?? (asset as Component)?.gameObject;
            if (go == null || go.isAsset) return;
            bool was = go.activeInHierarchy;
            go.isAsset = true;
            HierarchyChanged(go, was);
        }

        // ---------------- frame ----------------

        static void Frame()
        {
            inFrame = true;
            try
            {
                foreach (WWW r in requests.ToArray()) if (r.Finished) { r.Publish(); requests.Remove(r); }
                // Every frame adds exactly FrameTime however long it took on the wall clock,
                // whereas Unity's Time.deltaTime follows real elapsed time.
                Time.Advance(FrameTime);
                keysNow = keysNext;
                keysNext = new HashSet<KeyCode>();
                FlushDestroys();
                // 2D physics steps once per frame by the frame's deltaTime and before this frame's
                // Start calls; Unity steps it at its fixed timestep (none, one or several times a
                // frame) and calls Start before the first step.
                Physics2D.Simulate(Time.deltaTime);
                foreach (MonoBehaviour b in behaviours.ToArray())
                    if (b.enabledCalled && !b.started && !b.destroyed)
                    {
                        b.started = true;
                        if (Invoke(b.callbacks.Start, b) is IEnumerator e && b.gameObject.activeInHierarchy) b.StartCoroutine(e);
                    }
                foreach (MonoBehaviour b in behaviours.ToArray())
                    if (b.enabledCalled && b.started && !b.destroyed && b.callbacks.Update != null) Invoke(b.callbacks.Update, b);
                RunCoroutines();
                foreach (MonoBehaviour b in behaviours.ToArray())
                    if (b.enabledCalled && b.started && !b.destroyed && b.callbacks.LateUpdate != null) Invoke(b.callbacks.LateUpdate, b);
                foreach (var d in timedDestroy.ToArray())
                    if (Time.time >= d.at - 1e-4f) { timedDestroy.Remove(d); ScheduleDestroy(d.obj, 0); }
                FlushDestroys();
                behaviours.RemoveAll(b => b.destroyed);
                coroutines.RemoveAll(c => c.done);
            }
            finally { inFrame = false; }
            if (pendingScene != null)
            {
                string s = pendingScene;
                pendingScene = null;
                DoLoadScene(s);
            }
        }

        // ---------------- lifecycle ----------------

        internal sealed class Callbacks
        {
            internal MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnLevelWasLoaded;
        }

        /// <summary>Methods of that name declared on the type or its bases up to MonoBehaviour, private ones too.</summary>
        internal static MethodInfo[] FindMethods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition
                        && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition())).ToArray());
            return methodCache[(type, name)] = list.ToArray();
        }

        static MethodInfo Lifecycle(Type t, string name, int parameters) => FindMethods(t, name).FirstOrDefault(m => m.GetParameters().Length == parameters);

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Type t = mb.GetType();
                if (!callbackCache.TryGetValue(t, out Callbacks cb))
                    callbackCache[t] = cb = new Callbacks
                    {
                        Awake = Lifecycle(t, "Awake", 0), OnEnable = Lifecycle(t, "OnEnable", 0), Start = Lifecycle(t, "Start", 0),
                        Update = Lifecycle(t, "Update", 0), LateUpdate = Lifecycle(t, "LateUpdate", 0), OnDisable = Lifecycle(t, "OnDisable", 0),
                        OnDestroy = Lifecycle(t, "OnDestroy", 0), OnLevelWasLoaded = Lifecycle(t, "OnLevelWasLoaded", 1),
                    };
                mb.callbacks = cb;
                behaviours.Add(mb);
            }
            Physics2D.Register(c);
        }

        internal static object Invoke(MethodInfo m, object target, object[] args = null)
        {
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }

        static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (!wasActive && now) Activate(go);
            else if (wasActive && !now) Deactivate(go);
        }

        /// <summary>The object just became active in the hierarchy: Awake (first time) and OnEnable down the tree.</summary>
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                Awaken(c);
            }
            foreach (Transform t in go.transform.children.ToArray())
                if (t.gameObject.m_Active && go.activeInHierarchy) Activate(t.gameObject);
        }

        internal static void Awaken(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb && !mb.awoken)
            {
                mb.awoken = true;
                Invoke(mb.callbacks.Awake, mb);
            }
            if (c is Behaviour b && b.m_Enabled && !b.enabledCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enabledCalled = true;
                b.EngineEnable();
                if (b is MonoBehaviour m) Invoke(m.callbacks.OnEnable, m);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) Disable(c);
            foreach (Transform t in go.transform.children.ToArray()) Deactivate(t.gameObject);
        }

        static void Disable(Component c)
        {
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            if (c is Behaviour b) CallDisable(b);
        }

        static void CallDisable(Behaviour b)
        {
            if (!b.enabledCalled) return;
            b.enabledCalled = false;
            b.EngineDisable();
            if (b is MonoBehaviour m) Invoke(m.callbacks.OnDisable, m);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.gameObject == null || b.destroyed) return;
            if (b.m_Enabled) { if (b.gameObject.activeInHierarchy) Awaken(b); }
            else CallDisable(b);
        }

        // ---------------- destroy ----------------

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (t > 0) timedDestroy.Add((obj, Time.time + t));
            else if (!toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        static void FlushDestroys()
        {
            while (toDestroy.Count > 0)
            {
                Object o = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(o);
            }
        }

        /// <summary>OnDisable, then OnDestroy (for objects that were awake), down the tree; then the objects read as null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                Kill(go);
                go.transform.SetParentRaw(null);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
            else if (obj is Component c)
            {
                Disable(c);
                KillComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Kill(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) KillComponent(c);
            foreach (Transform t in go.transform.children.ToArray()) Kill(t.gameObject);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void KillComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                if (mb.awoken) Invoke(mb.callbacks.OnDestroy, mb);
            }
            c.destroyed = true;
        }

        // ---------------- coroutines ----------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            owner.coroutines.Add(co);
            Advance(co);
            return co;
        }

        /// <summary>Runs to the next yield; a yielded IEnumerator (or WWW) runs nested and the caller goes on when it ends.</summary>
        static void Advance(Coroutine co)
        {
            co.frame = Time.frameCount;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); Finish(co); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Finish(co);
                        foreach (Coroutine waiter in coroutines.ToArray())
                            if (waiter.wait == co && !waiter.done && waiter.frame < Time.frameCount) Advance(waiter);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        internal static void Finish(Coroutine co)
        {
            co.done = true;
            co.owner.coroutines.Remove(co);
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
                bool ready = co.frame < Time.frameCount
                    && (co.wait is WaitForSeconds ? Time.time >= co.resumeAt - 1e-4f : !(co.wait is Coroutine c) || c.done);
                if (ready) Advance(co);
            }
        }

        // ---------------- messages ----------------

        internal static void Dispatch(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options)
        {
            if (!go.activeInHierarchy) return;
            bool found = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.destroyed) continue;
                MethodInfo[] ms = FindMethods(c.GetType(), name);
                MethodInfo m = (hasArg ? ms.FirstOrDefault(x => x.GetParameters().Length == 1 && Accepts(x.GetParameters()[0].ParameterType, arg)) : null)
                    ?? ms.FirstOrDefault(x => x.GetParameters().Length == 0);
                if (m == null) continue;
                found = true;
                if (Invoke(m, mb, new[] { arg }) is IEnumerator e && go.activeInHierarchy) mb.StartCoroutine(e);
            }
            if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        static bool Accepts(Type t, object arg) => arg == null ? !t.IsValueType : t.IsInstanceOfType(arg);

        // ---------------- scenes ----------------

        /// <summary>During a frame the load happens at its end; called between frames it happens at once.</summary>
        internal static void LoadScene(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            // Called between Step calls, the load happens at once; in Unity a LoadScene completes
            // only in the following frame.
            if (inFrame) pendingScene = name; else DoLoadScene(name);
        }

        static void DoLoadScene(string name)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.m_Parent == null && !go.isAsset && !go.keepOnLoad) DestroyNow(go);
            int index = sceneOrder.IndexOf(name);
            Application.loadedLevelName = name;
            scenes[name]();
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.destroyed && b.awoken && b.gameObject.activeInHierarchy) Invoke(b.callbacks.OnLevelWasLoaded, b, new object[] { index });
        }

        internal static bool HasScene(string name) => scenes.ContainsKey(name);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads a scene the host registered (EngineHost.RegisterScene); unknown names log an error.</summary>
        public static void LoadScene(string sceneName) => EngineHost.LoadScene(sceneName);
    }
}

namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        /// <summary>Registered assets first; a TextAsset falls back to the file Resources/&lt;path&gt;.&lt;ext&gt; beside the program.</summary>
        public static Object Load(string path, Type type)
        {
            if (!EngineHost.resources.TryGetValue(path, out Object asset) && type.IsAssignableFrom(typeof(TextAsset)))
            {
                // Only TextAssets fall back to files on disk; any other type answers only when
                // registered, whereas Unity loads any asset type kept under a Resources folder.
                string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
                string file = Directory.Exists(dir)
                    ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault(f => !f.EndsWith(".meta")) : null;
                if (file != null) EngineHost.resources[path] = asset = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return As(asset, type);
        }

        internal static Object As(Object asset, Type type) => type.IsInstanceOfType(asset) ? asset : null;

        /// <summary>
        /// Frees nothing, unlike Unity; a coroutine yielding the operation just resumes in the next
        /// frame, as with any other unknown yield value.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }
}
