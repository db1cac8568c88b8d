// Part of the engine stand-in: finds a script's message methods by name, at any access level, and
// calls them as Unity does (an exception is logged and the frame goes on; an IEnumerator result runs
// as a coroutine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine.Simulation
{
    public static class Messages
    {
        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Methods of that name, most derived type first, from the script's class down to MonoBehaviour.
        public static MethodInfo[] Find(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!cache.TryGetValue(type, out byName)) cache[type] = byName = new Dictionary<string, MethodInfo[]>();
            MethodInfo[] found;
            if (byName.TryGetValue(name, out found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Flags))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
            found = list.ToArray();
            byName[name] = found;
            return found;
        }

        // Calls the message; returns whether the script has it.
        public static bool Send(MonoBehaviour target, string name, object value, bool runCoroutine)
        {
            MethodInfo[] methods = Find(target.GetType(), name);
            if (methods.Length == 0) return false;
            MethodInfo m = Pick(methods, value);
            object result = Invoke(target, m, value);
            IEnumerator routine = result as IEnumerator;
            if (routine != null && runCoroutine && target) Engine.Coroutines.Start(target, routine, name);
            return true;
        }

        // Calls the method and returns what it returns (null where it is missing or throws).
        public static object Call(MonoBehaviour target, string name, object value)
        {
            MethodInfo[] methods = Find(target.GetType(), name);
            if (methods.Length == 0) return null;
            return Invoke(target, Pick(methods, value), value);
        }

        static MethodInfo Pick(MethodInfo[] methods, object value)
        {
            foreach (MethodInfo m in methods)
                if ((m.GetParameters().Length == 1) == (value != null)) return m;
            return methods[0];
        }

        static object Invoke(object target, MethodInfo m, object value)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? new object[0] : new[] { Convert(value, ps[0].ParameterType) };
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        // A string argument (the host's command line) is read as the parameter's type.
        static object Convert(object value, Type type)
        {
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            string s = value as string;
            if (s == null || type == typeof(string) || type == typeof(object)) return value;
            // An object that a button hands over (set in the inspector) is named by its object.
            if (type == typeof(GameObject)) return GameObject.Find(s);
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject g = GameObject.Find(s);
                return g != null ? g.GetComponent(type) : null;
            }
            if (type.IsEnum) return Enum.Parse(type, s, true);
            return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
        }
    }
}
