// Stand-in for Unity's Instantiate copy (its serialization): copies a GameObject tree, its components and their serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<(Type, bool), FieldInfo[]> FieldCache = new Dictionary<(Type, bool), FieldInfo[]>();

        /// <summary>Copies the original's GameObject tree; returns the copy of the original (GameObject or component).
        /// Awake/OnEnable run once the whole copy exists and is placed.</summary>
        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null) return CloneAsset(original);

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component src, Component dst)>();
            GameObject copy = CopyTree(srcGo, null, map, pairs);
            copy.name = srcGo.name + "(Clone)";
            foreach (var (src, dst) in pairs)
            {
                CopyFields(src, dst, map, IsOdin(src.GetType()), 0);
                if (src is Animator a) ((Animator)dst).bools = new Dictionary<int, bool>(a.bools);
            }

            Transform st = srcGo._transform, t = copy._transform;
            if (parent != null) t.SetParentRaw(parent);
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation ?? Quaternion.identity;
            }
            else if (parent == null || worldSpace)
            {
                t.position = st.position;
                t.rotation = st.rotation;
            }
            EngineHost.Refresh(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parentCopy, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            Transform st = src._transform;
            var go = new GameObject(src.name, st is RectTransform) { tag = src.tag, layer = src.layer };
            go.SetActiveRaw(src.activeSelf);
            Transform dt = go._transform;
            map[src] = go;
            map[st] = dt;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            if (st is RectTransform sr && dt is RectTransform dr) dr.sizeDelta = sr.sizeDelta;
            if (parentCopy != null) dt.SetParentRaw(parentCopy);
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var child in st.children.ToArray()) CopyTree(child.gameObject, dt, map, pairs);
            return go;
        }

        /// <summary>A non-scene object (a Sprite, a clip): a new instance with the serialized fields.</summary>
        static Object CloneAsset(Object original)
        {
            var n = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, n, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance), false, 0);
            n.name = original.name + "(Clone)";
            return n;
        }

        /// <summary>Odin's SerializedMonoBehaviour also carries dictionaries.</summary>
        static bool IsOdin(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.FullName == "Sirenix.OdinInspector.SerializedMonoBehaviour") return true;
            return false;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, bool odin, int depth)
        {
            foreach (var f in Fields(src.GetType(), odin)) f.SetValue(dst, CopyValue(f.GetValue(src), map, odin, depth));
        }

        /// <summary>The fields Unity would serialize: public or [SerializeField], not [NonSerialized] or readonly, of a serializable type.</summary>
        static FieldInfo[] Fields(Type type, bool odin)
        {
            if (FieldCache.TryGetValue((type, odin), out var found)) return found;
            var list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (IsSerializable(f.FieldType, odin)) list.Add(f);
                }
            return FieldCache[(type, odin)] = list.ToArray();
        }

        static bool IsPlainValue(Type t)
            => t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(Vector2) || t == typeof(Vector3)
               || t == typeof(Quaternion) || t == typeof(Color) || t == typeof(Rect);

        static bool IsSerializable(Type t, bool odin)
        {
            if (IsPlainValue(t) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType(), odin);
            if (t.IsGenericType)
            {
                var def = t.GetGenericTypeDefinition();
                var args = t.GetGenericArguments();
                if (def == typeof(List<>)) return IsSerializable(args[0], odin);
                if (def == typeof(Dictionary<,>)) return odin && IsSerializable(args[0], odin) && IsSerializable(args[1], odin);
            }
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, bool odin, int depth)
        {
            // A null nested class, array or list stays null in the copy. Unity's serializer does
            // not keep null in such fields and gives an empty or fresh instance instead.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
            var t = v.GetType();
            if (IsPlainValue(t)) return v;
            if (v is UnityEventBase e) return e.CloneFor(x => (object)x != null && map.TryGetValue(x, out var m) ? m : x);
            if (depth > 10) return null;
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, odin, depth + 1), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) n.Add(CopyValue(x, map, odin, depth + 1));
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var n = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry kv in (IDictionary)v)
                    n[CopyValue(kv.Key, map, odin, depth + 1)] = CopyValue(kv.Value, map, odin, depth + 1);
                return n;
            }
            var copy = RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, map, odin, depth + 1);
            return copy;
        }
    }
}
