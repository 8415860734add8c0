// Stands in for UnityEngine.AndroidJavaObject/AndroidJavaClass: no Java VM here; calls do nothing and return defaults
// ("" for strings, null for objects).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return Default<T>(); }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return Default<T>(); }
        public T Get<T>(string fieldName) { return Default<T>(); }
        public T GetStatic<T>(string fieldName) { return Default<T>(); }
        public void Dispose() { }
        /// <summary>
        /// Calls return defaults here, "" for strings; Unity runs the Java method and returns its
        /// result.
        /// </summary>
        static T Default<T>() { return typeof(T) == typeof(string) ? (T)(object)"" : default(T); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
