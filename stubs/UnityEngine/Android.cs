// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJNI, AndroidJNIHelper): every call goes to the Java-side stand-in.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;
        internal readonly object value;      // the Java object's state (a map, a string, the activity)
        internal readonly bool isClass;
        IntPtr _handle;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            value = JavaSide.Construct(className, args ?? Array.Empty<object>());
            _handle = JavaSide.Register(this);
        }

        /// <summary>A class reference (isClass) or a wrapper of an existing Java-side value.</summary>
        internal AndroidJavaObject(string className, object value, bool isClass)
        {
            this.className = className;
            this.value = value;
            this.isClass = isClass;
            _handle = JavaSide.Register(this);
        }

        public void Call(string methodName, params object[] args) => JavaSide.Call(this, methodName, args ?? Array.Empty<object>());
        public T Call<T>(string methodName, params object[] args) => JavaSide.As<T>(JavaSide.Call(this, methodName, args ?? Array.Empty<object>()));
        public void CallStatic(string methodName, params object[] args) => JavaSide.CallStatic(className, methodName, args ?? Array.Empty<object>());
        public T CallStatic<T>(string methodName, params object[] args)
            => JavaSide.As<T>(JavaSide.CallStatic(className, methodName, args ?? Array.Empty<object>()));
        public T GetStatic<T>(string fieldName) => JavaSide.As<T>(JavaSide.GetStatic(className, fieldName));

        public IntPtr GetRawObject() => _handle;
        public IntPtr GetRawClass() => JavaSide.ClassHandle(className);

        public void Dispose()
        {
            JavaSide.Release(_handle);
            _handle = IntPtr.Zero;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, null, true) { }
    }

#pragma warning disable CS8981 // Unity's own (lower-case) name
    /// <summary>A JNI argument; one field is used, by the parameter's type.</summary>
    public struct jvalue
    {
        public bool z;
        public sbyte b;
        public char c;
        public short s;
        public int i;
        public long j;
        public float f;
        public double d;
        public IntPtr l;
    }
#pragma warning restore CS8981

    public static class AndroidJNIHelper
    {
        /// <summary>
        /// isStatic is ignored here and the lookup goes to JavaSide by name and signature; in Unity
        /// it chooses between an instance and a static method lookup.
        /// </summary>
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature = "", bool isStatic = false)
            => JavaSide.MethodId(javaClass, methodName, signature);

        public static jvalue[] CreateJNIArgArray(object[] args)
        {
            var result = new jvalue[args.Length];
            for (int n = 0; n < args.Length; n++)
            {
                // An argument of any other type, null included, leaves its jvalue all zero here;
                // Unity also converts arrays and proxies and throws on an argument type it cannot
                // pass.
                switch (args[n])
                {
                    case bool v: result[n].z = v; break;
                    case sbyte v: result[n].b = v; break;
                    case char v: result[n].c = v; break;
                    case short v: result[n].s = v; break;
                    case int v: result[n].i = v; break;
                    case long v: result[n].j = v; break;
                    case float v: result[n].f = v; break;
                    case double v: result[n].d = v; break;
                    case string v: result[n].l = new AndroidJavaObject("java.lang.String", v).GetRawObject(); break;
                    case AndroidJavaObject v: result[n].l = v.GetRawObject(); break;
                }
            }
            return result;
        }
    }

    public static class AndroidJNI
    {
        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args) => JavaSide.CallById(obj, methodID, args);
    }
}
