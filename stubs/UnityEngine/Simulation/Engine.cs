// The engine stand-in's player loop, for the host program that does Unity's part: the scenes the
// host registers, the objects alive in them, the script messages called in Unity's order, simulated
// time in fixed steps, Destroy at the end of the frame, scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Simulation
{
    public static class Engine
    {
        // One simulated frame, in seconds of unscaled time.
        public const float FrameSeconds = 0.02f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<Action> nextFrame = new List<Action>();
        static readonly List<Component> deferred = new List<Component>();
        static int deferDepth;
        static int pendingScene = -1;
        static AsyncOperation pendingOperation;

        public static readonly CoroutineRunner Coroutines = new CoroutineRunner();
        public static readonly InvokeRunner Invokes = new InvokeRunner();

        // As in Unity, an exception that a script leaves unhandled on another thread (a socket's
        // callback) is logged and the game goes on.
        static Engine()
        {
            try { System.Runtime.ExceptionServices.ExceptionHandling.SetUnhandledExceptionHandler(e => { Debug.LogException(e); return true; }); }
            catch (InvalidOperationException) { }
        }

        // Called each fixed step by the physics stand-in.
        public static event Action PhysicsStep;

        public static bool CreatingAssets { get; private set; }
        public static bool QuitRequested { get; internal set; }
        public static int LoadedScene { get; private set; } = -1;

        // Registers the builder of a scene: it creates the scene's objects and sets their fields.
        public static void RegisterScene(int index, string name, Action build)
        {
            scenes[index] = new KeyValuePair<string, Action>(name, build);
        }

        // Creates templates (prefabs, resources): objects that are not in the scene and never wake.
        public static T CreateAsset<T>(Func<T> create)
        {
            bool was = CreatingAssets;
            CreatingAssets = true;
            try { return create(); }
            finally { CreatingAssets = was; }
        }

        // Clears every object, scene and schedule: a new start (tests call it between runs).
        public static void Reset()
        {
            objects.Clear(); scenes.Clear(); toDestroy.Clear(); nextFrame.Clear(); deferred.Clear();
            deferDepth = 0; pendingScene = -1; pendingOperation = null; LoadedScene = -1; QuitRequested = false;
            Coroutines.Clear(); Invokes.Clear();
            PhysicsStep = null;
            Time.ResetClock();
            Input.Reset();
            Resources.Clear();
            PlayerPrefs.Reload();
        }

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static void Unregister(GameObject go) { objects.Remove(go); }
        public static IEnumerable<GameObject> LiveObjects() { return objects.Where(o => !o.isDestroyed && !o.isAsset).ToArray(); }
        public static IEnumerable<GameObject> AllObjects() { return objects.ToArray(); }

        internal static void NextFrame(Action a) { nextFrame.Add(a); }

        // While deferred (a scene or a clone being built), scripts wake only when it ends.
        public static void BeginDefer() { deferDepth++; }
        public static void EndDefer()
        {
            if (--deferDepth > 0) return;
            Component[] wake = deferred.ToArray();
            deferred.Clear();
            foreach (Component c in wake) WakeIfActive(c);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.gameObject.isAsset) return;
            if (deferDepth > 0) { deferred.Add(c); return; }
            WakeIfActive(c);
        }

        static void WakeIfActive(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.isDestroyed || mb.gameObject.isAsset || !mb.gameObject.activeInHierarchy) return;
            Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Messages.Send(mb, "Awake", null, false);
                if (mb.isDestroyed || !mb.gameObject.activeInHierarchy) return;
            }
            if (mb.enabled) Messages.Send(mb, "OnEnable", null, false);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (go.isAsset) return;
            var behaviours = new List<MonoBehaviour>();
            CollectBehaviours(go, behaviours);
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.isDestroyed) continue;
                if (active)
                {
                    if (deferDepth > 0) { if (!deferred.Contains(mb)) deferred.Add(mb); }
                    else if (mb.gameObject.activeInHierarchy) Wake(mb);
                }
                else
                {
                    if (mb.awoken && mb.enabled) Messages.Send(mb, "OnDisable", null, false);
                    Coroutines.StopAll(mb);
                }
            }
        }

        static void CollectBehaviours(GameObject go, List<MonoBehaviour> into)
        {
            if (!go.activeSelf && into.Count > 0) return;
            into.AddRange(go.components.OfType<MonoBehaviour>());
            foreach (Transform c in go.transform.Children().ToArray()) if (c.gameObject.activeSelf) CollectBehaviours(c.gameObject, into);
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || !mb.awoken || !mb.gameObject.activeInHierarchy) return;
            Messages.Send(mb, enabled ? "OnEnable" : "OnDisable", null, false);
        }

        internal static void ComponentDestroyed(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            if (mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy) Messages.Send(mb, "OnDisable", null, false);
            if (mb.awoken) Messages.Send(mb, "OnDestroy", null, false);
            Coroutines.StopAll(mb);
            Invokes.Cancel(mb, null);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        // Loads a scene now: what is not kept with DontDestroyOnLoad goes, the builder makes the rest.
        public static void LoadScene(int index)
        {
            KeyValuePair<string, Action> scene;
            if (!scenes.TryGetValue(index, out scene))
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings");
                return;
            }
            bool first = LoadedScene < 0;
            foreach (GameObject g in LiveObjects())
                if (g.transform.parent == null && !g.keptOnLoad) g.DestroyNow();
            LoadedScene = index;
            BeginDefer();
            try { scene.Value(); }
            finally { EndDefer(); }
            if (!first) Broadcast("OnLevelWasLoaded", index);
        }

        internal static AsyncOperation RequestScene(int index)
        {
            pendingScene = index;
            pendingOperation = new AsyncOperation();
            return pendingOperation;
        }

        // Sends a message to every live, active script.
        public static void Broadcast(string message, object value)
        {
            foreach (MonoBehaviour mb in ActiveBehaviours()) Messages.Send(mb, message, value, true);
        }

        static List<MonoBehaviour> ActiveBehaviours()
        {
            var list = new List<MonoBehaviour>(objects.Count);
            for (int i = 0; i < objects.Count; i++)
            {
                GameObject g = objects[i];
                if (g.isDestroyed || g.isAsset || !g.activeInHierarchy) continue;
                List<Component> components = g.components;
                for (int j = 0; j < components.Count; j++)
                {
                    MonoBehaviour mb = components[j] as MonoBehaviour;
                    if (mb != null && mb.enabled && mb.awoken && !mb.isDestroyed) list.Add(mb);
                }
            }
            return list;
        }

        static void CallAll(List<MonoBehaviour> list, string message)
        {
            foreach (MonoBehaviour mb in list)
            {
                if (mb.isDestroyed || !mb.started || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                MethodInfoCall(mb, message);
            }
        }

        static void MethodInfoCall(MonoBehaviour mb, string message)
        {
            if (Messages.Find(mb.GetType(), message).Length > 0) Messages.Send(mb, message, null, false);
        }

        static void RunStarts()
        {
            for (int round = 0; round < 10; round++)
            {
                var toStart = ActiveBehaviours().Where(mb => !mb.started).ToList();
                if (toStart.Count == 0) return;
                foreach (MonoBehaviour mb in toStart)
                {
                    if (mb.started || mb.isDestroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                    mb.started = true;
                    Messages.Send(mb, "Start", null, true);
                }
            }
        }

        // Runs one frame.
        public static void Step()
        {
            Time.BeginFrame(FrameSeconds);
            Action[] frameStart = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (Action a in frameStart) a();
            Input.BeginFrame();
            RunStarts();

            // Each frame runs exactly one fixed step (FixedUpdate, then physics, then
            // WaitForFixedUpdate coroutines). In Unity these run zero or more times a frame, as
            // often as the frame's real length needs.
            Time.inFixedStep = true;
            var list = ActiveBehaviours();
            CallAll(list, "FixedUpdate");
            if (PhysicsStep != null) PhysicsStep();
            Coroutines.Resume(CoroutineRunner.Phase.FixedUpdate);
            Time.inFixedStep = false;

            CallAll(ActiveBehaviours(), "Update");
            Coroutines.Resume(CoroutineRunner.Phase.Update);
            Invokes.Run();
            CallAll(ActiveBehaviours(), "LateUpdate");
            Coroutines.Resume(CoroutineRunner.Phase.EndOfFrame);

            foreach (var d in toDestroy.ToArray())
            {
                if (d.Value > Time.time) continue;
                toDestroy.Remove(d);
                if (d.Key) d.Key.DestroyNow();
            }
            // A scene asked for with RequestScene loads whole at the end of the same frame, and
            // its AsyncOperation is done at once; Unity's asynchronous loads go on in the
            // background over later frames.
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                AsyncOperation op = pendingOperation;
                pendingScene = -1;
                LoadScene(index);
                op.isDone = true;
            }
            Input.EndFrame();
        }

        public static void Run(int frames) { for (int i = 0; i < frames && !QuitRequested; i++) Step(); }
        public static void RunSeconds(float seconds) { Run(Mathf.CeilToInt(seconds / FrameSeconds)); }

        // Sends OnApplicationQuit, as Unity does when the player closes.
        public static void Quit()
        {
            Broadcast("OnApplicationQuit", null);
            // Then every object goes, its scripts told OnDisable and OnDestroy, as in Unity.
            foreach (GameObject g in LiveObjects()) if (g.transform.parent == null) g.DestroyNow();
            PlayerPrefs.Save();
        }
    }
}
