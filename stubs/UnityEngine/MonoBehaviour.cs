// Stand-in for Unity's Component, Behaviour and MonoBehaviour: lifecycle messages found by name, coroutines, Invoke, yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Lifecycle calls reach a script as named messages: Behaviour.UpdateState runs Awake once and
    /// OnEnable or OnDisable as activity changes, MonoBehaviour turns these into Messages.Send
    /// calls that find a method by name through reflection and cache it, and coroutines and Invoke
    /// calls are queued on EngineHost for its frame steps.
    /// </summary>
    public class Component : Object
    {
        internal GameObject _go;

        public GameObject gameObject => _go;
        public Transform transform => _go?._transform;
        public string tag { get => _go.tag; set => _go.tag = value; }
        public bool CompareTag(string t) => _go.CompareTag(t);

        public T GetComponent<T>() => _go.GetComponent<T>();
        public Component GetComponent(Type type) => _go.GetComponent(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => _go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => _go.GetComponentInParent<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => _go.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal bool awoken, running, started;

        /// <summary>Update runs only while enabled; changing it runs OnEnable / OnDisable.</summary>
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (_go != null && _go.activeState && EngineHost.suspend == 0) UpdateState(true);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && _go != null && _go.activeInHierarchy;

        /// <summary>Brings the behaviour in line with its object's active state (Awake once, OnEnable, OnDisable).</summary>
        internal void UpdateState(bool goActive)
        {
            if (destroyed || dying) return;
            if (goActive && !awoken)
            {
                awoken = true;
                OnAwake();
            }
            bool run = goActive && _go.activeState && m_Enabled && !destroyed && !dying;
            if (run && !running) { running = true; OnEnabled(); }
            else if (!run && running) { running = false; OnDisabled(); }
        }

        internal virtual void OnAwake() { }
        internal virtual void OnEnabled() { }
        internal virtual void OnDisabled() { }
        internal virtual void OnDestroyed() { }
        internal virtual void OnStart() { }
        internal virtual void OnUpdate() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal override void OnAwake() => Messages.Send(this, "Awake", null, false);
        internal override void OnEnabled() => Messages.Send(this, "OnEnable", null, false);
        internal override void OnDisabled() => Messages.Send(this, "OnDisable", null, false);
        internal override void OnDestroyed() => Messages.Send(this, "OnDestroy", null, false);
        internal override void OnUpdate() => Messages.Send(this, "Update", null, false);
        internal override void OnStart()
        {
            if (Messages.Send(this, "Start", null, false) is IEnumerator routine) StartCoroutine(routine);
        }

        public static void print(object message) => Debug.Log(message);

        // ---- coroutines --------------------------------------------------------------------
        /// <summary>Runs the routine to its first yield now; the rest follows the frame steps.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (_go == null || !_go.activeInHierarchy || destroyed)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this };
            c.stack.Push(routine);
            EngineHost.coroutines.Add(c);
            EngineHost.Advance(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this) routine.done = true;
        }

        public void StopAllCoroutines() => EngineHost.StopCoroutines(this);

        // ---- Invoke ------------------------------------------------------------------------
        /// <summary>Calls the method after <paramref name="time"/> seconds of game time (skipped if destroyed).</summary>
        public void Invoke(string methodName, float time)
            => EngineHost.invokes.Add(new EngineHost.PendingInvoke { target = this, method = methodName, due = Time.t + time });

        public void CancelInvoke() => EngineHost.invokes.RemoveAll(i => i.target == this);
        public void CancelInvoke(string methodName) => EngineHost.invokes.RemoveAll(i => i.target == this && i.method == methodName);
    }

    /// <summary>Finds and calls message methods by name: the most derived declaration, any visibility.</summary>
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string, bool, Type), MethodInfo> Cache = new Dictionary<(Type, string, bool, Type), MethodInfo>();

        /// <summary>With an argument: a one-parameter method that accepts it, else a parameterless one.
        /// Without: a parameterless method (or one whose only parameter is optional).</summary>
        internal static MethodInfo Find(Type type, string name, bool hasArg, Type argType)
        {
            var key = (type, name, hasArg, argType);
            if (Cache.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                MethodInfo zero = null, one = null;
                foreach (var m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0) zero ??= m;
                    else if (ps.Length == 1 && (hasArg ? Accepts(ps[0].ParameterType, argType) : ps[0].HasDefaultValue)) one ??= m;
                }
                found = hasArg ? one ?? zero : zero ?? one;
                if (found != null) break;
            }
            return Cache[key] = found;
        }

        static bool Accepts(Type p, Type arg)
            => arg == null ? !p.IsValueType || Nullable.GetUnderlyingType(p) != null : p.IsAssignableFrom(arg);

        internal static object Call(object target, MethodInfo m, object arg)
        {
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) };
            try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { EngineHost.LogException(e); return null; }
        }

        internal static object Send(MonoBehaviour mb, string name, object arg, bool hasArg)
        {
            var m = Find(mb.GetType(), name, hasArg, arg?.GetType());
            return m == null ? null : Call(mb, m, arg);
        }
    }

    // ---- yield instructions ----------------------------------------------------------------
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object wait;       // what the routine waits on
        internal int frame;         // not resumed before this frame
        internal double until;      // WaitForSeconds: game time to reach
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// Unlike Unity's WaitUntil, this is not a CustomYieldInstruction or IEnumerator and has no
    /// keepWaiting; it only holds the predicate.
    /// </summary>
    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }
}
