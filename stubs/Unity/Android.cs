// Stand-in for Unity's Android bridge: no Java runs; every call is recorded and answers an object that keeps its class, method and arguments.
using System.Collections.Generic;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject
    {
        public static readonly List<AndroidJavaObject> Calls = new List<AndroidJavaObject>();

        public string ClassName { get; private set; }
        public string Method { get; private set; }
        public object[] Args { get; private set; }
        public AndroidJavaObject Target { get; private set; }

        public AndroidJavaObject(string className, params object[] args) { ClassName = className; Args = args; }

        protected AndroidJavaObject Record(string method, object[] args)
        {
            var result = new AndroidJavaObject(ClassName) { Method = method, Args = args, Target = this };
            lock (Calls) Calls.Add(result);
            return result;
        }

        public void Call(string method, params object[] args)
        {
            Record(method, args);
            // runOnUiThread runs the runnable at once, on the calling thread, before Call returns.
            // On Android, Unity posts it to the Java UI thread.
            foreach (var a in args) if (a is AndroidJavaRunnable run && method == "runOnUiThread") run();
        }

        public T Call<T>(string method, params object[] args) where T : AndroidJavaObject { return (T)Record(method, args); }
        public T CallStatic<T>(string method, params object[] args) where T : AndroidJavaObject { return (T)Record(method, args); }
        public T GetStatic<T>(string field) where T : AndroidJavaObject { return (T)Record(field, new object[0]); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
