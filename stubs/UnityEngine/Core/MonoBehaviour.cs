// Stand-in for Unity's MonoBehaviour: coroutines and Invoke, run by the simulated player loop
// (UnityEngine.Simulation.Engine).
using System.Collections;
using UnityEngine.Simulation;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.Coroutines.Start(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = Messages.Call(this, methodName, value) as IEnumerator;
            if (routine == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Engine.Coroutines.Start(this, routine, methodName);
        }
        public void StopCoroutine(IEnumerator routine) { Engine.Coroutines.Stop(this, routine); }
        public void StopCoroutine(Coroutine routine) { Engine.Coroutines.Stop(this, routine); }
        public void StopCoroutine(string methodName) { Engine.Coroutines.Stop(this, methodName); }
        public void StopAllCoroutines() { Engine.Coroutines.StopAll(this); }

        public void Invoke(string methodName, float time) { Engine.Invokes.Add(this, methodName, time, -1f); }

        public static void print(object message) { Debug.Log(message); }
    }
}
