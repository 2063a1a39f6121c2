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

    /// <summary>CallStatic goes by name (and argument count) to a public static method of the stand-in class of the Java name.</summary>
    public class AndroidJavaObject : IDisposable
    {
        static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>
        {
            ["mobi.seldatra.pushutils.gcm"] = typeof(PushUtilsGcm),
        };

        readonly Type type;

        public AndroidJavaObject(string className, params object[] args)
        {
            if (!classes.TryGetValue(className, out type)) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            args = args ?? new object[0];
            MethodInfo m = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
            if (m == null) throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
            return (T)m.Invoke(null, args);
        }

        public void Dispose() { }
    }

    /// <summary>The push plugin: registration answers a token made from the project id.</summary>
    static class PushUtilsGcm
    {
        public static string registerGCM(string projectId) => "token-" + projectId;
    }
}
