// Stand-in for Unity's Keyframe (engine math): real math, no engine.
using System;

namespace UnityEngine
{
    // Which tangents of a key use their weights (otherwise the weight is 1/3, i.e. plain Hermite).
    public enum WeightedMode
    {
        None = 0,
        In = 1,
        Out = 2,
        Both = 3
    }

    // One key of an AnimationCurve: a value at a time, with incoming/outgoing slopes.
    [Serializable]
    public struct Keyframe
    {
        private float m_Time;
        private float m_Value;
        private float m_InTangent;
        private float m_OutTangent;
        private int m_WeightedMode;
        private float m_InWeight;
        private float m_OutWeight;

        public Keyframe(float time, float value)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = 0f;
            m_OutTangent = 0f;
            m_WeightedMode = 0;
            m_InWeight = 1f / 3f;
            m_OutWeight = 1f / 3f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = inTangent;
            m_OutTangent = outTangent;
            m_WeightedMode = 0;
            m_InWeight = 1f / 3f;
            m_OutWeight = 1f / 3f;
        }

        public float time { get { return m_Time; } }
        public float value { get { return m_Value; } }
        public float inTangent { get { return m_InTangent; } }
        public float outTangent { get { return m_OutTangent; } }
        public float inWeight { get { return m_InWeight; } }
        public float outWeight { get { return m_OutWeight; } }
        public WeightedMode weightedMode { get { return (WeightedMode)m_WeightedMode; } }
    }
}
