// Stand-in for the Unity engine (UnityEngine): AndroidJavaClass, calling public static methods of the
// C# type registered under the Java class name with EngineHost.RegisterJavaClass.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaClass : IDisposable
    {
        readonly string className;
        readonly Type type;

        public AndroidJavaClass(string className)
        {
            this.className = className;
            if (!EngineHost.javaClasses.TryGetValue(className, out type))
                throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        /// <summary>
        /// Methods are matched by name and argument count only, not by a Java signature built from
        /// the argument types as in Unity.
        /// </summary>
        public void CallStatic(string methodName, params object[] args) => Invoke(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args)
        {
            object r = Invoke(methodName, args);
            if (r == null) return default;
            return r is T t ? t : (T)Convert.ChangeType(r, typeof(T));
        }

        object Invoke(string methodName, object[] args)
        {
            foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                if (m.Name != methodName) continue;
                ParameterInfo[] ps = m.GetParameters();
                object[] a = args ?? (ps.Length == 1 ? new object[] { null } : new object[0]);
                if (ps.Length != a.Length) continue;
                var call = new object[a.Length];
                for (int i = 0; i < a.Length; i++)
                    call[i] = a[i] == null || ps[i].ParameterType.IsInstanceOfType(a[i]) ? a[i] : Convert.ChangeType(a[i], ps[i].ParameterType);
                try { return m.Invoke(null, call); }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    throw;
                }
            }
            throw new Exception("java.lang.NoSuchMethodError: no static method " + methodName + " with " + (args?.Length ?? 1) + " arguments in " + className);
        }

        /// <summary>
        /// Does nothing; Unity's Dispose releases the reference to the Java class.
        /// </summary>
        public void Dispose() { }
    }
}
