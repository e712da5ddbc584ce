// Stand-in for Unity's GameObject: components, activation (Awake/OnEnable/OnDisable down the hierarchy), tags, Find, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform _transform;
        bool _activeSelf = true;
        internal bool activeState;   // the active-in-hierarchy state the components were last told about
        internal bool persistent;    // root kept across scene loads (DontDestroyOnLoad)
        string _tag = "Untagged";
        /// <summary>
        /// Any int is stored here. Unity keeps layers in the range 0 to 31 and logs an error for
        /// other values.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { EngineHost.Refresh(this); }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }

        /// <summary>Creates the object without telling anyone (Instantiate and replacement use it).</summary>
        internal GameObject(string name, bool rectTransform)
        {
            this.name = name;
            _transform = rectTransform ? new RectTransform() : new Transform();
            _transform._go = this;
            components.Add(_transform);
            EngineHost.objects.Add(this);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy
            => !destroyed && _activeSelf && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value || destroyed) return;
            _activeSelf = value;
            EngineHost.Refresh(this);
        }

        internal void SetActiveRaw(bool value) => _activeSelf = value;

        /// <summary>
        /// Any string is accepted here, and null becomes Untagged. Unity throws when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get => _tag; set => _tag = value ?? "Untagged"; }
        public bool CompareTag(string t) => _tag == t;

        // ---- components --------------------------------------------------------------------
        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.components) if (c is T t) list.Add(t);
            foreach (var child in go._transform.children) Collect(child.gameObject, includeInactive, list);
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (var t = _transform; t != null; t = t._parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (destroyed) throw new InvalidOperationException("AddComponent on a destroyed GameObject");
            if (type == typeof(Transform)) return _transform;
            if (type == typeof(RectTransform))
            {
                if (!(_transform is RectTransform)) ReplaceTransform();
                return _transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is Behaviour b && activeState && EngineHost.suspend == 0) b.UpdateState(true);
            return c;
        }

        internal void Attach(Component c)
        {
            c._go = this;
            components.Add(c);
            if (c is Behaviour b) EngineHost.behaviours.Add(b);
        }

        /// <summary>Swaps the Transform for a RectTransform keeping the hierarchy and the local values.</summary>
        void ReplaceTransform()
        {
            var old = _transform;
            var r = new RectTransform { _go = this, _parent = old._parent };
            r.localPosition = old.localPosition;
            r.localRotation = old.localRotation;
            r.localScale = old.localScale;
            r.children.AddRange(old.children);
            foreach (var child in r.children) child._parent = r;
            if (old._parent != null) old._parent.children[old._parent.children.IndexOf(old)] = r;
            components[0] = r;
            _transform = r;
            old.destroyed = true;
        }

        // ---- messages and lookup -----------------------------------------------------------
        /// <summary>Calls the method on every MonoBehaviour of this (active) object that has it.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Messages.Send(mb, methodName, value, value != null);
        }

        /// <summary>The first active GameObject with this name.</summary>
        public static GameObject Find(string name)
        {
            // The name is compared whole, so a '/' has no path meaning. Unity's Find reads it as a
            // hierarchy path.
            foreach (var go in EngineHost.objects)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>
        /// A tag that is not defined just finds nothing here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (var go in EngineHost.objects)
                if (go._tag == tag && go.activeInHierarchy) return go;
            return null;
        }

    }
}
