// Stand-in for the game's Java side on the phone (its ad, tracking and activity classes, java.util.HashMap, java.lang.String): prints what it is asked and answers as the Java side would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    /// <summary>The Java classes the bridge reaches. The game's own classes are matched by their simple name
    /// (AdManager, UmengTrack, TrackHelper); answers come back by UnitySendMessage on the next frame.</summary>
    public static class JavaSide
    {
        /// <summary>
        /// Answers the bridge's Java calls from tables kept here: handles map back to the objects
        /// the bridge holds, class and method ids map back to names, a HashMap is a Dictionary, and
        /// ad calls print a line and post their Unity reply to the next frame.
        /// </summary>
        const string UnityPlayer = "com.unity3d.player.UnityPlayer";
        const string Activity = "com.unity3d.player.UnityPlayerActivity";
        const string HashMap = "java.util.HashMap";
        const string JavaString = "java.lang.String";

        static readonly Dictionary<IntPtr, AndroidJavaObject> Handles = new Dictionary<IntPtr, AndroidJavaObject>();
        static readonly Dictionary<string, IntPtr> Classes = new Dictionary<string, IntPtr>();
        static readonly Dictionary<IntPtr, (string cls, string name, string sig)> Methods = new Dictionary<IntPtr, (string, string, string)>();
        static long _next = 0x1000;

        // ---- handles -----------------------------------------------------------------------
        internal static IntPtr Register(AndroidJavaObject o)
        {
            var h = new IntPtr(++_next);
            Handles[h] = o;
            return h;
        }

        internal static void Release(IntPtr h) => Handles.Remove(h);

        internal static IntPtr ClassHandle(string cls)
        {
            // Every class name gets a handle here, whereas JNI FindClass returns null and raises
            // NoClassDefFoundError for a class that does not exist.
            if (!Classes.TryGetValue(cls, out var h)) Classes[cls] = h = new IntPtr(++_next);
            return h;
        }

        internal static IntPtr MethodId(IntPtr cls, string name, string sig)
        {
            var h = new IntPtr(++_next);
            // Any name and signature gets a fresh id, whereas JNI GetMethodID returns null and
            // raises NoSuchMethodError for a method the class lacks.
            Methods[h] = (Classes.FirstOrDefault(kv => kv.Value == cls).Key, name, sig);
            return h;
        }

        internal static T As<T>(object r)
        {
            if (r == null) return default;
            if (r is T t) return t;
            return (T)Convert.ChangeType(r, typeof(T), CultureInfo.InvariantCulture);
        }

        // ---- calls -------------------------------------------------------------------------
        internal static object Construct(string cls, object[] args)
        {
            switch (cls)
            {
                case HashMap: return new Dictionary<object, object>();
                case JavaString: return args.Length > 0 ? Format(args[0]) : "";
                default: Print("[java] unknown class " + cls); return null;
            }
        }

        internal static object GetStatic(string cls, string field)
        {
            if (cls == UnityPlayer && field == "currentActivity") return new AndroidJavaObject(Activity, null, false);
            Print("[java] unknown field " + cls + "." + field);
            return null;
        }

        internal static object Call(AndroidJavaObject obj, string method, object[] args)
        {
            if (obj.value is Dictionary<object, object> map)
            {
                object key = args.Length > 0 ? Unwrap(args[0]) : null;
                switch (method)
                {
                    case "put":
                        map.TryGetValue(key, out var old);
                        map[key] = args.Length > 1 ? Unwrap(args[1]) : null;
                        return old;
                    case "get": return map.TryGetValue(key, out var v) ? v : null;
                    case "size": return map.Count;
                    case "containsKey": return map.ContainsKey(key);
                }
            }
            if (obj.value is string s && method == "toString") return s;
            if (obj.className == Activity)
            {
                switch (method)
                {
                    case "LoadVideo":
                        Line(obj.className, method, args);
                        EngineHost.Post(() => UnitySendMessage("PlatformAssistant", "OnVideoReady", "true"));
                        return null;
                    case "PlayVideo":
                        Line(obj.className, method, args);
                        EngineHost.Post(() => UnitySendMessage("PlatformAssistant", "OnPlayVideoCallback", ""));
                        return null;
                    case "getVersionName": return "1.0.0";
                }
            }
            // Unknown classes, fields and methods only print a line and give null here, whereas
            // Unity's AndroidJavaObject throws an AndroidJavaException for them.
            return Unknown(obj.className, method);
        }

        internal static object CallStatic(string cls, string method, object[] args)
        {
            if (cls == UnityPlayer && method == "UnitySendMessage" && args.Length == 3)
            {
                UnitySendMessage(Format(args[0]), Format(args[1]), Format(args[2]));
                return null;
            }
            if (cls.StartsWith("java.") || cls.StartsWith("com.unity3d.")) return Unknown(cls, method);
            switch (Simple(cls))
            {
                case "AdManager":
                    switch (method)
                    {
                        case "LoadVideo": case "ShowBanner": case "HideBanner": case "ShowInterstitial":
                            Line(cls, method, args);
                            return null;
                        case "HasVideo": case "HasBanner": return true;
                        case "ShowVideo":
                            Line(cls, method, args);
                            EngineHost.Post(() => UnitySendMessage("AdManager", "OnVideoFinished", ""));
                            return null;
                    }
                    break;
                case "UmengTrack":
                case "TrackHelper":
                    Line(cls, method, args);
                    return null;
            }
            return Unknown(cls, method);
        }

        /// <summary>JNI call by method id; the arguments are read by the signature's parameter types.</summary>
        internal static IntPtr CallById(IntPtr obj, IntPtr methodId, jvalue[] jargs)
        {
            if (!Handles.TryGetValue(obj, out var target) || !Methods.TryGetValue(methodId, out var m))
            {
                Print("[java] bad JNI call");
                return IntPtr.Zero;
            }
            var args = new List<object>();
            string sig = m.sig ?? "";
            int p = sig.IndexOf('(') + 1, n = 0;
            while (p > 0 && p < sig.Length && sig[p] != ')' && n < jargs.Length)
            {
                char k = sig[p];
                while (sig[p] == '[') p++;
                if (sig[p] == 'L') p = sig.IndexOf(';', p);
                p++;
                var jv = jargs[n++];
                args.Add(k switch
                {
                    'Z' => jv.z, 'B' => jv.b, 'C' => jv.c, 'S' => jv.s, 'I' => jv.i, 'J' => jv.j, 'F' => jv.f, 'D' => jv.d,
                    _ => Handles.TryGetValue(jv.l, out var o) ? o : null
                });
            }
            object result = Call(target, m.name, args.ToArray());
            // Every non-null result comes back as a new java.lang.String handle of its formatted
            // text, whatever the signature's return type, whereas JNI returns the object the
            // method gave.
            return result == null ? IntPtr.Zero : new AndroidJavaObject(JavaString, Format(result), false).GetRawObject();
        }

        /// <summary>What the Java side's UnitySendMessage does: find the active object by name and SendMessage to it.</summary>
        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            var go = GameObject.Find(objectName);
            if (go == null)
            {
                Print("[java] UnitySendMessage: no active object named " + objectName);
                return;
            }
            go.SendMessage(methodName, message);
        }

        // ---- output ------------------------------------------------------------------------
        static string Simple(string cls) => cls.Substring(cls.LastIndexOf('.') + 1);

        static object Unwrap(object a) => a is AndroidJavaObject j ? j.value : a;

        static string Format(object a)
        {
            a = Unwrap(a);
            switch (a)
            {
                case null: return "null";
                case bool b: return b ? "true" : "false";
                case Dictionary<object, object> map: return "{" + string.Join(", ", map.Select(kv => Format(kv.Key) + "=" + Format(kv.Value))) + "}";
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                default: return a.ToString();
            }
        }

        static void Line(string cls, string method, object[] args)
            => Print("[java] " + Simple(cls) + "." + method + (args.Length > 0 ? " " + string.Join(" ", args.Select(Format)) : ""));

        static object Unknown(string cls, string method)
        {
            Print("[java] unknown method " + Simple(cls) + "." + method);
            return null;
        }

        static void Print(string line) => EngineHost.Print(line);
    }
}
