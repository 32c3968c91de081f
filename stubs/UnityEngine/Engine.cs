// Stand-in for the Unity engine's player loop. The host (the start program or a test) registers a
// builder per scene, loads the first scene and runs frames in simulated time; each frame runs scene
// loads, Start, FixedUpdate, queued input, Update, Invoke, coroutines, LateUpdate and the end-of-frame
// Destroy, in the engine's order. Web requests started in a frame are awaited before the next one,
// so a run repeats.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Runs script lifecycles over simulated frames. The host registers scene builders and queues
    /// input and scene loads, and each Step drains those queues in a fixed phase order. Static
    /// lists hold every live behaviour, coroutine, pending Invoke, timed Destroy and web task.
    /// Objects created while a scene builder runs get Awake and OnEnable only after the whole
    /// builder has finished. Instantiate copies a hierarchy, then points any field that referred
    /// inside the original at the matching copy. Each coroutine is a stack of nested IEnumerators,
    /// resumed in the fixed or the normal phase depending on what it last yielded.
    /// </summary>
    internal sealed class SceneData
    {
        public string name;
        public bool loaded;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public static class Time
    {
        public static float time { get { return (float)Engine.s_Time; } }
        /// <summary>
        /// deltaTime is always the fixed 0.02-second frame step, unlike Unity, where it is the
        /// measured duration of the previous frame.
        /// </summary>
        public static float deltaTime { get { return Engine.FrameTime; } }
        /// <summary>
        /// fixedDeltaTime always reads the frame step and its setter ignores the value, unlike
        /// Unity, where assigning it changes the physics step.
        /// </summary>
        public static float fixedDeltaTime { get { return Engine.FrameTime; } set { } }
        public static int frameCount { get { return Engine.s_Frame; } }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            isDone = true;
            completed?.Invoke(this);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal object m_Waiting;
        internal int m_YieldFrame;
        internal double m_WaitUntil;
    }

    public static class Engine
    {
        public const float FrameTime = 0.02f;

        internal static double s_Time;
        internal static int s_Frame;
        internal static bool DeferAwake;

        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<GameObject> s_Deferred = new List<GameObject>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
        static readonly List<KeyValuePair<Task, Action>> s_Web = new List<KeyValuePair<Task, Action>>();
        static readonly List<Action> s_SceneOps = new List<Action>();
        static readonly List<KeyValuePair<int, Action>> s_InputEvents = new List<KeyValuePair<int, Action>>();
        static readonly Dictionary<string, KeyValuePair<int, Action>> s_Builders = new Dictionary<string, KeyValuePair<int, Action>>();
        internal static readonly List<SceneData> s_Loaded = new List<SceneData>();
        internal static SceneData s_ActiveScene;
        internal static SceneData s_Building;
        internal static readonly SceneData DontDestroyScene = new SceneData { name = "DontDestroyOnLoad", loaded = true };
        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();

        sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public double time;
            public float repeat;
        }

        // ---- the host's part ----

        /// <summary>Registers the builder that makes a scene's objects, under its name and build index.</summary>
        public static void RegisterScene(string name, int buildIndex, Action build)
        {
            s_Builders[name] = new KeyValuePair<int, Action>(buildIndex, build);
        }

        /// <summary>Runs the loop for the given simulated seconds.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++)
                Step();
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            s_Frame++;
            s_Time += FrameTime;
            WaitForWeb();
            RunSceneOps();
            RunStarts();
            // FixedUpdate runs exactly once per frame here, unlike Unity, which runs it zero or
            // several times a frame to keep pace with elapsed time.
            foreach (MonoBehaviour mb in Snapshot())
                if (mb.m_Started && mb.isActiveAndEnabled)
                    CallMessage(mb, "FixedUpdate");
            ResumeCoroutines(true);
            foreach (KeyValuePair<int, Action> e in s_InputEvents.ToArray())
            {
                if (e.Key > s_Frame)
                    continue;
                s_InputEvents.Remove(e);
                e.Value();
            }
            foreach (MonoBehaviour mb in Snapshot())
                if (mb.m_Started && mb.isActiveAndEnabled)
                    CallMessage(mb, "Update");
            RunInvokes();
            ResumeCoroutines(false);
            foreach (MonoBehaviour mb in Snapshot())
                if (mb.m_Started && mb.isActiveAndEnabled)
                    CallMessage(mb, "LateUpdate");
            RunDestroys();
            Input.EndFrame();
        }

        /// <summary>Takes a scene-built object out of its scene, as a prefab asset that only Instantiate copies.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.transform.SetParent(null, false);
            go.MoveToScene(null);
            return go;
        }

        /// <summary>A tap or click at a screen position, over an object if given (OnMouseDown and Physics.Raycast find it).</summary>
        public static void Tap(Vector3 screenPosition, GameObject target)
        {
            AddInput(0, () =>
            {
                Input.s_MouseDown = true;
                Input.mousePosition = screenPosition;
                Physics.s_PointerTarget = target;
                if (target != null && target.activeInHierarchy && target.GetComponent<Collider>() != null)
                    target.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            });
        }

        public static void PressKey(KeyCode key)
        {
            AddInput(0, () => Input.s_KeysDown.Add(key));
        }

        /// <summary>Types into the focused input field, one character a frame as a keyboard does.</summary>
        public static void TypeText(UI.InputField field, string text)
        {
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                AddInput(i, () => field.KeyboardInput(c));
            }
        }

        static void AddInput(int framesLater, Action action)
        {
            s_InputEvents.Add(new KeyValuePair<int, Action>(s_Frame + 1 + framesLater, action));
        }

        /// <summary>The event system's pointer-down on a UI object: the first handler up the hierarchy gets it.</summary>
        public static bool PointerDown(GameObject target)
        {
            return ExecuteHierarchy<IPointerDownHandler>(target, h => h.OnPointerDown(new PointerEventData(EventSystem.current)));
        }

        /// <summary>The event system's click on a UI object (a Button's press).</summary>
        public static bool PointerClick(GameObject target)
        {
            return ExecuteHierarchy<IPointerClickHandler>(target, h => h.OnPointerClick(new PointerEventData(EventSystem.current)));
        }

        static bool ExecuteHierarchy<T>(GameObject target, Action<T> call) where T : class
        {
            if (EventSystem.current == null || !EventSystem.current.isActiveAndEnabled || !target.activeInHierarchy)
                return false;
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                bool handled = false;
                foreach (Component c in t.gameObject.m_Components.ToArray())
                {
                    if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled))
                    {
                        handled = true;
                        try { call(h); } catch (Exception e) { Debug.LogException(e); }
                    }
                }
                if (handled)
                    return true;
            }
            return false;
        }

        public static void TriggerEnter(GameObject target, Collider other)
        {
            target.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
        }

        public static void CollisionEnter(GameObject target, GameObject other)
        {
            target.SendMessage("OnCollisionEnter", new Collision(other), SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>The root objects of the loaded scenes, scene by scene.</summary>
        public static IEnumerable<GameObject> LoadedRoots()
        {
            foreach (SceneData s in s_Loaded.ToArray())
                foreach (GameObject go in s.roots.ToArray())
                    yield return go;
        }

        public static string[] LoadedSceneNames()
        {
            return s_Loaded.ConvertAll(s => s.name).ToArray();
        }

        /// <summary>Saves what the engine saves when the application quits.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
        }

        // ---- objects ----

        internal static SceneData SceneForNewObjects()
        {
            return s_Building ?? s_ActiveScene ?? (s_Loaded.Count > 0 ? s_Loaded[0] : null);
        }

        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            List<SceneData> scenes = new List<SceneData>(s_Loaded);
            scenes.Add(DontDestroyScene);
            foreach (SceneData s in scenes)
                foreach (GameObject root in s.roots.ToArray())
                    foreach (GameObject go in Walk(root))
                        yield return go;
        }

        static IEnumerable<GameObject> Walk(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.m_Children.ToArray())
                foreach (GameObject g in Walk(child.gameObject))
                    yield return g;
        }

        internal static void Register(MonoBehaviour mb)
        {
            s_Behaviours.Add(mb);
        }

        static MonoBehaviour[] Snapshot()
        {
            return s_Behaviours.ToArray();
        }

        internal static void Activate(GameObject go)
        {
            if (DeferAwake)
            {
                s_Deferred.Add(go);
                return;
            }
            foreach (GameObject g in Walk(go))
            {
                foreach (Component c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb && g.activeInHierarchy && !mb.m_Destroyed)
                        Wake(mb);
            }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                CallMessage(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_OnEnabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.m_OnEnabled = true;
                CallMessage(mb, "OnEnable");
            }
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_OnEnabled)
                return;
            mb.m_OnEnabled = false;
            CallMessage(mb, "OnDisable");
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (GameObject g in Walk(go))
                foreach (Component c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb)
                    {
                        Disable(mb);
                        StopCoroutines(mb, co => true);
                    }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_Destroys.Add(new KeyValuePair<Object, double>(obj, s_Time + t));
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, double> d in s_Destroys.ToArray())
            {
                if (d.Value > s_Time + 1e-6)
                    continue;
                s_Destroys.Remove(d);
                if (!d.Key.m_Destroyed)
                    DestroyNow(d.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                bool active = go.activeInHierarchy;
                foreach (Transform child in go.transform.m_Children.ToArray())
                    DestroyNow(child.gameObject);
                foreach (Component c in go.m_Components.ToArray())
                    DestroyComponent(c, active);
                go.m_Destroyed = true;
                if (go.transform.m_Parent != null)
                    go.transform.m_Parent.m_Children.Remove(go.transform);
                else if (go.m_Scene != null)
                    go.m_Scene.roots.Remove(go);
            }
            else if (obj is Transform t)
            {
                // Destroying a Transform destroys its whole GameObject in this stub, unlike Unity,
                // which refuses to destroy a Transform component and logs an error instead.
                DestroyNow(t.gameObject);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.m_Components.Remove(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb)
            {
                Disable(mb);
                if (mb.m_Awoken)
                    CallMessage(mb, "OnDestroy");
                StopCoroutines(mb, co => true);
                CancelInvokes(mb, null);
                s_Behaviours.Remove(mb);
            }
            c.m_Destroyed = true;
        }

        internal static T Clone<T>(T original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (!(original is GameObject) && !(original is Component))
                return (T)original.ShallowCopy();
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(source, map);
            foreach (object o in new List<object>(map.Values))
                if (o is Component c && !(c is Transform))
                    RemapFields(c, c.GetType(), map);
            copy.name = source.name + "(Clone)";
            Transform ct = copy.transform;
            if (parent != null)
            {
                Vector3 wp = source.transform.position;
                Quaternion wr = source.transform.rotation;
                ct.m_Parent = parent;
                parent.m_Children.Add(ct);
                copy.SetSceneRecursive(parent.gameObject.m_Scene);
                if (worldPositionStays)
                {
                    ct.position = wp;
                    ct.rotation = wr;
                }
            }
            else
            {
                copy.SetSceneRecursive(SceneForNewObjects());
                if (copy.m_Scene != null)
                    copy.m_Scene.roots.Add(copy);
                ct.m_LocalPosition = source.transform.position;
                ct.m_LocalRotation = source.transform.rotation;
            }
            if (position.HasValue)
            {
                ct.position = position.Value;
                ct.rotation = rotation.Value;
            }
            foreach (object o in map.Values)
                if (o is MonoBehaviour mb)
                    Register(mb);
            if (copy.activeInHierarchy)
                Activate(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source);
            map[source] = go;
            foreach (Component c in source.m_Components)
            {
                Component copy = (Component)c.ShallowCopy();
                copy.m_GameObject = go;
                copy.m_Destroyed = false;
                if (copy is MonoBehaviour mb)
                {
                    mb.m_Awoken = false;
                    mb.m_Started = false;
                    mb.m_OnEnabled = false;
                }
                if (copy is Transform t)
                {
                    t.m_Parent = null;
                    t.m_Children = new List<Transform>();
                    go.m_Transform = t;
                }
                go.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(cc.transform);
            }
            return go;
        }

        static void RemapFields(object target, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string) || f.IsInitOnly)
                        continue;
                    object v = f.GetValue(target);
                    object nv = Remap(v, map);
                    if (!ReferenceEquals(v, nv))
                        f.SetValue(target, nv);
                }
            }
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null)
                return null;
            object mapped;
            if (v is Object && map.TryGetValue(v, out mapped))
                return mapped;
            if (v is Events.UnityEventBase ev)
                return ev.CloneWith(o => Remap(o, map));
            if (v is Array arr)
            {
                Array copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object o in list)
                    copy.Add(Remap(o, map));
                return copy;
            }
            return v;
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, object value)
        {
            string key = type.FullName + ":" + name + ":" + (value == null ? "" : value.GetType().FullName);
            MethodInfo found;
            if (s_Methods.TryGetValue(key, out found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name)
                        continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && value != null && ps[0].ParameterType.IsInstanceOfType(value))
                    {
                        found = m;
                        break;
                    }
                    if (ps.Length == 0 && found == null)
                        found = m;
                    if (ps.Length == 1 && value == null && found == null && !ps[0].ParameterType.IsValueType)
                        found = m;
                }
            }
            s_Methods[key] = found;
            return found;
        }

        internal static void CallMessage(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, null);
            if (m != null && m.GetParameters().Length == 0)
                Call(mb, m, null);
        }

        internal static void Call(object target, MethodInfo m, object value)
        {
            object result;
            try
            {
                result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return;
            }
            if (result is IEnumerator routine && target is MonoBehaviour mb)
                StartCoroutine(mb, routine, m.Name);
        }

        static void RunStarts()
        {
            bool again = true;
            while (again)
            {
                again = false;
                foreach (MonoBehaviour mb in Snapshot())
                {
                    if (mb.m_Started || !mb.m_Awoken || mb.m_Destroyed || !mb.isActiveAndEnabled)
                        continue;
                    mb.m_Started = true;
                    again = true;
                    CallMessage(mb, "Start");
                }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
                return null;
            if (owner.m_Destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_Owner = owner, m_MethodName = methodName };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine co in s_Coroutines)
                if (co.m_Owner == (object)owner && which(co))
                    co.m_Done = true;
        }

        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.m_Done = true;
                    return;
                }
                if (co.m_Done)
                    return;
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                        co.m_Done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_Waiting = y;
                co.m_YieldFrame = s_Frame;
                if (y is WaitForSeconds w)
                    co.m_WaitUntil = s_Time + w.m_Seconds;
                return;
            }
        }

        static bool Ready(Coroutine co, bool fixedPhase)
        {
            object w = co.m_Waiting;
            if (fixedPhase != (w is WaitForFixedUpdate))
                return false;
            if (s_Frame <= co.m_YieldFrame && !(w is Coroutine || w is AsyncOperation))
                return false;
            if (w is WaitForSeconds)
                return s_Time + 1e-6 >= co.m_WaitUntil;
            if (w is Coroutine c)
                return c.m_Done;
            if (w is AsyncOperation op)
                return op.isDone;
            return true;
        }

        static void ResumeCoroutines(bool fixedPhase)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done || co.m_Owner.m_Destroyed)
                    continue;
                if (Ready(co, fixedPhase))
                    Advance(co);
            }
            s_Coroutines.RemoveAll(co => co.m_Done || co.m_Owner.m_Destroyed);
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { owner = owner, method = method, time = s_Time + time, repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            s_Invokes.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_Invokes.Exists(e => e.owner == (object)owner && e.method == method);
        }

        static void RunInvokes()
        {
            while (true)
            {
                InvokeEntry next = null;
                foreach (InvokeEntry e in s_Invokes)
                    if (e.time <= s_Time + 1e-6 && (next == null || e.time < next.time))
                        next = e;
                if (next == null)
                    return;
                if (next.repeat > 0f)
                    next.time += next.repeat;
                else
                    s_Invokes.Remove(next);
                if (next.owner.m_Destroyed)
                {
                    s_Invokes.Remove(next);
                    continue;
                }
                MethodInfo m = FindMethod(next.owner.GetType(), next.method, null);
                if (m == null)
                    Debug.LogError("Trying to Invoke method: " + next.owner.GetType().Name + "." + next.method + " couldn't be called.");
                else
                    Call(next.owner, m, null);
            }
        }

        // ---- scenes and web ----

        internal static AsyncOperation QueueLoad(string name, int buildIndex, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            string sceneName = name;
            if (sceneName == null)
                foreach (KeyValuePair<string, KeyValuePair<int, Action>> b in s_Builders)
                    if (b.Value.Key == buildIndex)
                        sceneName = b.Key;
            if (sceneName == null || !s_Builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + (name ?? buildIndex.ToString()) + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            s_SceneOps.Add(() => LoadNow(sceneName, mode, op));
            return op;
        }

        static void LoadNow(string name, LoadSceneMode mode, AsyncOperation op)
        {
            if (mode == LoadSceneMode.Single)
                foreach (SceneData s in s_Loaded.ToArray())
                    UnloadNow(s, null);
            SceneData scene = new SceneData { name = name };
            s_Building = scene;
            DeferAwake = true;
            try
            {
                s_Builders[name].Value();
            }
            finally
            {
                DeferAwake = false;
                s_Building = null;
            }
            scene.loaded = true;
            s_Loaded.Add(scene);
            if (s_ActiveScene == null || mode == LoadSceneMode.Single)
                s_ActiveScene = scene;
            foreach (GameObject root in scene.roots.ToArray())
                if (root.activeInHierarchy)
                    Activate(root);
            GameObject[] deferred = s_Deferred.ToArray();
            s_Deferred.Clear();
            foreach (GameObject go in deferred)
                if (go.m_Scene != scene && go.activeInHierarchy)
                    Activate(go);
            op.Complete();
            SceneManager.RaiseLoaded(new Scene(scene), mode);
        }

        internal static AsyncOperation QueueUnload(SceneData scene)
        {
            AsyncOperation op = new AsyncOperation();
            s_SceneOps.Add(() => UnloadNow(scene, op));
            return op;
        }

        static void UnloadNow(SceneData scene, AsyncOperation op)
        {
            if (!scene.loaded)
                return;
            foreach (GameObject go in scene.roots.ToArray())
                DestroyNow(go);
            scene.loaded = false;
            s_Loaded.Remove(scene);
            if (s_ActiveScene == scene)
                s_ActiveScene = s_Loaded.Count > 0 ? s_Loaded[0] : null;
            if (op != null)
                op.Complete();
            SceneManager.RaiseUnloaded(new Scene(scene));
        }

        static void RunSceneOps()
        {
            Action[] ops = s_SceneOps.ToArray();
            s_SceneOps.Clear();
            foreach (Action op in ops)
                op();
        }

        internal static void AddWeb(Task task, Action done)
        {
            s_Web.Add(new KeyValuePair<Task, Action>(task, done));
        }

        static void WaitForWeb()
        {
            KeyValuePair<Task, Action>[] pending = s_Web.ToArray();
            s_Web.Clear();
            foreach (KeyValuePair<Task, Action> w in pending)
            {
                // The loop blocks here until the task finishes, so a request started in one frame
                // always completes at the start of the next frame, however long it takes. In
                // Unity, a request can span several frames while the game keeps running.
                w.Key.Wait();
                w.Value();
            }
        }
    }
}
