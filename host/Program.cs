// Does Unity's part: registers the scenes, loads scene 0, runs frames, and between frames reads
// commands from standard input (see README).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Simulation;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Start();
            string line;
            while (!Engine.QuitRequested && (line = Console.In.ReadLine()) != null)
            {
                try
                {
                    if (!Execute(line)) break;
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
                {
                    Console.WriteLine("[host] not a command: " + line.Trim() + " (" + e.Message + ")");
                }
            }
            Engine.Quit();
            Services.Stop();
            return 0;
        }

        // Starts the servers' stand-ins, registers the scenes, loads the boot scene and runs its first
        // frames. Tests take free ports for the servers.
        public static void Start(bool freePorts = false)
        {
            Services.Start(freePorts);
            Scenes.RegisterAll();
            Console.WriteLine("[host] loading scene " + Scenes.Boot);
            Engine.LoadScene(Scenes.Boot);
            Engine.Run(5);
        }

        // Runs one command line; false on quit.
        public static bool Execute(string line)
        {
            line = line.Trim();
            string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // A name with spaces is quoted: "Toggle - Shake" OnClick
            if (line.StartsWith("\""))
            {
                string[] quoted = line.Substring(1).Split(new[] { '"' }, 2);
                w = new[] { quoted[0] }.Concat(quoted[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).ToArray();
            }
            if (w.Length == 0 || w[0].StartsWith("#")) return true;
            Console.WriteLine("> " + line);
            switch (w[0])
            {
                case "quit":
                    return false;
                case "wait":
                    Engine.RunSeconds(Number(w, 1));
                    return true;
                case "key":
                    InputDriver.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
                    Engine.Run(2);
                    return true;
                case "swipe":
                    Swipe(new Vector2(Number(w, 1), Number(w, 2)), new Vector2(Number(w, 3), Number(w, 4)));
                    return true;
            }
            GameObject target = GameObject.Find(w[0]);
            if (target == null) Debug.LogError("No active object named " + w[0]);
            else if (w.Length < 2) Debug.LogError("Usage: <object> <Method> [argument]");
            else target.SendMessage(w[1], w.Length > 2 ? string.Join(" ", w, 2, w.Length - 2) : null);
            Engine.Run(1);
            return true;
        }

        // Presses at the first point, moves to the second over a few frames and lets go.
        public static void Swipe(Vector2 from, Vector2 to)
        {
            const int steps = 5;
            InputDriver.MouseDown(from);
            Engine.Step();
            for (int i = 1; i <= steps; i++)
            {
                InputDriver.MouseMove(Vector2.Lerp(from, to, i / (float)steps));
                Engine.Step();
            }
            InputDriver.MouseUp(to);
            Engine.Run(2);
        }

        static float Number(string[] w, int i)
        {
            return float.Parse(w[i], CultureInfo.InvariantCulture);
        }
    }
}
