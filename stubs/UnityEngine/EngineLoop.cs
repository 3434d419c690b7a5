// Stands in for the Unity player loop: the start and the tests drive frames, time, messages, destroys and scene loads through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Each frame advances Time.timeD by this fixed step times timeScale and realtime by the
        /// unscaled step, whereas Unity measures real elapsed time.
        /// </summary>
        public static float DeltaTime = 0.05f;
        public static bool QuitRequested;
        public static readonly List<string> Logs = new List<string>();
        public static readonly List<string> OpenedUrls = new List<string>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        internal static int suspend, buildingAsset;
        internal static bool inFrame, endOfFramePhase;

        public static void Log(string line)
        {
            Logs.Add(line);
            Console.Out.WriteLine(line);
        }
        internal static void LogException(Exception ex)
        {
            if (ex is TargetInvocationException tie && tie.InnerException != null) ex = tie.InnerException;
            Log("[Exception] " + ex);
        }

        public static void Reset()
        {
            suspend = 0;
            foreach (var go in objects.ToArray()) if (go.transform.parent is null && !go.destroyed) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); colliders.Clear(); coroutines.Clear(); destroyQueue.Clear();
            Animator.pending.Clear();
            Physics2D.Clear();
            Input.Clear();
            SceneManager.Clear();
            Resources.ClearCache();
            PlayerPrefs.Reload();
            Time.timeD = 0; Time.realtime = 0; Time.frame = 0; Time.timeScale = 1f;
            Debug.unityLogger.logEnabled = true;
            Application.targetFrameRate = -1;
            QuitRequested = false;
            Logs.Clear(); OpenedUrls.Clear();
            inFrame = endOfFramePhase = false;
        }

        public static void Boot(string firstScene)
        {
            var after = new List<MethodInfo>();
            foreach (var m in InitMethods())
            {
                var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                // Every load type other than AfterSceneLoad runs here at once in discovery order,
                // whereas Unity runs them in separate phases, from SubsystemRegistration through
                // BeforeSceneLoad.
                if (a.loadType == RuntimeInitializeLoadType.AfterSceneLoad) after.Add(m);
                else Invoke(m);
            }
            SceneManager.afterFirstLoad = after.Count > 0 ? () => { foreach (var m in after) Invoke(m); } : (Action)null;
            SceneManager.LoadScene(firstScene);
            Frame();
        }

        static void Invoke(MethodInfo m)
        {
            try { m.Invoke(null, null); } catch (Exception ex) { LogException(ex); }
        }

        static IEnumerable<MethodInfo> InitMethods()
        {
            var stubs = typeof(EngineLoop).Assembly;
            var entry = Assembly.GetEntryAssembly();
            if (entry != null)
                foreach (var r in entry.GetReferencedAssemblies())
                    try { Assembly.Load(r); } catch { }
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm != stubs && !asm.GetReferencedAssemblies().Any(r => r.Name == stubs.GetName().Name)) continue;
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var t in types)
                    foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false) && m.GetParameters().Length == 0) yield return m;
            }
        }

        public static void Run(float seconds)
        {
            double end = Time.realtime + seconds - 1e-6;
            while (Time.realtime < end) Frame();
        }

        /// <summary>
        /// Of the frame messages, only Start and Update are sent, with 2D physics stepped after
        /// Update and coroutines, whereas Unity steps physics before Update and also sends
        /// FixedUpdate and LateUpdate.
        /// </summary>
        public static void Frame()
        {
            inFrame = true;
            Input.BeginFrame();
            SceneManager.ApplyPending();

            for (int i = 0; i < behaviours.Count; i++)
            {
                var mb = behaviours[i];
                if (mb.started || !mb.enabledCalled || mb.destroyed) continue;
                mb.started = true;
                var start = Lookup(mb.GetType(), "Start").m0;
                if (start == null) continue;
                try
                {
                    object r = start.Invoke(mb, null);
                    if (r is IEnumerator e) mb.StartCoroutine(e);
                }
                catch (Exception ex) { LogException(ex); }
            }

            int n = behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                var mb = behaviours[i];
                if (mb.updateMethod == null || !mb.started || !mb.enabledCalled || mb.destroyed) continue;
                try { mb.updateMethod.Invoke(mb, null); } catch (Exception ex) { LogException(ex); }
            }

            RunCoroutines(false);
            Physics2D.Step();
            Animator.RunDue();
            endOfFramePhase = true;
            RunCoroutines(true);
            endOfFramePhase = false;
            ScreenCapture.Flush();

            for (int i = 0; i < destroyQueue.Count; i++)
            {
                var d = destroyQueue[i];
                if (d.Value > Time.timeD + 1e-6) continue;
                destroyQueue.RemoveAt(i--);
                if (d.Key) DestroyNow(d.Key);
            }

            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);
            Input.EndFrame();
            Time.frame++;
            Time.timeD += DeltaTime * Time.timeScale;
            Time.realtime += DeltaTime;
            inFrame = false;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            int n = coroutines.Count;
            for (int i = 0; i < n; i++)
            {
                var c = coroutines[i];
                if (c.Ready(endOfFrame)) c.Step();
            }
        }

        // Going to the background, the objects made later hear it first: what they write into the save is there when the first made (the save keeper) writes the file.
        public static void Pause(bool paused)
        {
            var list = behaviours.ToArray();
            if (paused) Array.Reverse(list);
            foreach (var mb in list)
                if (!mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy) Call(mb, "OnApplicationPause", paused, true);
        }

        // ---- object lifetime ----

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb.updateMethod = Lookup(mb.GetType(), "Update").m0;
                behaviours.Add(mb);
            }
            else if (c is Collider2D col) colliders.Add(col);
        }

        internal static void QueueDestroy(Object obj, float t) => destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.timeD + t));

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                Deactivate(go);
                DestroyTree(go);
                go.transform.Attach(null);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb) { DisableOne(mb); if (mb.awoken) Call(mb, "OnDestroy", null, false); StopCoroutines(mb); }
                c.destroyed = true;
                c.go?.components.Remove(c);
                if (c is Collider2D col) colliders.Remove(col);
            }
            else obj.destroyed = true;
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb) DisableOne(mb);
            foreach (var child in go.transform.children.ToArray()) Deactivate(child.gameObject);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy", null, false);
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (var c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) StopCoroutines(mb);
                else if (c is Collider2D col) colliders.Remove(col);
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (var co in coroutines) if (co.owner == (object)mb) co.done = true;
        }

        static void DisableOne(MonoBehaviour mb)
        {
            if (!mb.enabledCalled) return;
            mb.enabledCalled = false;
            Call(mb, "OnDisable", null, false);
        }

        // Sends Awake/OnEnable/OnDisable to a hierarchy after its activation may have changed.
        internal static void Refresh(GameObject go)
        {
            if (suspend > 0 || go is null || go.isAsset || go.destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb) RefreshOne(mb);
            if (!active)
                foreach (var co in coroutines) if (co.owner.go == (object)go) co.done = true;
            foreach (var child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        internal static void RefreshOne(MonoBehaviour mb)
        {
            var go = mb.go;
            if (suspend > 0 || go is null || go.isAsset || mb.destroyed) return;
            if (go.activeInHierarchy)
            {
                if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake", null, false); }
                if (mb.enabled && !mb.enabledCalled && !mb.destroyed && go.activeInHierarchy) { mb.enabledCalled = true; Call(mb, "OnEnable", null, false); }
                else if (!mb.enabled) DisableOne(mb);
            }
            else DisableOne(mb);
        }

        // ---- message lookup, cached per type ----

        internal struct Message { public MethodInfo m0, m1; }
        static readonly Dictionary<(Type, string), Message> messages = new Dictionary<(Type, string), Message>();

        internal static Message Lookup(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var msg)) return msg;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 && msg.m0 == null) msg.m0 = m;
                    else if (n == 1 && msg.m1 == null) msg.m1 = m;
                }
            messages[(type, name)] = msg;
            return msg;
        }

        internal static bool Call(object target, string name, object arg, bool hasArg)
        {
            var msg = Lookup(target.GetType(), name);
            MethodInfo m;
            object[] args = null;
            if (msg.m1 != null && (hasArg || msg.m0 == null))
            {
                var pt = msg.m1.GetParameters()[0].ParameterType;
                if (arg == null ? !pt.IsValueType : pt.IsInstanceOfType(arg)) { m = msg.m1; args = new[] { arg }; }
                else if (arg == null) { m = msg.m1; args = new[] { Activator.CreateInstance(pt) }; }
                else m = msg.m0;
            }
            else m = msg.m0;
            if (m == null) return false;
            try
            {
                object r = m.Invoke(target, args);
                if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (Exception ex) { LogException(ex); }
            return true;
        }
    }
}
