// Stand-in for Unity's MonoBehaviour: coroutines and Invoke, run by the simulated player loop
// (UnityEngine.Simulation.Engine).
using System.Collections;
using UnityEngine.Simulation;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, startPending;
        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.Coroutines.Start(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = Messages.Call(this, methodName, value) as IEnumerator;
            if (routine == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Engine.Coroutines.Start(this, routine, methodName);
        }
        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
        public void StopCoroutine(IEnumerator routine) { Engine.Coroutines.Stop(this, routine); }
        public void StopCoroutine(Coroutine routine) { Engine.Coroutines.Stop(this, routine); }
        public void StopCoroutine(string methodName) { Engine.Coroutines.Stop(this, methodName); }
        public void StopAllCoroutines() { Engine.Coroutines.StopAll(this); }

        public void Invoke(string methodName, float time) { Engine.Invokes.Add(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.Invokes.Add(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.Invokes.Cancel(this, null); }
        public void CancelInvoke(string methodName) { Engine.Invokes.Cancel(this, methodName); }
        public bool IsInvoking() { return Engine.Invokes.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return Engine.Invokes.IsInvoking(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }
}
