// Stand-in for the Unity engine (UnityEngine): the frame loop, life-cycle messages and the engine's state, driven by the host and the tests (Engine is not Unity API); not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>All of the engine's state, so that Reset starts from a new one.</summary>
    internal sealed class World
    {
        internal const int Seed = 12345;

        internal int frameCount;
        internal double time;
        internal readonly List<GameObject> objects = new List<GameObject>();
        internal readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<Object> pendingDestroys = new List<Object>();
        internal readonly List<KeyValuePair<Object, double>> timedDestroys = new List<KeyValuePair<Object, double>>();
        internal readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        internal readonly List<string> guiLabels = new List<string>();
        internal readonly System.Random random = new System.Random(Seed);
        internal readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        internal bool touchHeld, touchDown, touchUp;
        internal float audioListenerVolume = 1f;
        internal int vibrations;
        internal int sleepTimeout = SleepTimeout.SystemSetting;
        internal int targetFrameRate = -1;
        internal int vSyncCount = 1;
        internal int antiAliasing;
        internal EventSystem eventSystem;
    }

    /// <summary>
    /// Not Unity API: runs the frames of the stand-in and gives the host and the tests what Unity's
    /// editor would show.
    /// </summary>
    public static class Engine
    {
        internal const float FrameSeconds = 1f / 30f;
        const double Epsilon = 1e-6;

        internal static World W = new World();

        /// <summary>The texts of the GUI.Label calls of the last frame.</summary>
        public static List<string> GuiLabels { get { return W.guiLabels; } }

        /// <summary>The PlayerPrefs store: int, float or string values.</summary>
        public static Dictionary<string, object> Prefs { get { return W.prefs; } }

        /// <summary>One frame of 1/30 s: pending Starts, Update, coroutines, LateUpdate, OnGUI, destroys.</summary>
        public static void Frame()
        {
            World w = W;
            w.frameCount++;
            // Time is derived from the frame count, not from a clock, so every frame lasts exactly
            // 1/30 s whatever the host's real timing.
            w.time = w.frameCount / 30.0;

            foreach (MonoBehaviour mb in w.scripts.ToArray())
            {
                if (mb.m_destroyed || mb.m_started || !mb.m_enabledState) continue;
                mb.m_started = true;
                MethodInfo start = FindMethod(mb.GetType(), "Start", Type.EmptyTypes);
                if (start == null) continue;
                if (Invoke(mb, start, null) is IEnumerator routine) StartCoroutine(mb, routine, null);
            }
            // This loop sends Start, Update, LateUpdate and OnGUI and steps the coroutines, but it
            // has no FixedUpdate or physics step, unlike Unity.
            RunMessage(w, "Update");
            foreach (Coroutine c in w.coroutines.ToArray())
            {
                if (Ready(c)) Step(c);
            }
            RunMessage(w, "LateUpdate");
            w.guiLabels.Clear();
            // OnGUI runs once per frame here. Unity calls it several times a frame, once for each
            // GUI event such as layout and repaint.
            RunMessage(w, "OnGUI");
            EndOfFrame(w);

            w.touchDown = false;
            w.touchUp = false;
            w.keysDown.Clear();
            w.keysUp.Clear();
        }

        /// <summary>Frames of 1/30 s for that long: at least one, rounded to the nearest whole number.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds * 30.0, MidpointRounding.AwayFromZero));
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Touch down or up: GetMouseButton(0) follows it, Down/Up(0) is true during the next frame.</summary>
        public static void SetTouch(bool down)
        {
            if (down && !W.touchHeld) W.touchDown = true;
            if (!down && W.touchHeld) W.touchUp = true;
            W.touchHeld = down;
        }

        /// <summary>A frame with the key down, then a frame with it up.</summary>
        public static void PressKey(KeyCode key)
        {
            W.keysDown.Add(key);
            Frame();
            W.keysUp.Add(key);
            Frame();
        }

        /// <summary>A tap on the object: its IPointerClickHandler components get the click.</summary>
        public static void Click(GameObject go)
        {
            try
            {
                ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>OnApplicationPause(paused) to every MonoBehaviour of every active object.</summary>
        public static void SendApplicationPause(bool paused)
        {
            foreach (GameObject go in W.objects.ToArray())
            {
                if (go.m_destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.m_destroyed) continue;
                    MethodInfo m = FindMethod(mb.GetType(), "OnApplicationPause", new[] { typeof(bool) });
                    if (m != null) Invoke(mb, m, new object[] { paused });
                }
            }
        }

        /// <summary>
        /// A fresh start, as entering Play Mode: no objects (and no messages sent), time, input,
        /// PlayerPrefs and logs cleared, Random re-seeded, and the static fields of the game's types
        /// back to their initial values.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in W.objects)
            {
                go.m_destroyed = true;
                foreach (Component c in go.m_components) c.m_destroyed = true;
            }
            foreach (Coroutine c in W.coroutines) c.m_done = true;
            W = new World();
            ResetStatics();
        }

        // ---- life cycle ----

        static void RunMessage(World w, string message)
        {
            foreach (MonoBehaviour mb in w.scripts.ToArray())
            {
                if (mb.m_destroyed || !mb.m_started || !mb.m_enabledState) continue;
                MethodInfo m = FindMethod(mb.GetType(), message, Type.EmptyTypes);
                if (m != null) Invoke(mb, m, null);
            }
        }

        /// <summary>Sends Awake/OnEnable/OnDisable to the scripts below go as their state asks.</summary>
        internal static void Refresh(GameObject go)
        {
            List<MonoBehaviour> found = new List<MonoBehaviour>();
            CollectScripts(go, found);
            foreach (MonoBehaviour mb in found) Sync(mb);
        }

        static void CollectScripts(GameObject go, List<MonoBehaviour> into)
        {
            foreach (Component c in go.m_components)
            {
                if (c is MonoBehaviour mb) into.Add(mb);
            }
            foreach (Transform child in go.m_transform.m_children)
            {
                CollectScripts(child.m_gameObject, into);
            }
        }

        /// <summary>Brings one script in line with its object's activity and its enabled flag.</summary>
        internal static void Sync(MonoBehaviour mb)
        {
            if (mb.m_destroyed || mb.m_gameObject == null || mb.m_gameObject.m_destroyed) return;
            GameObject go = mb.m_gameObject;
            if (!mb.m_awoken && go.activeInHierarchy)
            {
                mb.m_awoken = true;
                CallMessage(mb, "Awake");
                if (mb.m_destroyed) return;
            }
            bool wanted = mb.m_enabled && go.activeInHierarchy;
            if (wanted && !mb.m_enabledState)
            {
                mb.m_enabledState = true;
                CallMessage(mb, "OnEnable");
            }
            else if (!wanted && mb.m_enabledState)
            {
                mb.m_enabledState = false;
                CallMessage(mb, "OnDisable");
            }
            if (!go.activeInHierarchy)
            {
                StopCoroutinesOf(mb);
                mb.OnDeactivated();
            }
        }

        static void CallMessage(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMethod(mb.GetType(), message, Type.EmptyTypes);
            if (m != null) Invoke(mb, m, null);
        }

        static readonly Dictionary<(Type, string, int, Type), MethodInfo> methodCache = new Dictionary<(Type, string, int, Type), MethodInfo>();

        /// <summary>The method of that name and parameters on the script's type or its bases, any visibility.</summary>
        internal static MethodInfo FindMethod(Type type, string name, Type[] parameters)
        {
            (Type, string, int, Type) key = (type, name, parameters.Length, parameters.Length > 0 ? parameters[0] : null);
            lock (methodCache)
            {
                if (methodCache.TryGetValue(key, out MethodInfo cached)) return cached;
                MethodInfo found = null;
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, parameters, null);
                    if (found != null) break;
                }
                methodCache[key] = found;
                return found;
            }
        }

        /// <summary>Calls a method as the engine does: an exception is logged and the frame goes on.</summary>
        internal static object Invoke(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        /// <summary>As Unity's docs say, an inactive object gets no message.</summary>
        internal static void SendMessage(GameObject go, string methodName, bool hasValue, object value)
        {
            if (!go.activeInHierarchy) return;
            bool received = false;
            foreach (Component c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_destroyed) continue;
                MethodInfo target = null;
                object[] args = null;
                for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour) && target == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != methodName) continue;
                        ParameterInfo[] ps = m.GetParameters();
                        if (hasValue && ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                        {
                            target = m;
                            args = new[] { value };
                            break;
                        }
                        if (ps.Length == 0 && target == null) target = m;
                    }
                }
                if (target == null) continue;
                received = true;
                Invoke(mb, target, args);
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null.");
                return null;
            }
            if (owner.m_destroyed || owner.m_gameObject == null || !owner.m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine, methodName);
            W.coroutines.Add(c);
            Step(c);
            return c;
        }

        static bool Ready(Coroutine c)
        {
            if (c.m_done || c.m_lastStepFrame >= W.frameCount) return false;
            if (c.m_owner.m_destroyed || !c.m_owner.m_gameObject.activeInHierarchy)
            {
                c.m_done = true;
                return false;
            }
            if (!double.IsNaN(c.m_resumeAt)) return W.time >= c.m_resumeAt - Epsilon;
            if (c.m_waitFor != null) return c.m_waitFor.m_done;
            return true;
        }

        /// <summary>Runs a coroutine up to its next yield and notes what it waits for.</summary>
        static void Step(Coroutine c)
        {
            c.m_lastStepFrame = W.frameCount;
            c.m_resumeAt = double.NaN;
            c.m_waitFor = null;
            bool more;
            try
            {
                more = c.m_routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                c.m_done = true;
                return;
            }
            if (c.m_done) return;
            if (!more)
            {
                c.m_done = true;
                // Whoever waited for this coroutine goes on in the same frame.
                foreach (Coroutine waiter in W.coroutines.ToArray())
                {
                    if (waiter.m_waitFor == c && Ready(waiter)) Step(waiter);
                }
                return;
            }
            object yielded = c.m_routine.Current;
            if (yielded is WaitForSeconds wait) c.m_resumeAt = W.time + wait.m_seconds;
            else if (yielded is Coroutine other) c.m_waitFor = other;
            else if (yielded is IEnumerator nested) c.m_waitFor = StartCoroutine(c.m_owner, nested, null);
        }

        internal static void StopCoroutinesOf(MonoBehaviour mb)
        {
            foreach (Coroutine c in W.coroutines)
            {
                if (ReferenceEquals(c.m_owner, mb)) c.m_done = true;
            }
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj, float seconds)
        {
            if (Object.IsNull(obj)) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            if (seconds > 0f)
            {
                W.timedDestroys.Add(new KeyValuePair<Object, double>(obj, W.time + seconds));
                return;
            }
            if (obj.m_destroyQueued) return;
            obj.m_destroyQueued = true;
            W.pendingDestroys.Add(obj);
        }

        static void EndOfFrame(World w)
        {
            foreach (KeyValuePair<Object, double> timed in w.timedDestroys.ToArray())
            {
                if (w.time >= timed.Value - Epsilon)
                {
                    w.timedDestroys.Remove(timed);
                    QueueDestroy(timed.Key, 0f);
                }
            }
            for (int round = 0; round < 100 && w.pendingDestroys.Count > 0; round++)
            {
                Object[] batch = w.pendingDestroys.ToArray();
                w.pendingDestroys.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            w.scripts.RemoveAll(s => s.m_destroyed);
            w.objects.RemoveAll(o => o.m_destroyed);
            w.coroutines.RemoveAll(c => c.m_done);
        }

        static void DestroyNow(Object o)
        {
            if (o.m_destroyed) return;
            if (o is GameObject go)
            {
                List<MonoBehaviour> found = new List<MonoBehaviour>();
                CollectScripts(go, found);
                foreach (MonoBehaviour mb in found)
                {
                    if (!mb.m_enabledState) continue;
                    mb.m_enabledState = false;
                    CallMessage(mb, "OnDisable");
                }
                foreach (MonoBehaviour mb in found)
                {
                    StopCoroutinesOf(mb);
                    if (mb.m_awoken && !mb.m_destroyed) CallMessage(mb, "OnDestroy");
                }
                go.m_transform.Attach(null);
                MarkDestroyed(go);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.m_enabledState)
                    {
                        mb.m_enabledState = false;
                        CallMessage(mb, "OnDisable");
                    }
                    StopCoroutinesOf(mb);
                    if (mb.m_awoken) CallMessage(mb, "OnDestroy");
                }
                if (c.m_gameObject != null) c.m_gameObject.m_components.Remove(c);
                c.m_destroyed = true;
            }
            else
            {
                o.m_destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_destroyed = true;
            foreach (Component c in go.m_components) c.m_destroyed = true;
            foreach (Transform child in go.m_transform.m_children) MarkDestroyed(child.m_gameObject);
        }

        // ---- static fields of the game ----

        static readonly Dictionary<Assembly, List<Type>> resetTypes = new Dictionary<Assembly, List<Type>>();

        static void ResetStatics()
        {
            Assembly stubs = typeof(Engine).Assembly;
            string stubsName = stubs.GetName().Name;
            List<Type> types = new List<Type>();
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                List<Type> list;
                lock (resetTypes)
                {
                    if (!resetTypes.TryGetValue(a, out list))
                    {
                        list = TypesToReset(a, stubs, stubsName);
                        resetTypes[a] = list;
                    }
                }
                types.AddRange(list);
            }
            foreach (Type t in types)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || f.IsInitOnly) continue;
                    try
                    {
                        f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            foreach (Type t in types)
            {
                Action init = StaticConstructorOf(t);
                if (init == null) continue;
                try
                {
                    init();
                }
                catch (TypeInitializationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        static readonly Dictionary<Type, Action> staticConstructors = new Dictionary<Type, Action>();

        /// <summary>
        /// A call of the type's static constructor. TypeInitializer.Invoke does nothing on .NET once
        /// the type is initialized, so the constructor is called from a small generated method.
        /// </summary>
        static Action StaticConstructorOf(Type t)
        {
            lock (staticConstructors)
            {
                if (staticConstructors.TryGetValue(t, out Action cached)) return cached;
                Action call = null;
                ConstructorInfo init = t.TypeInitializer;
                if (init != null)
                {
                    DynamicMethod method = new DynamicMethod("Rerun" + t.Name, typeof(void), Type.EmptyTypes, t.Module, true);
                    ILGenerator il = method.GetILGenerator();
                    il.Emit(OpCodes.Call, init);
                    il.Emit(OpCodes.Ret);
                    call = (Action)method.CreateDelegate(typeof(Action));
                }
                staticConstructors[t] = call;
                return call;
            }
        }

        static List<Type> TypesToReset(Assembly a, Assembly stubs, string stubsName)
        {
            List<Type> result = new List<Type>();
            bool isStubs = a == stubs;
            if (!isStubs)
            {
                bool referencesStubs = false;
                foreach (AssemblyName n in a.GetReferencedAssemblies())
                {
                    if (n.Name == stubsName) referencesStubs = true;
                }
                if (!referencesStubs) return result;
            }
            Type[] all;
            try
            {
                all = a.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                all = Array.FindAll(e.Types, t => t != null);
            }
            if (!isStubs && !Array.Exists(all, t => typeof(MonoBehaviour).IsAssignableFrom(t))) return result;
            foreach (Type t in all)
            {
                if (t.ContainsGenericParameters || t.IsDefined(typeof(CompilerGeneratedAttribute), false) || t.Name.StartsWith("<", StringComparison.Ordinal)) continue;
                if (isStubs && t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal)) continue;
                result.Add(t);
            }
            return result;
        }
    }
}
