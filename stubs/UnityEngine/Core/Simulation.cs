// Host side of the engine stand-in: builds scenes, drives frames and input, as a player or editor would.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Simulation
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object target, float time)> destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly FrameContext context = new FrameContext();
        static int building;

        internal static readonly string[] LayerNames = new string[32];

        // Seconds of unscaled time one frame lasts.
        public static float FrameTime = 1f / 60f;
        // When true, Debug output is printed as well as kept in Logs.
        public static bool Echo;
        public static readonly List<string> Logs = new List<string>();
        public static bool QuitRequested { get; private set; }

        internal static IEnumerable<GameObject> SceneObjects => objects.Where(g => g.inScene).ToList();

        // Clears everything for the next run; prefs come from prefsFile, or a new empty file.
        public static void Reset(string prefsFile = null)
        {
            // What a script still holds from the last run (a static instance) now equals null.
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            context.Clear();
            building = 0;
            Time.time = Time.fixedTime = Time.frameDelta = Time.unscaledDeltaTime = 0f;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Time.frameCount = 0;
            Input.Clear();
            SceneManager.scenes.Clear();
            SceneManager.active = SceneManager.pending = -1;
            Array.Clear(LayerNames, 0, LayerNames.Length);
            LayerNames[0] = "Default";
            LayerNames[1] = "TransparentFX";
            LayerNames[2] = "Ignore Raycast";
            LayerNames[4] = "Water";
            LayerNames[5] = "UI";
            QuitRequested = false;
            Logs.Clear();
            PlayerPrefs.Open(prefsFile ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt"));
            Physics.ResetState();
            DG.Tweening.DOTween.ResetState();
            InputSystem.InputSystem.ResetState();
            EventSystems.EventSystem.ResetState();
            SynchronizationContext.SetSynchronizationContext(context);
            RunInitializeOnLoadMethods();
        }

        static void RunInitializeOnLoadMethods()
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(Own).ToList();
            foreach (Assembly assembly in assemblies.ToArray())
            {
                foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
                {
                    if (Own(reference.Name) && !assemblies.Any(a => a.GetName().Name == reference.Name))
                    {
                        assemblies.Add(Assembly.Load(reference));
                    }
                }
            }
            foreach (Type type in assemblies.SelectMany(a => a.GetTypes()))
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)))
                    {
                        // Each such method runs here during Reset, before any scene is registered
                        // or built, whatever load type its attribute names; the engine runs
                        // methods with the default load type after the first scene has loaded.
                        method.Invoke(null, null);
                    }
                }
            }
        }

        static bool Own(Assembly assembly)
        {
            return !assembly.IsDynamic && Own(assembly.GetName().Name);
        }

        static bool Own(string name)
        {
            return !(name.StartsWith("System") || name.StartsWith("Microsoft") || name.StartsWith("xunit")
                || name.StartsWith("netstandard") || name.StartsWith("mscorlib") || name.StartsWith("testhost"));
        }

        public static void SetLayer(int index, string layerName)
        {
            LayerNames[index] = layerName;
        }

        public static void RegisterScene(string sceneName, Action build)
        {
            SceneManager.scenes.Add((sceneName, build));
        }

        // Loads a registered scene at once, as the player does at start.
        public static void LoadScene(string sceneName)
        {
            LoadSceneNow(SceneManager.scenes.FindIndex(s => s.name == sceneName));
        }

        internal static void LoadSceneNow(int index)
        {
            foreach (GameObject go in SceneObjects.Where(g => g.transform.parent == null))
            {
                DestroyNow(go);
            }
            SceneManager.active = index;
            Build(SceneManager.scenes[index].build);
        }

        // Runs the code that builds a scene; Awake and OnEnable wait until it has wired everything.
        public static void Build(Action build)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            int first = objects.Count;
            building++;
            try
            {
                build();
            }
            finally
            {
                building--;
            }
            if (building == 0)
            {
                WakeAll(objects.Skip(first).ToList());
            }
        }

        static void WakeAll(List<GameObject> created)
        {
            foreach (GameObject go in created)
            {
                if (go.inScene && go.activeInHierarchy)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        Wake(c);
                    }
                }
            }
        }

        // A GameObject that lives outside the scene, ready to be instantiated.
        public static GameObject Prefab(string prefabName)
        {
            building++;
            var go = new GameObject(prefabName) { isAsset = true };
            building--;
            return go;
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void Attached(Component c)
        {
            if (building == 0 && c.gameObject.inScene && c.gameObject.activeInHierarchy)
            {
                Wake(c);
            }
        }

        static void Wake(Component c)
        {
            if (c.awoken || c.destroyed)
            {
                return;
            }
            c.awoken = true;
            SendTo(c, "Awake", null, false);
            if (!(c is Behaviour b) || b.enabled)
            {
                SendTo(c, "OnEnable", null, false);
            }
        }

        internal static void ActivationChanged(List<GameObject> tree, List<bool> before)
        {
            if (building > 0)
            {
                return;
            }
            for (int i = 0; i < tree.Count; i++)
            {
                GameObject go = tree[i];
                bool now = go.activeInHierarchy;
                if (now == before[i] || !go.inScene)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (now && !c.awoken)
                    {
                        Wake(c);
                    }
                    else if (c.awoken && (!(c is Behaviour b) || b.enabled))
                    {
                        SendTo(c, now ? "OnEnable" : "OnDisable", null, false);
                    }
                }
            }
        }

        internal static void FillSerializedDefaults(Component c)
        {
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(Simulation).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsNotSerialized || f.GetValue(c) != null)
                    {
                        continue;
                    }
                    // Only null string, array and List fields get a value here; the engine also
                    // gives a null field of a serializable class type a new instance.
                    if (f.FieldType == typeof(string))
                    {
                        f.SetValue(c, "");
                    }
                    else if (f.FieldType.IsArray)
                    {
                        f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    }
                    else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        f.SetValue(c, Activator.CreateInstance(f.FieldType));
                    }
                }
            }
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            }
            methods[(type, name)] = found;
            return found;
        }

        // Calls a message on one component; an exception is logged and the frame goes on, as in the engine.
        internal static void SendTo(Component c, string name, object arg, bool needEnabled)
        {
            MethodInfo method = FindMethod(c.GetType(), name);
            if (method == null || (needEnabled && c is Behaviour b && !b.enabled))
            {
                return;
            }
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                object result = method.Invoke(c, method.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator routine && c is MonoBehaviour mb)
                {
                    StartCoroutine(mb, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Send(GameObject go, string name, object arg)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                // A disabled Behaviour is passed over here because needEnabled is true; the engine
                // sends collision and trigger messages to disabled scripts as well.
                if (c.awoken && !c.destroyed)
                {
                    SendTo(c, name, arg, true);
                }
            }
        }

        static void Broadcast(string name)
        {
            foreach (GameObject go in SceneObjects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.started && !mb.destroyed && go.activeInHierarchy)
                    {
                        SendTo(mb, name, null, true);
                    }
                }
            }
        }

        static void RunStarts()
        {
            foreach (GameObject go in SceneObjects)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.awoken && !mb.started && mb.enabled && go.activeInHierarchy && !mb.destroyed)
                    {
                        mb.started = true;
                        SendTo(mb, "Start", null, true);
                    }
                }
            }
        }

        // ---- frames ----

        public static void Step()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            Time.frameCount++;
            Time.unscaledDeltaTime = FrameTime;
            Time.frameDelta = FrameTime * Time.timeScale;
            Time.time += Time.frameDelta;
            Input.BeginFrame();
            InputSystem.InputSystem.Tick();
            RunStarts();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Broadcast("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            RunStarts();
            Broadcast("Update");
            context.RunPosted();
            RunInvokes();
            RunCoroutines();
            DG.Tweening.DOTween.Tick();
            Broadcast("LateUpdate");
            RunDestroys();
            SceneManager.LoadPending();
        }

        // Runs frames for some seconds of unscaled time, stopping early when the game quits.
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4f);
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Step();
            }
        }

        // Runs frames until the condition holds or the seconds run out; tells whether it held.
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            for (float t = 0f; t < maxSeconds && !QuitRequested; t += FrameTime)
            {
                if (condition())
                {
                    return true;
                }
                Step();
            }
            return condition();
        }

        public static void Press(KeyCode key)
        {
            Input.Press(key);
        }

        public static void Release(KeyCode key)
        {
            Input.Release(key);
        }

        public static void SetMouseDelta(Vector2 delta)
        {
            Input.MouseDelta = delta;
        }

        // Scrolls the wheel during the next frame.
        public static void SetScroll(float amount)
        {
            Input.Scroll(amount);
        }

        // Moves the pointer over target (null: over nothing), sending pointer enter and exit.
        public static void Hover(GameObject target)
        {
            EventSystems.EventSystem.Hover(target);
        }

        // Clicks target as the pointer would; tells whether a handler took it.
        public static bool Click(GameObject target)
        {
            return EventSystems.EventSystem.Click(target);
        }

        internal static void RequestQuit()
        {
            QuitRequested = true;
            Broadcast("OnApplicationQuit");
        }

        internal static void Write(string kind, object message)
        {
            string line = kind + ": " + message;
            Logs.Add(line);
            if (Echo || kind == "Exception")
            {
                Console.WriteLine(line);
            }
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.resumeTime = Time.time;
            co.waitingOn = null;
            co.lastFrame = Time.frameCount;
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                co.done = true;
                return;
            }
            // Any other yielded value, null included, resumes the routine on the next frame's
            // coroutine pass, so the engine's waits for the fixed step or the end of a frame get
            // no timing of their own here.
            switch (co.routine.Current)
            {
                case WaitForSeconds wait:
                    co.resumeTime = Time.time + wait.seconds;
                    break;
                case Coroutine nested:
                    co.waitingOn = nested;
                    break;
                case IEnumerator nested:
                    co.waitingOn = StartCoroutine(co.owner, nested);
                    break;
                case AsyncOperation operation:
                    co.waitingOn = operation.isDone ? null : co;
                    break;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (co.stopped || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                    continue;
                }
                bool waiting = co.waitingOn == co ? !((AsyncOperation)co.routine.Current).isDone
                    : co.waitingOn != null && !co.waitingOn.done;
                if (co.lastFrame != Time.frameCount && !waiting && Time.time >= co.resumeTime)
                {
                    Advance(co);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add((owner, method, Time.time + delay));
        }

        static void RunInvokes()
        {
            foreach (var due in invokes.Where(i => Time.time >= i.time).ToList())
            {
                invokes.Remove(due);
                if (due.owner != null)
                {
                    SendTo(due.owner, due.method, null, false);
                }
            }
        }

        // ---- destroy and instantiate ----

        internal static void ScheduleDestroy(Object target, float delay)
        {
            destroys.Add((target, Time.time + delay));
        }

        static void RunDestroys()
        {
            foreach (var due in destroys.Where(d => Time.time >= d.time).ToList())
            {
                destroys.Remove(due);
                if (due.target != null)
                {
                    DestroyNow(due.target);
                }
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (target is GameObject go)
            {
                List<Transform> tree = go.transform.Descendants().ToList();
                foreach (Transform t in tree)
                {
                    bool active = t.gameObject.activeInHierarchy;
                    foreach (Component c in t.gameObject.components.ToArray())
                    {
                        EndComponent(c, active);
                    }
                }
                go.transform.parentTransform?.children.Remove(go.transform);
                go.transform.parentTransform = null;
                foreach (Transform t in tree)
                {
                    t.gameObject.destroyed = true;
                    objects.Remove(t.gameObject);
                }
            }
            else if (target is Component c && !(c is Transform))
            {
                EndComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else if (!(target is Transform))
            {
                // Destroying a Transform directly does nothing here, where the engine logs an
                // error; any other Object, such as a ScriptableObject, is only marked destroyed,
                // with no OnDisable or OnDestroy, which the engine would send.
                target.destroyed = true;
            }
        }

        static void EndComponent(Component c, bool active)
        {
            if (c.awoken)
            {
                if (active && (!(c is Behaviour b) || b.enabled))
                {
                    SendTo(c, "OnDisable", null, false);
                }
                SendTo(c, "OnDestroy", null, false);
            }
            c.destroyed = true;
        }

        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            GameObject source = original is Component oc ? oc.gameObject : original as GameObject;
            if (source == null)
            {
                // An Object without a GameObject is copied by MemberwiseClone, so reference fields
                // such as lists and arrays stay shared with the original, and the name gets no
                // "(Clone)"; the engine copies its serialized data and appends "(Clone)".
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.instanceId = Object.NewId();
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            int first = objects.Count;
            building++;
            GameObject clone;
            try
            {
                clone = CloneTree(source.transform, map);
                foreach (var pair in map.ToList())
                {
                    if (pair.Key is Component from && !(from is Transform))
                    {
                        CopyFields(from, (Component)pair.Value, map);
                    }
                }
                clone.name = source.name + "(Clone)";
                if (parent != null)
                {
                    clone.transform.SetParent(parent, false);
                }
                if (placed)
                {
                    clone.transform.position = position;
                    clone.transform.rotation = rotation;
                }
            }
            finally
            {
                building--;
            }
            if (building == 0)
            {
                WakeAll(objects.Skip(first).ToList());
            }
            return (Object)map[original];
        }

        static GameObject CloneTree(Transform source, Dictionary<object, object> map)
        {
            GameObject from = source.gameObject;
            var go = new GameObject(from.name) { layer = from.layer, tag = from.tag, activeFlag = from.activeFlag };
            map[from] = go;
            foreach (Component c in from.components)
            {
                if (c is Transform t)
                {
                    Transform copy = go.transformComponent.ReplaceWith(t.GetType());
                    copy.localPosition = t.localPosition;
                    copy.localRotation = t.localRotation;
                    copy.localScale = t.localScale;
                    map[t] = copy;
                }
                else
                {
                    var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.gameObject = go;
                    go.components.Add(copy);
                    map[c] = copy;
                }
            }
            foreach (Transform child in source.children)
            {
                CloneTree(child, map).transform.SetParent(go.transform, false);
            }
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            if (from is Behaviour b)
            {
                ((Behaviour)to).enabledFlag = b.enabledFlag;
            }
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every instance field without NonSerialized is copied, private fields without
                    // SerializeField included; the engine copies only serialized fields and leaves
                    // the rest at the values the clone's constructor gave.
                    if (!f.IsNotSerialized)
                    {
                        f.SetValue(to, MapValue(f.GetValue(from), map));
                    }
                }
            }
        }

        static object MapValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out object mapped) ? mapped : o;
                case Array array:
                    var newArray = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(MapValue(array.GetValue(i), map), i);
                    }
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        newList.Add(MapValue(item, map));
                    }
                    return newList;
            }
            Type type = value.GetType();
            if (type.IsClass && type.IsSerializable && !(value is string) && !(value is Delegate))
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }

        // Runs await continuations on the frame loop, as the engine does.
        sealed class FrameContext : SynchronizationContext
        {
            readonly ConcurrentQueue<(SendOrPostCallback, object)> posted = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state)
            {
                posted.Enqueue((d, state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                d(state);
            }

            internal void RunPosted()
            {
                for (int n = posted.Count; n > 0 && posted.TryDequeue(out var item); n--)
                {
                    try
                    {
                        item.Item1(item.Item2);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }

            internal void Clear()
            {
                posted.Clear();
            }
        }
    }
}
