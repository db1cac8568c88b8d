// Stand-in for Unity's Animator: keeps its parameters (triggers, bools, floats, integers) and the
// name of the state last played; no clip plays and no animation event fires. A state's normalized
// time runs from when it was played, as if each clip lasted one second.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        internal string m_Name;     // the full path, "Layer.State"
        internal float m_NormalizedTime;
        internal float m_Speed;

        public bool IsName(string name) { return name == m_Name || name == ShortName(m_Name); }
        public int fullPathHash { get { return Animator.StringToHash(m_Name ?? ""); } }
        public int nameHash { get { return fullPathHash; } }
        public int shortNameHash { get { return Animator.StringToHash(ShortName(m_Name)); } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return 1f; } }
        public float speed { get { return m_Speed; } }
        public bool loop { get { return false; } }
        public bool IsTag(string tag) { return false; }

        static string ShortName(string path)
        {
            if (path == null) return "";
            int dot = path.LastIndexOf('.');
            return dot < 0 ? path : path.Substring(dot + 1);
        }
    }

    public class Animator : Behaviour
    {
        struct Parameter
        {
            public string name;
            public int hash;
            public AnimatorControllerParameterType type;
            public float value;
        }

        List<Parameter> m_Parameters = new List<Parameter>();
        string m_State = "";
        float m_StateTime;      // normalized time at m_StateClock
        float m_StateClock;
        float m_Speed = 1f;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool applyRootMotion { get; set; }
        public bool isInitialized { get { return true; } }

        public float speed
        {
            get { return m_Speed; }
            set { m_StateTime = CurrentTime(); m_StateClock = Time.time; m_Speed = value; }
        }

        // Unity's hash of a state or parameter name (a CRC-32 of its text).
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return (int)~crc;
        }

        int Find(string name, int hash)
        {
            for (int i = 0; i < m_Parameters.Count; i++)
                if (name != null ? m_Parameters[i].name == name : m_Parameters[i].hash == hash) return i;
            return -1;
        }

        void Set(string name, int hash, AnimatorControllerParameterType type, float value)
        {
            int i = Find(name, hash);
            Parameter p = i >= 0 ? m_Parameters[i] : new Parameter { name = name, hash = name != null ? StringToHash(name) : hash, type = type };
            p.value = value;
            if (i >= 0) m_Parameters[i] = p; else m_Parameters.Add(p);
        }

        float Get(string name, int hash)
        {
            int i = Find(name, hash);
            return i >= 0 ? m_Parameters[i].value : 0f;
        }

        public void SetTrigger(string name) { Set(name, 0, AnimatorControllerParameterType.Trigger, 1f); }
        public void SetTrigger(int id) { Set(null, id, AnimatorControllerParameterType.Trigger, 1f); }
        public void ResetTrigger(string name) { Set(name, 0, AnimatorControllerParameterType.Trigger, 0f); }
        public void ResetTrigger(int id) { Set(null, id, AnimatorControllerParameterType.Trigger, 0f); }
        public void SetBool(string name, bool value) { Set(name, 0, AnimatorControllerParameterType.Bool, value ? 1f : 0f); }
        public void SetBool(int id, bool value) { Set(null, id, AnimatorControllerParameterType.Bool, value ? 1f : 0f); }
        public bool GetBool(string name) { return Get(name, 0) != 0f; }
        public bool GetBool(int id) { return Get(null, id) != 0f; }
        public void SetFloat(string name, float value) { Set(name, 0, AnimatorControllerParameterType.Float, value); }
        public void SetFloat(int id, float value) { Set(null, id, AnimatorControllerParameterType.Float, value); }
        public float GetFloat(string name) { return Get(name, 0); }
        public float GetFloat(int id) { return Get(null, id); }
        public void SetInteger(string name, int value) { Set(name, 0, AnimatorControllerParameterType.Int, value); }
        public void SetInteger(int id, int value) { Set(null, id, AnimatorControllerParameterType.Int, value); }
        public int GetInteger(string name) { return (int)Get(name, 0); }
        public int GetInteger(int id) { return (int)Get(null, id); }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            string path = stateName ?? "";
            if (path.IndexOf('.') < 0) path = "Base Layer." + path;
            bool same = path == m_State;
            m_State = path;
            m_StateTime = float.IsNegativeInfinity(normalizedTime) ? (same ? CurrentTime() : 0f) : normalizedTime;
            m_StateClock = Time.time;
        }
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName, -1, float.NegativeInfinity); }
        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }

        float CurrentTime() { return m_StateTime + (Time.time - m_StateClock) * m_Speed; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { m_Name = m_State, m_NormalizedTime = CurrentTime(), m_Speed = m_Speed };
        }
        public bool IsInTransition(int layerIndex) { return false; }

        // Back to the start: parameters cleared, no state played.
        public void Rebind()
        {
            m_Parameters.Clear();
            m_State = "";
            m_StateTime = 0f;
            m_StateClock = Time.time;
        }
    }
}
