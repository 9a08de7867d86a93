// Stand-in for the Unity engine (UnityEngine): objects, game objects, components, transforms and coroutines; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>Marks the engine's own bookkeeping fields, which Instantiate does not copy.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class NotCopiedAttribute : Attribute { }

    public class Object
    {
        [NotCopied] internal string m_name = "";
        [NotCopied] internal bool m_destroyed;
        [NotCopied] internal bool m_destroyQueued;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_name; }
        internal virtual void SetName(string value) { m_name = value; }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other)
        {
            if (other == null) return IsNull(this);
            return other is Object o && this == o;
        }

        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Engine.QueueDestroy(obj, 0f); }

        public static void Destroy(Object obj, float t) { Engine.QueueDestroy(obj, t); }

        /// <summary>
        /// Does nothing in this stub; in Unity it keeps the target alive when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.Instantiate(original, null, false);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Cloner.Instantiate(original, parent, true);
        }
    }

    public sealed class GameObject : Object
    {
        [NotCopied] internal readonly List<Component> m_components = new List<Component>();
        [NotCopied] internal bool m_activeSelf = true;
        [NotCopied] internal readonly RectTransform m_transform;

        public GameObject(string name)
        {
            m_name = name;
            // Every GameObject here gets a RectTransform; in Unity a plain GameObject gets a
            // Transform, and only UI objects carry a RectTransform.
            m_transform = new RectTransform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            Engine.W.objects.Add(this);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed) return false;
                for (Transform t = m_transform; t != null; t = t.m_parent)
                {
                    if (!t.m_gameObject.m_activeSelf) return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            if (was != activeInHierarchy) Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract
                || typeof(Transform).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent: cannot add a component of type " + componentType);
                return null;
            }
            // As Unity does, the components a [RequireComponent] names are added first when missing.
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
                }
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_gameObject = this;
            m_components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Engine.W.scripts.Add(mb);
                if (activeInHierarchy) Engine.Sync(mb);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (c is T found) return found;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in m_components)
            {
                if (c is T t) found.Add(t);
            }
            return found.ToArray();
        }

        public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, false, null); }

        public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, true, value); }

        /// <summary>Active objects only: a plain name searches every object, a path with '/' walks from a root.</summary>
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            GameObject[] all = Engine.W.objects.ToArray();
            if (name.IndexOf('/') < 0)
            {
                foreach (GameObject go in all)
                {
                    if (!go.m_destroyed && go.m_name == name && go.activeInHierarchy) return go;
                }
                return null;
            }
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string rootName = slash < 0 ? path : path.Substring(0, slash);
            string rest = slash < 0 ? "" : path.Substring(slash + 1);
            foreach (GameObject go in all)
            {
                if (go.m_destroyed || go.m_transform.m_parent != null || go.m_name != rootName) continue;
                Transform found = rest.Length == 0 ? go.m_transform : go.m_transform.Find(rest);
                if (found != null && found.m_gameObject.activeInHierarchy) return found.m_gameObject;
            }
            return null;
        }
    }

    public class Component : Object
    {
        [NotCopied] internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject == null ? null : m_gameObject.m_transform; } }

        internal override string GetName() { return m_gameObject == null ? m_name : m_gameObject.m_name; }

        internal override void SetName(string value)
        {
            if (m_gameObject == null) m_name = value;
            else m_gameObject.m_name = value;
        }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
    }

    public class Transform : Component, IEnumerable
    {
        [NotCopied] internal Transform m_parent;
        [NotCopied] internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition;
        internal Vector3 m_localScale = Vector3.one;
        internal Vector3 m_localEulerAngles;

        internal Transform() { }

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        /// <summary>World position: the parent's world position plus localPosition (no rotation or scale).</summary>
        public Vector3 position
        {
            // Unity also applies the parents' rotation and scale here, but this stub only adds
            // offsets: with a parent at (10,0,0) and localPosition (1,2,0) the result is (11,2,0),
            // whatever the parent's rotation or scale.
            get { return m_parent == null ? m_localPosition : m_parent.position + m_localPosition; }
            set { m_localPosition = m_parent == null ? value : value - m_parent.position; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_localEulerAngles; }
            set { m_localEulerAngles = value; }
        }

        public Vector3 eulerAngles
        {
            // Euler angles are added per axis down the chain, whereas Unity composes the parents'
            // rotations as quaternions, which gives other angles once more than one axis turns.
            get { return m_parent == null ? m_localEulerAngles : m_parent.eulerAngles + m_localEulerAngles; }
            set { m_localEulerAngles = m_parent == null ? value : value - m_parent.eulerAngles; }
        }

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public int childCount { get { return m_children.Count; } }

        public Transform GetChild(int index) { return m_children[index]; }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (IsNull(parent)) parent = null;
            if (ReferenceEquals(parent, m_parent)) return;
            for (Transform t = parent; t != null; t = t.m_parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("SetParent: '" + name + "' cannot become a child of itself or of its own child.");
                    return;
                }
            }
            GameObject go = m_gameObject;
            bool wasActive = go.activeInHierarchy;
            Vector3 worldPosition = position;
            Vector3 worldEuler = eulerAngles;
            Attach(parent);
            // Only position and rotation are kept; Unity with worldPositionStays also adjusts
            // localScale to keep the world scale.
            if (worldPositionStays)
            {
                position = worldPosition;
                eulerAngles = worldEuler;
            }
            if (wasActive != go.activeInHierarchy) Engine.Refresh(go);
        }

        /// <summary>Moves this transform under parent (null: a root) with no messages.</summary>
        internal void Attach(Transform parent)
        {
            if (m_parent != null) m_parent.m_children.Remove(this);
            m_parent = parent;
            if (parent != null) parent.m_children.Add(this);
        }

        /// <summary>The descendant at a path of child names separated by '/', inactive ones too.</summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform child in current.m_children)
                {
                    if (!child.m_destroyed && child.m_gameObject.m_name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
    }

    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }

        /// <summary>The x and y of localPosition.</summary>
        public Vector2 anchoredPosition
        {
            // Unity measures anchoredPosition from the anchor reference point, so it differs from
            // localPosition unless the anchors and pivot line up; here the two always share x and
            // y.
            get { return new Vector2(m_localPosition.x, m_localPosition.y); }
            set { m_localPosition = new Vector3(value.x, value.y, m_localPosition.z); }
        }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (this is MonoBehaviour mb && m_gameObject != null) Engine.Sync(mb);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_enabled && !m_destroyed && m_gameObject != null && m_gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NotCopied] internal bool m_awoken;
        [NotCopied] internal bool m_started;
        [NotCopied] internal bool m_enabledState;

        /// <summary>Called by the engine when the object is inactive after a change.</summary>
        internal virtual void OnDeactivated() { }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        /// <summary>Starts the coroutine method of that name (any visibility, no parameters).</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = Engine.FindMethod(GetType(), methodName, Type.EmptyTypes);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = Engine.Invoke(this, method, null) as IEnumerator;
            return routine == null ? null : Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Engine.W.coroutines)
            {
                if (c.m_owner == this && c.m_methodName == methodName) c.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutinesOf(this);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;
        internal readonly string m_methodName;
        internal bool m_done;
        internal int m_lastStepFrame;
        internal double m_resumeAt = double.NaN;
        internal Coroutine m_waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_owner = owner;
            m_routine = routine;
            m_methodName = methodName;
        }

        internal void Stop() { m_done = true; }
    }

    /// <summary>Instantiate: copies a GameObject and everything below it.</summary>
    internal static class Cloner
    {
        internal static T Instantiate<T>(T original, Transform parent, bool keepLocal) where T : Object
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceObject;
            // Only GameObjects and Components can be copied here; Unity's Instantiate also copies
            // other Objects such as ScriptableObjects.
            if (original is GameObject go) sourceObject = go;
            else if (original is Component c) sourceObject = c.m_gameObject;
            else throw new NotSupportedException("Instantiate of " + original.GetType().Name + " is not supported here.");

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            CloneHierarchy(sourceObject, parent, keepLocal, map);
            return (T)map[original];
        }

        static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.m_transform.m_children)
            {
                if (!child.m_destroyed) Collect(child.m_gameObject, into);
            }
        }

        static GameObject CloneHierarchy(GameObject original, Transform parent, bool keepLocal, Dictionary<object, object> map)
        {
            List<GameObject> originals = new List<GameObject>();
            Collect(original, originals);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            foreach (GameObject og in originals)
            {
                GameObject cg = new GameObject(og.m_name);
                cg.m_activeSelf = og.m_activeSelf;
                map[og] = cg;
                map[og.m_transform] = cg.m_transform;
                pairs.Add(new KeyValuePair<Component, Component>(og.m_transform, cg.m_transform));
                if (og != original) cg.m_transform.Attach(((GameObject)map[og.m_transform.m_parent.m_gameObject]).m_transform);
            }
            foreach (GameObject og in originals)
            {
                GameObject cg = (GameObject)map[og];
                for (int i = 1; i < og.m_components.Count; i++)
                {
                    Component oc = og.m_components[i];
                    Component cc = (Component)Activator.CreateInstance(oc.GetType(), true);
                    cc.m_gameObject = cg;
                    cg.m_components.Add(cc);
                    map[oc] = cc;
                    pairs.Add(new KeyValuePair<Component, Component>(oc, cc));
                }
            }
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
            }
            GameObject top = (GameObject)map[original];
            top.m_name = original.m_name + "(Clone)";
            if (!keepLocal)
            {
                top.m_transform.m_localPosition = original.m_transform.position;
                top.m_transform.m_localEulerAngles = original.m_transform.eulerAngles;
            }
            top.m_transform.Attach(parent == null || parent.m_destroyed ? null : parent);
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                if (pair.Value is MonoBehaviour mb) Engine.W.scripts.Add(mb);
            }
            if (top.activeInHierarchy) Engine.Refresh(top);
            return top;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                // All instance fields are copied, private and non-serialized ones too, unless
                // marked NotCopied; Unity copies only serialized fields, so a private field
                // without [SerializeField] starts at its initializer value in a Unity clone but
                // keeps the original's value here.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || f.IsDefined(typeof(NotCopiedAttribute), false)) continue;
                    f.SetValue(to, CloneValue(f.GetValue(from), map));
                }
            }
        }

        /// <summary>
        /// Objects of the copied hierarchy become their copies, UnityEvents are copied with their
        /// listeners retargeted, arrays, lists and [Serializable] classes of the game are copied,
        /// anything else (delegates included) is shared.
        /// </summary>
        static object CloneValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object) return map.TryGetValue(value, out object mapped) ? mapped : value;
            // Delegate fields are shared with the original here; Unity does not serialize
            // delegates, so a clone's delegate field keeps whatever its constructor or initializer
            // gave it.
            if (value is Delegate) return value;
            Type type = value.GetType();
            if (type.IsValueType || value is string) return value;
            if (map.TryGetValue(value, out object done)) return done;
            if (value is UnityEventBase unityEvent)
            {
                UnityEventBase eventCopy = unityEvent.CloneWith(d => RetargetDelegate(d, map));
                map[value] = eventCopy;
                return eventCopy;
            }
            if (value is Array array)
            {
                Array arrayCopy = (Array)array.Clone();
                map[value] = arrayCopy;
                for (int i = 0; i < array.Length; i++)
                {
                    arrayCopy.SetValue(CloneValue(array.GetValue(i), map), i);
                }
                return arrayCopy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)value;
                IList listCopy = (IList)Activator.CreateInstance(type, list.Count);
                map[value] = listCopy;
                foreach (object item in list)
                {
                    listCopy.Add(CloneValue(item, map));
                }
                return listCopy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly && !type.FullName.StartsWith("System.", StringComparison.Ordinal))
            {
                object copy = RuntimeHelpers.GetUninitializedObject(type);
                map[value] = copy;
                CopyFields(value, copy, type, map);
                return copy;
            }
            return value;
        }

        static Delegate RetargetDelegate(Delegate d, Dictionary<object, object> map)
        {
            Delegate[] calls = d.GetInvocationList();
            Delegate result = null;
            foreach (Delegate call in calls)
            {
                Delegate one = call;
                if (call.Target is Object target && map.TryGetValue(target, out object newTarget))
                {
                    one = Delegate.CreateDelegate(call.GetType(), newTarget, call.Method);
                }
                result = Delegate.Combine(result, one);
            }
            return result;
        }
    }
}
