// Stand-in for Unity's Resources: Load returns what the host registered under that path, else a
// blank placeholder (missing art is a blank placeholder).
using System;
using System.Collections.Generic;
using UnityEngine.Simulation;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        // The host registers what Unity's Resources folder held.
        public static void Register(string path, Object asset) { registered[path] = asset; }
        internal static void Clear() { registered.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            Object found;
            if (registered.TryGetValue(path, out found) && type.IsInstanceOfType(found)) return found;
            if (found is GameObject && typeof(Component).IsAssignableFrom(type)) return ((GameObject)found).GetComponent(type);
            // Unity returns null for a path with nothing there; here an Object or GameObject
            // request gets a new blank object, registered so later loads return the same one.
            return Placeholder(path, type);
        }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

        static Object Placeholder(string path, Type type)
        {
            if (type == typeof(Object) || type == typeof(GameObject))
            {
                GameObject blank = Engine.CreateAsset(() => new GameObject(System.IO.Path.GetFileName(path)));
                registered[path] = blank;
                return blank;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return ScriptableObject.CreateInstance(type);
            if (typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(TextAsset)) return null;
            Object o = (Object)Activator.CreateInstance(type, true);
            o.name = System.IO.Path.GetFileName(path);
            return o;
        }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    public class TextAsset : Object
    {
        public TextAsset() { }
    }
}
