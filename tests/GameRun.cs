// Test helper: a fresh start of the game through the host's scenes, with its own data folder.
using System;
using System.Collections.Generic;
using System.IO;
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
            Application.logMessageReceived += OnLog;
            Host.Program.Start(true);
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
