// Stand-in for Unity's Android bridge (AndroidJavaObject/Class/Proxy): no Java VM here, calls answer default values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        // Added for the host: every call made, as "class.method(args)", printed since nothing else shows them,
        // and the proxies handed to the Java side, which the host calls as Java would.
        public static readonly List<string> calls = new List<string>();
        public static readonly List<AndroidJavaProxy> proxies = new List<AndroidJavaProxy>();
        readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args) { Record(methodName, args); }

        public T Call<T>(string methodName, params object[] args) { return Record<T>(methodName, args); }

        public T CallStatic<T>(string methodName, params object[] args) { return Record<T>(methodName, args); }

        public T GetStatic<T>(string fieldName) { return Default<T>(); }

        public void Dispose() { }

        public override string ToString() { return className; }

        T Record<T>(string methodName, object[] args)
        {
            Record(methodName, args);
            return Default<T>();
        }

        void Record(string methodName, object[] args)
        {
            string call = className + "." + methodName + "(" + string.Join(",", args) + ")";
            lock (calls) calls.Add(call);
            lock (proxies) proxies.AddRange(args.OfType<AndroidJavaProxy>());
            Console.WriteLine("Android: " + call);
        }

        // Java objects come back as inert objects of the same class (as getInstance gives) so call chains go on;
        // everything else is default.
        T Default<T>()
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className) : default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class AndroidJavaProxy
    {
        public readonly AndroidJavaClass javaInterface;

        public AndroidJavaProxy(string javaInterface) { this.javaInterface = new AndroidJavaClass(javaInterface); }

        // What the Java side calls: the C# method of that name.
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            GetType().GetMethod(methodName).Invoke(this, args);
            return null;
        }
    }
}
