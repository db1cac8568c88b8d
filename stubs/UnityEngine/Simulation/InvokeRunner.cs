// Part of the engine stand-in: MonoBehaviour.Invoke, in scaled time.
using System.Collections.Generic;

namespace UnityEngine.Simulation
{
    public sealed class InvokeRunner
    {
        sealed class Pending { public MonoBehaviour owner; public string method; public float due; public float repeat; }
        readonly List<Pending> pending = new List<Pending>();

        public void Add(MonoBehaviour owner, string method, float delay, float repeat)
        {
            pending.Add(new Pending { owner = owner, method = method, due = Time.time + delay, repeat = repeat });
        }
        public void Cancel(MonoBehaviour owner, string method)
        {
            pending.RemoveAll(p => ReferenceEquals(p.owner, owner) && (method == null || p.method == method));
        }
        public void Clear() { pending.Clear(); }

        public void Run()
        {
            foreach (Pending p in pending.ToArray())
            {
                if (!p.owner) { pending.Remove(p); continue; }
                if (Time.time < p.due || !pending.Contains(p)) continue;
                if (p.repeat > 0f) p.due += p.repeat; else pending.Remove(p);
                if (!Messages.Send(p.owner, p.method, null, true))
                    Debug.LogError("Trying to Invoke method: " + p.owner.GetType().Name + "." + p.method + " couldn't be called.");
            }
        }
    }
}
