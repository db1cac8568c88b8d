// Stand-in for Unity's AndroidJavaClass and AndroidJavaObject: there is no Java here, so calls do
// nothing and return default values (a blank AndroidJavaObject where one is asked for, so that
// chained calls also do nothing), unless the host answers them through
// UnityEngine.Simulation.AndroidJava.Answer.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        internal AndroidJavaObject() { }

        internal string className;

        public void Call(string methodName, params object[] args) { Answer(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Result<T>(Answer(methodName, args)); }
        public void CallStatic(string methodName, params object[] args) { Answer(methodName, args); }
        public T GetStatic<T>(string fieldName) { return Result<T>(Answer(fieldName, new object[0])); }
        public void Dispose() { }

        object Answer(string member, object[] args)
        {
            var answer = Simulation.AndroidJava.Answer;
            return answer == null ? null : answer(className, member, args ?? new object[0]);
        }

        static T Result<T>(object value)
        {
            if (value is T) return (T)value;
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)))
                return (T)(object)(typeof(T) == typeof(AndroidJavaClass) ? new AndroidJavaClass("") : new AndroidJavaObject());
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { this.className = className; }
    }
}

namespace UnityEngine.Simulation
{
    // The host's answers to Android Java calls: (class name, method or field name, arguments) to
    // the value returned; null (no answer) gives the default value.
    public static class AndroidJava
    {
        public static Func<string, string, object[], object> Answer;
    }
}
