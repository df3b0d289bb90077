// Stand-in for the Unity engine: the player's frame loop (life cycle calls, coroutines, Invoke, Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> live = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        public static Action<string> LoadScene;
        public static IEnumerable<GameObject> Roots { get { return live.Where(g => g.transform.parentT == null).ToList(); } }
        internal static IEnumerable<GameObject> LiveObjects() { return live.ToList(); }

        internal static void Register(GameObject root)
        {
            foreach (Transform t in root.transform.SelfAndDescendants())
                if (!t.gameObject.live) { t.gameObject.live = true; live.Add(t.gameObject); }
        }
        internal static void Unregister(GameObject go) { go.live = false; live.Remove(go); }
        internal static void AddBehaviour(MonoBehaviour mb) { behaviours.Add(mb); }

        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (!mb.destroyed && !mb.started && mb.isActiveAndEnabled) RunStart(mb);
            // FixedUpdate runs exactly once per frame here, before Update. Unity runs it zero or
            // more times, as many as there are fixed timesteps in the elapsed time.
            RunAll("FixedUpdate");
            RunAll("Update");
            StepCoroutines(false);
            RunInvokes();
            RunAll("LateUpdate");
            StepCoroutines(true);
            RunDestroys();
            RunLevelLoad();
            behaviours.RemoveAll(b => b.destroyed);
        }

        static void RunStart(MonoBehaviour mb)
        {
            mb.started = true;
            if (TryCall(mb, "Start", null, out object result) && result is IEnumerator e) StartCoroutine(mb, e, "Start");
        }

        static void RunAll(string method)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (mb.destroyed || !mb.isActiveAndEnabled) continue;
                if (!mb.started) RunStart(mb);
                TryCall(mb, method, null, out _);
            }
        }

        // Reflection: finds a method (private ones included) on the class or its bases and calls it.
        internal static bool TryCall(object target, string name, object arg, out object result)
        {
            result = null;
            MethodInfo[] methods = Methods(target.GetType(), name);
            if (methods.Length == 0) return false;
            MethodInfo m = methods.FirstOrDefault(x => x.GetParameters().Length == (arg == null ? 0 : 1))
                ?? methods.FirstOrDefault(x => x.GetParameters().Length <= 1);
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
            try { result = m.Invoke(target, args); }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            catch (ArgumentException ex) { Debug.LogError(target.GetType().Name + "." + name + ": " + ex.Message); }
            return true;
        }

        static MethodInfo[] Methods(Type type, string name)
        {
            lock (methodCache)
            {
                if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && !m.IsGenericMethodDefinition && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
                return methodCache[(type, name)] = list.ToArray();
            }
        }

        internal static Type FindType(string name)
        {
            return typeof(EngineLoop).Assembly.GetType(name)
                ?? typeof(EngineLoop).Assembly.GetTypes().FirstOrDefault(t => t.Name == name);
        }

        // Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner && match(c)).ToList()) Finish(c);
        }

        static void Finish(Coroutine c) { c.done = true; coroutines.Remove(c); }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done) continue;
                // As in Unity, disabling only the behaviour leaves its coroutines running.
                // Deactivating the object ends them, but here that happens only at this check, so
                // an object that is deactivated and reactivated in between keeps them, whereas
                // Unity stops them at deactivation.
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
                if (c.lastStepFrame == Time.frameCount && !(endOfFrame && c.wait is WaitForEndOfFrame)) continue;
                if ((c.wait is WaitForEndOfFrame) != endOfFrame) continue;
                if (Ready(c.wait)) Step(c);
            }
        }

        static bool Ready(object wait)
        {
            switch (wait)
            {
                case WaitForSeconds w: return Time.time >= w.until;
                case Coroutine other: return other.done;
                case WWW www: return www.isDone;
                case AsyncOperation op: return op.isDone;
                // Any other yielded value, WaitForFixedUpdate and null included, is ready at once,
                // so a WaitForFixedUpdate resumes in the step after Update rather than after a
                // fixed-timestep pass as in Unity.
                default: return true;
            }
        }

        static void Step(Coroutine c)
        {
            c.lastStepFrame = Time.frameCount;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Finish(c); return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested) { c.stack.Push(nested); continue; }
                if (cur is WaitForSeconds w) w.until = Time.time + w.seconds;
                c.wait = cur;
                if (cur is Coroutine other && other.done) continue;
                return;
            }
        }

        // Invoke / InvokeRepeating
        class InvokeEntry { public MonoBehaviour owner; public string method; public float at, repeat; public bool cancelled; }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            foreach (InvokeEntry e in invokes.Where(e => e.owner == (object)owner && (method == null || e.method == method)).ToList())
            { e.cancelled = true; invokes.Remove(e); }
        }
        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Any(e => e.owner == (object)owner && (method == null || e.method == method));
        }
        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.Where(e => Time.time >= e.at).OrderBy(e => e.at).ToList())
            {
                if (e.cancelled) continue;
                if (e.owner.destroyed) { invokes.Remove(e); continue; }
                if (e.repeat > 0f) e.at += e.repeat; else invokes.Remove(e);
                TryCall(e.owner, e.method, null, out _);
            }
        }

        // Destroy at the end of the frame
        internal static void ScheduleDestroy(Object obj, float delay) { pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }
        static void RunDestroys()
        {
            foreach (var p in pendingDestroys.ToList())
                if (p.Value - Time.time < 1e-6f)
                {
                    pendingDestroys.Remove(p);
                    if (p.Key) p.Key.DestroyNow();
                }
        }

        internal static string pendingLevel;
        static void RunLevelLoad()
        {
            string level = pendingLevel;
            if (level == null) return;
            pendingLevel = null;
            foreach (GameObject root in Roots)
                if (!root.dontDestroyOnLoad) root.DestroyNow();
            Application.LevelLoaded(level);
            LoadScene?.Invoke(level);
        }

        public static void Reset()
        {
            // What the destroyed objects' OnDestroy makes (a loader they ask for) goes as well.
            for (int pass = 0; pass < 3 && Roots.Any(); pass++)
                foreach (GameObject root in Roots) root.DestroyNow();
            pendingLevel = null;
            live.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroys.Clear();
            Resources.ClearCache();
            Time.Reset();
            LoadScene = null;
        }
    }
}
