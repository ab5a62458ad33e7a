// Stand-in for Unity's Android bridge (AndroidJavaObject/Class/Proxy): no Java VM here, calls answer default values.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }

        public void Call(string methodName, params object[] args) { }

        public T Call<T>(string methodName, params object[] args) { return Default<T>(); }

        public T CallStatic<T>(string methodName, params object[] args) { return Default<T>(); }

        public T GetStatic<T>(string fieldName) { return Default<T>(); }

        public void Dispose() { }

        // Java objects come back as inert objects so call chains go on; everything else is default.
        static T Default<T>()
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("java.lang.Object") : default(T);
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
    }
}
