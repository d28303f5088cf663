// Stand-in for the Unity engine: the player loop (frame, messages, coroutines, destruction, scene loading, time) and the host entry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The host's handle on the engine. One frame runs, in order: Start for behaviours not yet started,
    /// FixedUpdate, trigger detection, Update, coroutines, end-of-frame coroutines, then a pending scene
    /// load. Time advances 0.02 s a frame.
    /// </summary>
    public static class EngineHost
    {
        public const float Step = 0.02f;

        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<PendingLoad> s_Loads = new List<PendingLoad>();
        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        static HashSet<KeyCode> s_HeldNext = new HashSet<KeyCode>(), s_Held = new HashSet<KeyCode>();
        static int s_Frame;
        static string[] s_Build;

        class PendingLoad { public string Name; public int Index, Frame; public AsyncOperation Op; }

        // ================= public entry =================

        /// <summary>Loads the scene on line 0 of Scenes/Build.txt at once.</summary>
        public static void Boot()
        {
            s_Build = null;
            string[] build = BuildList();
            if (build.Length == 0) throw new InvalidOperationException("No scene in " + Path.Combine(BaseDirectory, "Scenes", "Build.txt"));
            LoadNow(build[0], 0);
        }

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            s_Frame++;
            s_Held = s_HeldNext;
            s_HeldNext = new HashSet<KeyCode>();

            foreach (MonoBehaviour mb in LiveBehaviours())
                if (!mb.m_Started && Runnable(mb)) { mb.m_Started = true; Call(mb, "Start"); }
            // FixedUpdate runs exactly once per frame, before Update, unlike Unity, which calls it
            // zero or more times a frame, as many fixed steps as fit into the elapsed time.
            foreach (MonoBehaviour mb in LiveBehaviours())
                if (mb.m_Started && Runnable(mb)) Call(mb, "FixedUpdate");
            Physics.DetectTriggers();
            foreach (MonoBehaviour mb in LiveBehaviours())
                if (mb.m_Started && Runnable(mb)) Call(mb, "Update");
            RunCoroutines(false);
            RunCoroutines(true);
            ProcessLoads();
            s_Held.Clear();
        }

        /// <summary>Frame() repeated round(seconds / 0.02) times; stops early once Quit was called.</summary>
        public static void Run(float seconds)
        {
            int n = (int)Math.Round(seconds / Step);
            for (int i = 0; i < n && !QuitRequested; i++) Frame();
        }

        /// <summary>
        /// A slash path from a root, e.g. "UI Root/Middle/StartGame". "Name[N]" names the N-th (from 0) of the
        /// active siblings (or active roots) with that name. Only active objects are found; null when none.
        /// </summary>
        public static GameObject Find(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            IEnumerable<Transform> level = RootTransforms();
            Transform cur = null;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                string name = part; int index = 0;
                Match m = Regex.Match(part, @"^(.*)\[(\d+)\]$");
                if (m.Success) { name = m.Groups[1].Value; index = int.Parse(m.Groups[2].Value); }
                Transform found = null;
                foreach (Transform t in level)
                    if (t.gameObject.name == name && t.gameObject.activeInHierarchy && index-- == 0) { found = t; break; }
                if (found == null) return null;
                cur = found;
                level = found.m_Children.ToArray();
            }
            return cur != null ? cur.gameObject : null;
        }

        /// <summary>The path Find takes back; "[N]" only where active siblings share the name.</summary>
        public static string PathOf(GameObject go)
        {
            var parts = new List<string>();
            for (Transform t = go.transform; t != null; t = t.m_Parent)
            {
                IEnumerable<Transform> siblings = t.m_Parent != null ? t.m_Parent.m_Children.ToArray() : RootTransforms();
                int count = 0, index = 0;
                foreach (Transform s in siblings)
                    if (s.gameObject.name == t.gameObject.name && (s.gameObject.activeInHierarchy || ReferenceEquals(s, t)))
                    {
                        if (ReferenceEquals(s, t)) index = count;
                        count++;
                    }
                parts.Insert(0, count > 1 ? t.gameObject.name + "[" + index + "]" : t.gameObject.name);
            }
            return string.Join("/", parts.ToArray());
        }

        /// <summary>Live root objects, in creation order (scene and kept ones).</summary>
        public static IEnumerable<GameObject> Roots { get { return s_Roots.ToArray(); } }

        /// <summary>Input.GetKey(key) is true during the next frame only.</summary>
        public static void HoldKey(KeyCode key) { s_HeldNext.Add(key); }

        public static bool QuitRequested { get; internal set; }

        // ================= internals =================

        internal static string BaseDirectory { get { return AppDomain.CurrentDomain.BaseDirectory; } }
        internal static float TimeNow { get { return (float)(s_Frame * (double)Step); } }
        internal static bool KeyHeld(KeyCode key) { return s_Held.Contains(key); }

        internal static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Console.Out.WriteLine("Exception: " + e);
        }

        internal static void AddRoot(GameObject go)
        {
            if (s_Roots.Contains(go)) return;
            int i = s_Roots.Count;
            while (i > 0 && s_Roots[i - 1].m_Serial > go.m_Serial) i--;
            s_Roots.Insert(i, go);
        }
        internal static void RemoveRoot(GameObject go) { s_Roots.Remove(go); }
        internal static List<GameObject> RootsSnapshot() { return new List<GameObject>(s_Roots); }
        static IEnumerable<Transform> RootTransforms() { foreach (GameObject g in s_Roots.ToArray()) yield return g.transform; }

        /// <summary>MonoBehaviours on active live objects, depth first over the roots.</summary>
        internal static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject root in s_Roots.ToArray()) Gather(root.transform, list);
            return list;
        }
        static void Gather(Transform t, List<MonoBehaviour> list)
        {
            GameObject go = t.gameObject;
            if (!go.m_ActiveSelf || go.m_Destroyed) return;
            foreach (Component c in go.m_Components) if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
            foreach (Transform child in t.m_Children) Gather(child, list);
        }
        static bool Runnable(MonoBehaviour mb)
        {
            return !mb.m_Destroyed && mb.m_Enabled && mb.m_Awoken && mb.m_GameObject != null && mb.m_GameObject.activeInHierarchy;
        }

        // ---------- activation ----------

        /// <summary>Brings the messages in line with the object's activeInHierarchy, then its children's.</summary>
        internal static void RefreshActive(GameObject go)
        {
            bool now = go.activeInHierarchy;
            if (now == go.m_LiveActive) return;
            go.m_LiveActive = now;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed || !ReferenceEquals(mb.m_GameObject, go)) continue;
                if (go.activeInHierarchy != now) break;
                if (now) Awaken(mb); else Deactivate(mb);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (ReferenceEquals(child.m_Parent, go.transform)) RefreshActive(child.gameObject);
        }

        /// <summary>Awake once, then OnEnable when enabled.</summary>
        internal static void Awaken(MonoBehaviour mb)
        {
            if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake"); }
            if (mb.m_Enabled && !mb.m_EnableSent && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_EnableSent = true;
                Call(mb, "OnEnable");
            }
        }
        static void Deactivate(MonoBehaviour mb)
        {
            if (mb.m_EnableSent) { mb.m_EnableSent = false; Call(mb, "OnDisable"); }
            StopCoroutines(mb, co => true);
        }

        // ---------- messages ----------

        /// <summary>A method of that name with no or one parameter, declared on the type or a base below MonoBehaviour.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.AssemblyQualifiedName + ":" + name + ":" + argCount;
            MethodInfo found;
            if (s_Methods.TryGetValue(key, out found)) return found;
            MethodInfo any = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == argCount && found == null) found = m;
                    if (n <= 1 && any == null) any = m;
                }
                if (found != null) break;
            }
            found = found ?? any;
            s_Methods[key] = found;
            return found;
        }

        /// <summary>Calls the message if the behaviour has it; exceptions are reported, not thrown.</summary>
        internal static bool Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] a = ps.Length == 0 ? null : ps.Length == args.Length ? args
                : new[] { ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null };
            try
            {
                m.Invoke(mb, a);
            }
            catch (Exception e) { Report(e); }
            return true;
        }

        /// <summary>Sends to every MonoBehaviour of an active object that has the method; true if one had it.</summary>
        internal static bool SendTo(GameObject go, string name, object value)
        {
            if (go == null || !go.activeInHierarchy) return false;
            bool got = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                got |= value != null ? Call(mb, name, new[] { value }) : Call(mb, name);
            }
            return got;
        }

        // ---------- coroutines ----------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: the routine is null"); return null; }
            if (owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy || owner.m_Destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
                if (ReferenceEquals(co.m_Owner, owner) && !co.m_Done && which(co)) co.m_Done = true;
        }

        /// <summary>Runs the coroutine up to its next yield; a yielded IEnumerator runs nested, the outer going on when it ends.</summary>
        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                if (co.m_Stack.Count == 0)
                {
                    co.m_Done = true;
                    foreach (Coroutine w in s_Coroutines.ToArray())
                        if (!w.m_Done && ReferenceEquals(w.m_Wait, co)) Advance(w);
                    return;
                }
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); co.m_Done = true; return; }
                if (co.m_Done) return;
                if (!more) { co.m_Stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator) { co.m_Stack.Push((IEnumerator)y); continue; }
                co.m_Wait = y;
                co.m_WaitFrame = s_Frame;
                if (y is WaitForSeconds) co.m_WaitUntil = TimeNow + ((WaitForSeconds)y).m_Seconds;
                return;
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.m_Wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return s_Frame > co.m_WaitFrame && TimeNow >= co.m_WaitUntil - 1e-4f;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (w is Coroutine) return ((Coroutine)w).m_Done;
            return s_Frame > co.m_WaitFrame;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                MonoBehaviour o = co.m_Owner;
                if (o.m_Destroyed || o.m_GameObject == null || !o.m_GameObject.activeInHierarchy) { co.m_Done = true; continue; }
                if (Ready(co, endOfFrame)) Advance(co);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // ---------- destruction ----------

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                else RemoveRoot(go);
                var all = new List<Transform>(go.transform.SelfAndDescendants());
                foreach (Transform t in all)
                {
                    t.gameObject.m_LiveActive = false;
                    foreach (Component c in t.gameObject.m_Components.ToArray()) if (c is MonoBehaviour) Deactivate((MonoBehaviour)c);
                }
                foreach (Transform t in all)
                    foreach (Component c in t.gameObject.m_Components.ToArray())
                        if (c is MonoBehaviour && ((MonoBehaviour)c).m_Awoken) Call((MonoBehaviour)c, "OnDestroy");
                foreach (Transform t in all)
                {
                    foreach (Component c in t.gameObject.m_Components) c.m_Destroyed = true;
                    t.gameObject.m_Destroyed = true;
                }
                return;
            }
            Component comp = obj as Component;
            if (comp is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            if (comp != null && comp.m_GameObject != null)
            {
                comp.m_GameObject.m_Components.Remove(comp);
                MonoBehaviour mb = comp as MonoBehaviour;
                if (mb != null) { Deactivate(mb); if (mb.m_Awoken) Call(mb, "OnDestroy"); }
            }
            obj.m_Destroyed = true;
        }

        // ---------- scenes ----------

        internal static string[] BuildList()
        {
            if (s_Build == null)
            {
                string file = Path.Combine(Path.Combine(BaseDirectory, "Scenes"), "Build.txt");
                var names = new List<string>();
                if (File.Exists(file))
                    foreach (string line in File.ReadAllLines(file)) if (line.Trim().Length > 0) names.Add(line.Trim());
                s_Build = names.ToArray();
            }
            return s_Build;
        }

        internal static AsyncOperation RequestLoad(string name, bool async)
        {
            int index = Array.IndexOf(BuildList(), name);
            if (index < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it is not in Scenes/Build.txt");
                return null;
            }
            // An async load reports a progress of 0.9 from the moment it is queued and jumps to 1
            // when it runs, unlike Unity, where progress rises step by step while the scene loads.
            var op = new AsyncOperation { progress = async ? 0.9f : 0f };
            s_Loads.Add(new PendingLoad { Name = name, Index = index, Frame = async ? s_Frame + 1 : s_Frame, Op = op });
            return op;
        }

        static void ProcessLoads()
        {
            foreach (PendingLoad p in s_Loads.ToArray())
            {
                if (p.Frame > s_Frame) continue;
                s_Loads.Remove(p);
                LoadNow(p.Name, p.Index);
                p.Op.Finish();
            }
        }

        /// <summary>
        /// Destroys every root not kept, builds Scenes/name.scene, sends Awake/OnEnable through it, then
        /// OnLevelWasLoaded(index) to every behaviour on an active object.
        /// </summary>
        static void LoadNow(string name, int index)
        {
            foreach (GameObject root in RootsSnapshot()) if (!root.m_Kept) DestroyNow(root);
            string file = Path.Combine(Path.Combine(BaseDirectory, "Scenes"), name + ".scene");
            List<LayoutNode> nodes = Layout.ParseFile(file);
            if (nodes == null) Debug.LogError("Scene file missing: " + file);
            var built = new List<GameObject>();
            if (nodes != null) foreach (LayoutNode n in nodes) built.Add(Layout.Build(n, null));
            foreach (GameObject go in built) Layout.MakeLive(go);
            foreach (GameObject go in built) RefreshActive(go);
            SceneManager.s_Active = new Scene(name);
            foreach (MonoBehaviour mb in LiveBehaviours())
                if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Call(mb, "OnLevelWasLoaded", index);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Always 0.02, unlike Unity, where deltaTime is the measured, time-scaled length of the
        /// last frame.
        /// </summary>
        public static float deltaTime { get { return EngineHost.Step; } }
        /// <summary>
        /// A fixed 0.02 with no setter, unlike Unity, where fixedDeltaTime defaults to 0.02 but can
        /// be assigned.
        /// </summary>
        public static float fixedDeltaTime { get { return EngineHost.Step; } }
        /// <summary>
        /// The frame count times 0.02, so it ignores real elapsed time, unlike Unity's Time.time,
        /// which follows the time that actually passes.
        /// </summary>
        public static float time { get { return EngineHost.TimeNow; } }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_WaitFrame;
        internal float m_WaitUntil;
        internal bool m_Done;
        internal Coroutine() { }
    }

    /// <summary>
    /// Has no allowSceneActivation, priority or completed event, unlike Unity's AsyncOperation.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public float progress { get; internal set; }
        internal void Finish()
        {
            progress = 1f;
            isDone = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Carries only the name, unlike Unity's Scene, which also gives buildIndex, path, isLoaded and
    /// more.
    /// </summary>
    public struct Scene
    {
        readonly string m_Name;
        internal Scene(string name) { m_Name = name; }
        public string name { get { return m_Name; } }
    }

    public static class SceneManager
    {
        internal static Scene s_Active;

        public static Scene GetActiveScene() { return s_Active; }

        /// <summary>Loads at the end of the current frame.</summary>
        public static void LoadScene(string sceneName) { EngineHost.RequestLoad(sceneName, false); }

        /// <summary>Loads at the end of the next frame; progress is 0.9 until then, 1 with isDone after.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) { return EngineHost.RequestLoad(sceneName, true); }
    }
}
