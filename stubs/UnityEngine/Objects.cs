// Stand-in for the engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }
        internal Object ShallowCopy() => (Object)MemberwiseClone();

        /// <summary>A destroyed object equals null, as the engine's objects do.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object obj ? this == obj : o == null && this == null;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        /// <summary>
        /// Destroys at once, inside this call, where Unity waits until the end of the frame. No
        /// OnDestroy message is sent. Removing a single component also sends it no OnDisable.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o == null) return;
            if (o is GameObject go) go.DestroyTree();
            else if (o is Component c) { c.gameObject.components.Remove(c); c.destroyed = true; Engine.StopCoroutinesOf(c); }
        }

        /// <summary>
        /// Climbs to the root and marks it together with all of its children. Unity accepts only
        /// root objects and gives a warning for a child.
        /// </summary>
        public static void DontDestroyOnLoad(GameObject go)
        {
            if (go == null) return;
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            go.MarkPersistent();
        }

        public static GameObject Instantiate(GameObject original) => original.Clone();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool persistent;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Every object gets a RectTransform here, while Unity gives plain objects a Transform.
            // A check for RectTransform therefore always succeeds.
            transform = new RectTransform();
            transform.Attach(this);
            this.components.Add(transform);
            Engine.objects.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => !destroyed && activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == activeSelfField) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            bool now = activeInHierarchy;
            if (!was && now) Engine.Activate(this);
            else if (was && !now) Engine.Deactivate(this);
        }

        public Component AddComponent(Type t)
        {
            Component c = (Component)Activator.CreateInstance(t);
            c.Attach(this);
            components.Add(c);
            Engine.OnComponentAdded(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject g, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !g.activeInHierarchy) return;
            list.AddRange(g.components.OfType<T>());
            foreach (Transform child in g.transform.children.ToList()) Collect(child.gameObject, includeInactive, list);
        }

        /// <summary>Calls the named method on every script of this object, whatever its access, as the engine does.</summary>
        public void SendMessage(string methodName)
        {
            // A method that no script has is skipped silently. Unity's SendMessage logs an error
            // by default when nothing receives it.
            foreach (Component c in components.ToList())
            {
                MethodInfo m = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m == null) continue;
                Engine.Safe(() => m.Invoke(c, null), c);
            }
        }

        /// <summary>
        /// Matches the whole name only, so a path with '/' finds nothing. Unity's Find also accepts
        /// a path.
        /// </summary>
        public static GameObject Find(string name) =>
            Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        /// <summary>
        /// An undefined tag gives an empty array here. Unity throws for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

        internal void MarkPersistent()
        {
            persistent = true;
            foreach (Transform c in transform.children) c.gameObject.MarkPersistent();
        }

        internal void DestroyTree()
        {
            if (destroyed) return;
            foreach (Transform c in transform.children.ToList()) c.gameObject.DestroyTree();
            if (activeInHierarchy) Engine.Deactivate(this);
            destroyed = true;
            foreach (Component c in components) { c.destroyed = true; Engine.StopCoroutinesOf(c); }
            transform.parent?.children.Remove(transform);
            Engine.objects.Remove(this);
        }

        /// <summary>Copies the object, its children and its scripts' fields; references inside the copied tree point at the copy.</summary>
        internal GameObject Clone()
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(null, map);
            foreach (var pair in map)
            {
                if (!(pair.Value is Component c) || c is Transform) continue;
                for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
            }
            if (copy.activeInHierarchy) Engine.Activate(copy);
            return copy;
        }

        GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name + "(Clone)") { tag = tag, layer = layer, activeSelfField = activeSelfField };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.localEulerAngles = transform.localEulerAngles;
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach (Component c in components)
            {
                if (c is Transform) continue;
                // MemberwiseClone copies every field, private and non-serialized ones included. A
                // list or array field ends up as the same instance as the original's. Unity's
                // Instantiate copies only serialized fields and builds new collections.
                Component cc = (Component)c.ShallowCopy();
                cc.ResetForClone(copy);
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in transform.children.ToList()) child.gameObject.CloneTree(copy.transform, map);
            return copy;
        }
    }

    public class Component : Object
    {
        GameObject owner;
        internal bool awoken, started;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }
        internal void Attach(GameObject g) => owner = g;
        internal void ResetForClone(GameObject g) { owner = g; awoken = false; started = false; destroyed = false; }
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool enabledField = true;
        public bool enabled
        {
            get => enabledField;
            set
            {
                if (value == enabledField) return;
                enabledField = value;
                if (gameObject != null && gameObject.activeInHierarchy && awoken)
                {
                    if (value) Engine.Call(this, "OnEnable"); else Engine.Call(this, "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            // The coroutine starts and runs its first step even on an inactive object, which
            // Engine.Step then drops on the next frame. Unity refuses to start it and logs an
            // error.
            var co = new Coroutine(this, routine);
            Engine.coroutines.Add(co);
            co.Step();
            return co;
        }
        public void StopCoroutine(IEnumerator routine)
        {
            if (routine == null) return;
            foreach (Coroutine c in Engine.coroutines) if (c.owner == this && c.root == routine) c.done = true;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines() => Engine.StopCoroutinesOf(this);
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentField;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent { get => parentField; set => SetParent(value, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position, worldAngles = eulerAngles;
            parentField?.children.Remove(this);
            parentField = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = world; eulerAngles = worldAngles; }
        }

        /// <summary>Positions compose by translation only: a parent's scale and rotation don't move its children.</summary>
        public Vector3 position
        {
            get => parentField == null ? localPosition : parentField.position + localPosition;
            set => localPosition = parentField == null ? value : value - parentField.position;
        }
        public Vector3 eulerAngles
        {
            get => parentField == null ? localEulerAngles : parentField.eulerAngles + localEulerAngles;
            set => localEulerAngles = parentField == null ? value : value - parentField.eulerAngles;
        }
        public Vector3 lossyScale => parentField == null ? localScale : Scale(parentField.lossyScale, localScale);
        static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        public Transform GetChild(int i) => children[i];
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform { }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running coroutine: a stack of iterators, so a yielded IEnumerator runs nested.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        float resumeAt = float.NegativeInfinity;
        object waitingOn;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; root = routine; stack.Push(routine); }

        internal bool Ready()
        {
            if (done) return false;
            if (waitingOn is Coroutine c) { if (!c.done) return false; waitingOn = null; }
            if (waitingOn is AsyncOperation op) { if (!op.isDone) return false; waitingOn = null; }
            return Time.time >= resumeAt;
        }

        internal void Step()
        {
            resumeAt = float.NegativeInfinity;
            while (!done && stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { done = true; Engine.Report(e, owner); return; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                else if (y is Coroutine || y is AsyncOperation) waitingOn = y;
                return;
            }
            done = true;
        }
    }
}
