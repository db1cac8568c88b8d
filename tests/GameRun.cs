// Test helper: a fresh start of the game through the host's scenes, with its own data folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Simulation;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public sealed class GameRun : IDisposable
    {
        public readonly List<string> Log = new List<string>();
        public readonly string DataPath;

        public GameRun() : this(null) { }

        // Starts the game; with dataPath, on the saved data of an earlier run.
        public GameRun(string dataPath)
        {
            DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
            Engine.Reset();
            ResetStatics(typeof(GameManager).Assembly, typeof(AudioController).Assembly);
            Application.logMessageReceived += OnLog;
            Host.Program.Start(true);
        }

        // A new process starts with the game's and the plug-ins' static fields at their initial values:
        // the first run records them, each later run puts them back.
        static Dictionary<FieldInfo, object> initialStatics;

        static void ResetStatics(params Assembly[] assemblies)
        {
            if (initialStatics != null)
            {
                foreach (var kv in initialStatics) Restore(kv.Key, kv.Value);
                return;
            }
            initialStatics = new Dictionary<FieldInfo, object>();
            foreach (Assembly assembly in assemblies)
                foreach (Type t in assembly.GetTypes())
                {
                    if (t.ContainsGenericParameters) continue;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral) initialStatics[f] = Copy(f.GetValue(null));
                }
        }

        static void Restore(FieldInfo f, object initial)
        {
            if (!f.IsInitOnly) { f.SetValue(null, Copy(initial)); return; }
            IList list = f.GetValue(null) as IList;
            if (list != null && !(list is Array)) { list.Clear(); foreach (object item in (IList)initial) list.Add(item); }
            IDictionary map = f.GetValue(null) as IDictionary;
            if (map != null) { map.Clear(); foreach (DictionaryEntry e in (IDictionary)initial) map.Add(e.Key, e.Value); }
        }

        // Collections are copied and other objects made anew, so that what a run changes in them is not
        // kept; strings, values, delegates and engine objects stay as they are.
        static object Copy(object value)
        {
            if (value == null || value is string || value is Delegate || value is UnityEngine.Object || value.GetType().IsValueType) return value;
            IList list = value as IList;
            if (list != null && !(list is Array))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(item);
                return copy;
            }
            IDictionary map = value as IDictionary;
            if (map != null)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(value.GetType());
                foreach (DictionaryEntry e in map) copy.Add(e.Key, e.Value);
                return copy;
            }
            if (value is Array) return ((Array)value).Clone();
            try { return Activator.CreateInstance(value.GetType(), true); }
            catch (MissingMethodException) { return value; }
        }

        void OnLog(string condition, string stackTrace, LogType type) { Log.Add(type + ": " + condition); }

        public void Do(string command) { Host.Program.Execute(command); }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            Engine.Quit();
            Host.Services.Stop();
        }
    }
}
