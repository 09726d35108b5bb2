// Stand-in for Unity's AndroidJavaObject and AndroidJavaClass, the bridge to the phone's Java side.
// There is no Java here: a Java class name given to the constructor is looked up among the classes
// of this assembly marked [Phone.JavaClass("java.class.Name")] (stubs/Phone/), and the named
// method, field or constructor of that C# stand-in is called by reflection, matched by name, static
// or not, argument count and argument types. Handles passed as arguments reach the stand-in as the
// objects they wrap; objects returned as AndroidJavaObject are wrapped in a new handle. Only the
// members the game calls: the constructors, Call, Call<T>, CallStatic, CallStatic<T>, GetStatic<T>
// and Dispose. An unknown class or method throws AndroidJavaException, as a missing Java class does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        private static Dictionary<string, Type> classes;

        /// <summary>The stand-in class for the Java class.</summary>
        internal readonly Type type;
        /// <summary>The Java object this handle holds; null for a class handle.</summary>
        internal readonly object instance;
        internal readonly string javaClassName;
        private bool disposed;

        /// <summary>Creates a Java object: the stand-in's constructor taking these arguments.</summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            javaClassName = className;
            type = FindClass(className);
            args = Unwrap(args);
            var ctor = type.GetConstructors().FirstOrDefault(c => Fits(c.GetParameters(), args));
            if (ctor == null)
                throw new AndroidJavaException("java.lang.NoSuchMethodError: no constructor of " + className + " takes " + Describe(args));
            instance = Invoke(() => ctor.Invoke(args));
        }

        /// <summary>A handle on the class alone (AndroidJavaClass).</summary>
        internal AndroidJavaObject(string className, bool classOnly)
        {
            javaClassName = className;
            type = FindClass(className);
        }

        /// <summary>A handle on an object a stand-in returned.</summary>
        internal AndroidJavaObject(object javaObject)
        {
            instance = javaObject;
            type = javaObject.GetType();
            javaClassName = type.GetCustomAttribute<Phone.JavaClassAttribute>()?.Name ?? type.FullName;
        }

        public void Call(string methodName, params object[] args) { CallMethod(methodName, false, args); }
        public T Call<T>(string methodName, params object[] args) { return Convert<T>(CallMethod(methodName, false, args), methodName); }
        public void CallStatic(string methodName, params object[] args) { CallMethod(methodName, true, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Convert<T>(CallMethod(methodName, true, args), methodName); }

        public T GetStatic<T>(string fieldName)
        {
            CheckLive();
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Static;
            var f = type.GetField(fieldName, flags);
            if (f != null) return Convert<T>(f.GetValue(null), fieldName);
            var p = type.GetProperty(fieldName, flags);
            if (p != null && p.GetIndexParameters().Length == 0) return Convert<T>(Invoke(() => p.GetValue(null)), fieldName);
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + javaClassName + "." + fieldName);
        }

        /// <summary>Lets go of the handle; the Java object itself lives on.</summary>
        public void Dispose() { disposed = true; }

        private object CallMethod(string name, bool isStatic, object[] args)
        {
            CheckLive();
            if (!isStatic && instance == null)
                throw new AndroidJavaException("java.lang.NoSuchMethodError: " + javaClassName + "." + name + " called without an object");
            args = Unwrap(args ?? new object[0]);
            var flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            var m = type.GetMethods(flags).FirstOrDefault(x => x.Name == name && Fits(x.GetParameters(), args));
            if (m == null)
                throw new AndroidJavaException("java.lang.NoSuchMethodError: " + (isStatic ? "static " : "") + javaClassName + "." + name + "(" + Describe(args) + ")");
            return Invoke(() => m.Invoke(isStatic ? null : instance, args));
        }

        private void CheckLive()
        {
            if (disposed) throw new ObjectDisposedException("AndroidJavaObject " + javaClassName);
        }

        private static object Invoke(Func<object> f)
        {
            try { return f(); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        private T Convert<T>(object value, string member)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                if (value == null) return default;
                if (value is AndroidJavaObject h) return (T)(object)h;
                return (T)(object)new AndroidJavaObject(value);
            }
            if (value == null)
            {
                if (typeof(T).IsValueType) throw new AndroidJavaException(javaClassName + "." + member + " gave no " + typeof(T).Name);
                return default;
            }
            if (value is T t) return t;
            throw new AndroidJavaException(javaClassName + "." + member + " gives " + value.GetType().Name + ", not " + typeof(T).Name);
        }

        private static object[] Unwrap(object[] args)
        {
            return args.Select(a => a is AndroidJavaObject h ? h.instance : a).ToArray();
        }

        private static bool Fits(ParameterInfo[] ps, object[] args)
        {
            if (ps.Length != args.Length) return false;
            for (int i = 0; i < ps.Length; i++)
            {
                var pt = ps[i].ParameterType;
                if (args[i] == null) { if (pt.IsValueType) return false; }
                else if (!pt.IsInstanceOfType(args[i])) return false;
            }
            return true;
        }

        private static string Describe(object[] args)
        {
            return string.Join(", ", args.Select(a => a == null ? "null" : a.GetType().Name));
        }

        private static Type FindClass(string className)
        {
            if (classes == null)
            {
                var found = new Dictionary<string, Type>();
                foreach (var t in typeof(AndroidJavaObject).Assembly.GetTypes())
                {
                    var a = t.GetCustomAttribute<Phone.JavaClassAttribute>();
                    if (a != null) found[a.Name] = t;
                }
                classes = found;
            }
            if (className != null && classes.TryGetValue(className, out var type)) return type;
            throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }
}
