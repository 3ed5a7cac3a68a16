// Stand-in for Unity's Android JNI bridge: AndroidJavaObject/AndroidJavaClass route calls by reflection to C# classes marked [JavaClass].
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Marks a C# class (in any loaded assembly) that stands in for the Java class of that name, e.g. "java.util.Locale".</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JavaClassAttribute : Attribute
    {
        public readonly string JavaName;

        public JavaClassAttribute(string javaName) { JavaName = javaName; }
    }

    public delegate void AndroidJavaRunnable();

    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message, Exception inner = null) : base(message, inner) { }
    }

    public static class AndroidJNI
    {
        /// <summary>
        /// Both return a fixed 0 without doing anything in this stub; Unity's calls attach the
        /// current thread to the Java VM or detach it.
        /// </summary>
        public static int AttachCurrentThread() => 0;
        public static int DetachCurrentThread() => 0;
    }

    /// <summary>
    /// A Java object: an instance of a [JavaClass] stand-in. Calls go to its public methods by name and argument count
    /// (AndroidJavaObject arguments are passed as the objects they wrap); an object returned as AndroidJavaObject is
    /// wrapped. A missing class or method throws AndroidJavaException, as Java's errors do.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>();
        static int scannedAssemblies;

        internal readonly Type type;
        internal readonly object instance;

        public AndroidJavaObject(string className, params object[] args)
        {
            type = FindClass(className);
            var ctors = type.GetConstructors().Where(c => c.GetParameters().Length == (args ?? new object[0]).Length);
            foreach (var c in ctors)
                if (TryConvert(c.GetParameters(), args, out var converted)) { instance = Run(() => c.Invoke(converted)); return; }
            throw new AndroidJavaException($"java.lang.NoSuchMethodError: no constructor of {className} takes {args?.Length ?? 0} arguments");
        }

        internal AndroidJavaObject(Type type, object instance) { this.type = type; this.instance = instance; }

        public void Call(string methodName, params object[] args) => Invoke(methodName, false, args);
        public T Call<T>(string methodName, params object[] args) => Result<T>(Invoke(methodName, false, args));
        public void CallStatic(string methodName, params object[] args) => Invoke(methodName, true, args);
        public T CallStatic<T>(string methodName, params object[] args) => Result<T>(Invoke(methodName, true, args));

        /// <summary>A static field or property.</summary>
        public T GetStatic<T>(string fieldName)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Static;
            var field = type.GetField(fieldName, flags);
            var property = type.GetProperty(fieldName, flags);
            if (field == null && property == null) throw new AndroidJavaException($"java.lang.NoSuchFieldError: {type.Name}.{fieldName}");
            return Result<T>(field != null ? field.GetValue(null) : property.GetValue(null));
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity's Dispose, which releases the reference to the
        /// Java object.
        /// </summary>
        public void Dispose() { }

        object Invoke(string name, bool isStatic, object[] args)
        {
            args = args ?? new object[0];
            var flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            // Takes the first public method whose name and argument count match and whose
            // parameters accept the arguments. Unity instead looks up the method by a JNI
            // signature built from the arguments' types.
            foreach (var m in type.GetMethods(flags).Where(m => m.Name == name && m.GetParameters().Length == args.Length))
                if (TryConvert(m.GetParameters(), args, out var converted))
                    return Run(() => m.Invoke(isStatic ? null : instance, converted));
            throw new AndroidJavaException($"java.lang.NoSuchMethodError: {type.Name}.{name} with {args.Length} arguments");
        }

        static object Run(Func<object> call)
        {
            try { return call(); }
            catch (TargetInvocationException e) { throw e.InnerException as AndroidJavaException ?? new AndroidJavaException(e.InnerException.Message, e.InnerException); }
        }

        static bool TryConvert(ParameterInfo[] ps, object[] args, out object[] converted)
        {
            converted = new object[ps.Length];
            for (var i = 0; i < ps.Length; i++)
            {
                var arg = args[i] is AndroidJavaObject o ? o.instance : args[i];
                var t = ps[i].ParameterType;
                if (arg == null ? t.IsValueType : !t.IsInstanceOfType(arg) && !(t.IsPrimitive && arg is IConvertible)) return false;
                converted[i] = arg == null || t.IsInstanceOfType(arg) ? arg : Convert.ChangeType(arg, t);
            }
            return true;
        }

        static T Result<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)(value == null ? null : value as AndroidJavaObject ?? new AndroidJavaObject(value.GetType(), value));
            return value == null ? default : value is T t ? t : (T)Convert.ChangeType(value, typeof(T));
        }

        /// <summary>The [JavaClass] type of that name ("a.b.C" or "a/b/C"), looked up across the loaded assemblies.</summary>
        internal static Type FindClass(string className)
        {
            var name = className.Replace('/', '.');
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (!classes.ContainsKey(name) && assemblies.Length != scannedAssemblies)
            {
                scannedAssemblies = assemblies.Length;
                var self = typeof(JavaClassAttribute).Assembly;
                foreach (var a in assemblies.Where(a => a == self || a.GetReferencedAssemblies().Any(r => r.Name == self.GetName().Name)))
                    foreach (var t in a.GetTypes())
                        if (t.GetCustomAttribute<JavaClassAttribute>() is JavaClassAttribute attr) classes[attr.JavaName] = t;
            }
            return classes.TryGetValue(name, out var found) ? found : throw new AndroidJavaException("java.lang.ClassNotFoundException: " + name);
        }
    }

    /// <summary>A Java class: its static methods and fields.</summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(FindClass(className), null) { }
    }
}
