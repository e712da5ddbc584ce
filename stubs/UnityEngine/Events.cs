// Stand-in for Unity's UnityEvent family (UnityEngine.Events): persistent calls (copied by Instantiate) and runtime listeners (not copied).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal sealed class PersistentCall
        {
            public Object target;
            public string methodName;
        }

        internal List<PersistentCall> persistentCalls = new List<PersistentCall>();
        internal readonly List<Delegate> runtimeCalls = new List<Delegate>();

        /// <summary>The event's argument types (persistent methods take these, or nothing).</summary>
        internal abstract Type[] ArgumentTypes { get; }

        /// <summary>What a scene's inspector wiring does: calls target.methodName (any visibility) on Invoke.</summary>
        public void AddPersistentListener(Object target, string methodName)
        {
            if ((object)target == null || FindMethod(target.GetType(), methodName) == null)
                throw new ArgumentException("No method " + methodName + " with no parameters or the event's parameters on " + target);
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        }

        public int GetPersistentEventCount() => persistentCalls.Count;

        /// <summary>Removes the runtime listeners (the persistent calls stay).</summary>
        public void RemoveAllListeners() => runtimeCalls.Clear();

        MethodInfo FindMethod(Type type, string name)
        {
            var args = ArgumentTypes;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null; t = t.BaseType)
            {
                MethodInfo zero = null;
                foreach (var m in t.GetMethods(flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0) zero ??= m;
                    else if (ps.Length == args.Length && Array.TrueForAll(ps, p => p.ParameterType.IsAssignableFrom(args[p.Position])))
                        return m;
                }
                if (zero != null) return zero;
            }
            return null;
        }

        /// <summary>The persistent calls (skipping destroyed targets); the subclass then calls the runtime listeners.</summary>
        internal void InvokePersistent(object[] args)
        {
            foreach (var pc in persistentCalls.ToArray())
            {
                if (!pc.target) continue;
                var m = FindMethod(pc.target.GetType(), pc.methodName);
                // Persistent methods here get the event's own arguments or none. Unity's inspector
                // can also bind a fixed int, float, string, bool or Object argument to a
                // persistent call, and this stub does not hold one.
                m?.Invoke(pc.target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
            }
        }

        /// <summary>A new event of the same type with the persistent calls, targets remapped (Instantiate).</summary>
        internal UnityEventBase CloneFor(Func<Object, Object> remap)
        {
            var e = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            e.persistentCalls = new List<PersistentCall>();
            foreach (var pc in persistentCalls)
                e.persistentCalls.Add(new PersistentCall { target = remap(pc.target), methodName = pc.methodName });
            return e;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        internal override Type[] ArgumentTypes => Type.EmptyTypes;
        public void AddListener(UnityAction call) => runtimeCalls.Add(call);
        public void RemoveListener(UnityAction call) => runtimeCalls.Remove(call);
        public void Invoke()
        {
            InvokePersistent(null);
            foreach (var d in runtimeCalls.ToArray()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        internal override Type[] ArgumentTypes => new[] { typeof(T0) };
        public void AddListener(UnityAction<T0> call) => runtimeCalls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => runtimeCalls.Remove(call);
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (var d in runtimeCalls.ToArray()) ((UnityAction<T0>)d)(arg0);
        }
    }
}
