// Stand-in for the Unity engine: AndroidJavaObject, resolving Java class names to stand-in classes registered here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    /// <summary>Calls go by name (and argument count) to the public methods of the stand-in class of that Java name.</summary>
    public class AndroidJavaObject : IDisposable
    {
        static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>
        {
            ["mobi.seldatra.pushutils.gcm"] = typeof(PushUtilsGcm),
        };

        /// <summary>Makes a Java class name resolve to a stand-in type.</summary>
        public static void RegisterClass(string className, Type standIn) => classes[className] = standIn;

        readonly Type type;
        readonly object instance;

        public AndroidJavaObject(string className, params object[] args)
        {
            if (!classes.TryGetValue(className, out type)) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            if (!type.IsAbstract) instance = Activator.CreateInstance(type, args);
        }

        object Call(bool isStatic, string methodName, object[] args)
        {
            args = args ?? new object[0];
            MethodInfo m = type.GetMethods(BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance))
                .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
            if (m == null) throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
            try { return m.Invoke(isStatic ? null : instance, args); }
            catch (TargetInvocationException e) { throw new AndroidJavaException(e.InnerException.Message); }
        }

        public T CallStatic<T>(string methodName, params object[] args) => (T)Call(true, methodName, args);
        public void CallStatic(string methodName, params object[] args) => Call(true, methodName, args);
        public T Call<T>(string methodName, params object[] args) => (T)Call(false, methodName, args);
        public void Call(string methodName, params object[] args) => Call(false, methodName, args);
        public void Dispose() { }
    }

    /// <summary>The push plugin: registration answers a token made from the project id.</summary>
    static class PushUtilsGcm
    {
        public static string registerGCM(string projectId) => "token-" + projectId;
    }
}
