// Stand-in for Unity's Animator: keeps its parameters (triggers, bools, floats) and the name of the
// state last played; no clip plays and no animation event fires.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public struct AnimatorStateInfo
    {
        internal string m_Name;     // the full path, "Layer.State"

        public bool IsName(string name) { return name == m_Name || name == ShortName(m_Name); }
        public int fullPathHash { get { return Animator.StringToHash(m_Name ?? ""); } }
        public int nameHash { get { return fullPathHash; } }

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

        public float speed
        {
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
        public void SetBool(string name, bool value) { Set(name, 0, AnimatorControllerParameterType.Bool, value ? 1f : 0f); }
        public bool GetBool(string name) { return Get(name, 0) != 0f; }
        public float GetFloat(string name) { return Get(name, 0); }

        float CurrentTime() { return m_StateTime + (Time.time - m_StateClock) * m_Speed; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { m_Name = m_State };
        }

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
