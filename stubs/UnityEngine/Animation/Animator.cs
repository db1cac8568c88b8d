// Stand-in for Unity's Animator: keeps its parameters (triggers, bools, floats); no state is played,
// no clip plays and no animation event fires.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    // The current state: none, so its name is empty.
    public struct AnimatorStateInfo
    {
        public bool IsName(string name) { return name == ""; }
        public int fullPathHash { get { return Animator.StringToHash(""); } }
        public int nameHash { get { return fullPathHash; } }
    }

    public class Animator : Behaviour
    {
        struct Parameter
        {
            public string name;
            public int hash;
            public float value;
        }

        List<Parameter> m_Parameters = new List<Parameter>();

        public float speed { set { } }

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

        void Set(string name, int hash, float value)
        {
            int i = Find(name, hash);
            Parameter p = i >= 0 ? m_Parameters[i] : new Parameter { name = name, hash = name != null ? StringToHash(name) : hash };
            p.value = value;
            if (i >= 0) m_Parameters[i] = p; else m_Parameters.Add(p);
        }

        float Get(string name, int hash)
        {
            int i = Find(name, hash);
            return i >= 0 ? m_Parameters[i].value : 0f;
        }

        public void SetTrigger(string name) { Set(name, 0, 1f); }
        public void SetBool(string name, bool value) { Set(name, 0, value ? 1f : 0f); }
        public bool GetBool(string name) { return Get(name, 0) != 0f; }
        public float GetFloat(string name) { return Get(name, 0); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }

        // Back to the start: parameters cleared.
        public void Rebind()
        {
            m_Parameters.Clear();
        }
    }
}
