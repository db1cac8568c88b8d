// Part of the engine stand-in: runs coroutines as Unity does. A coroutine's first step runs when it
// is started; `yield return null` (or a number) waits a frame, WaitForSeconds scaled time,
// WaitForEndOfFrame the frame's end, a Coroutine or IEnumerator until it ends, an AsyncOperation or
// a CustomYieldInstruction (WWW) until it is done.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Simulation
{
    public sealed class CoroutineRunner
    {
        readonly List<Coroutine> running = new List<Coroutine>();

        public Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            var c = new Coroutine { owner = owner, root = routine, methodName = methodName };
            c.stack.Push(routine);
            if (!owner || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner ? owner.name : "null") + "' is inactive!");
                return c;
            }
            running.Add(c);
            Step(c);
            return c;
        }

        public void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in running.ToArray()) if (c.owner == owner && c.root == routine) Finish(c);
        }
        public void Stop(MonoBehaviour owner, Coroutine routine) { if (routine != null) Finish(routine); }
        public void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in running.ToArray()) if (ReferenceEquals(c.owner, owner) && c.methodName == methodName) Finish(c);
        }
        public void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running.ToArray()) if (ReferenceEquals(c.owner, owner)) Finish(c);
        }
        public void Clear() { running.Clear(); }

        void Finish(Coroutine c) { c.done = true; running.Remove(c); }

        // Resumes the coroutines whose wait ends in this phase of the frame.
        public void Resume(Phase phase)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done || !Ready(c, phase)) continue;
                Step(c);
            }
        }

        public enum Phase { Update, FixedUpdate, EndOfFrame }

        static bool Ready(Coroutine c, Phase phase)
        {
            object w = c.waitingFor;
            // WaitForEndOfFrame resumes right after LateUpdate, in a frame where nothing is drawn;
            // Unity resumes it only after every camera and the GUI have rendered the frame.
            if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
            if (w is WaitForFixedUpdate) return phase == Phase.FixedUpdate;
            if (phase != Phase.Update) return false;
            if (w is WaitForSeconds) return Time.time >= c.resumeAt;
            Coroutine inner = w as Coroutine;
            if (inner != null) return inner.done;
            AsyncOperation op = w as AsyncOperation;
            if (op != null) return op.isDone;
            CustomYieldInstruction custom = w as CustomYieldInstruction;
            if (custom != null) return !custom.keepWaiting;
            return c.waitingFor != Pending;
        }

        static readonly object Pending = new object();

        void Step(Coroutine c)
        {
            while (true)
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { Finish(c); return; }
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                IEnumerator nested = y as IEnumerator;
                if (nested != null && !(y is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
                c.waitingFor = y;
                WaitForSeconds wait = y as WaitForSeconds;
                if (wait != null) c.resumeAt = Time.time + wait.seconds;
                // A plain `yield return null` resumes on the next frame's update, not this one's.
                if (!(y is YieldInstruction) && !(y is CustomYieldInstruction)) { c.waitingFor = Pending; Engine.NextFrame(() => { if (c.waitingFor == Pending) c.waitingFor = null; }); }
                return;
            }
        }
    }
}
