// Stand-in for Unity's AnimationCurve (engine math): real math, no engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // A curve through keyframes, evaluated with cubic Hermite interpolation between keys.
    [Serializable]
    public class AnimationCurve : IEquatable<AnimationCurve>
    {
        private List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve() { }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        // A copy of the keys; assigning replaces them (sorted by time).
        public Keyframe[] keys
        {
            // Unity also has a getter that returns a copy of the keys. This stub has only the
            // setter, so the keys cannot be read back.
            set
            {
                m_Keys = new List<Keyframe>();
                if (value != null) m_Keys.AddRange(value);
                SortKeys();
            }
        }

        // ---- Factories ------------------------------------------------------------------

        // Straight line from (timeStart, valueStart) to (timeEnd, valueEnd).
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, 0f, tangent),
                new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        // S-shaped curve: flat (zero tangents) at both ends.
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, 0f, 0f),
                new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        // ---- Editing --------------------------------------------------------------------

        private void SortKeys()
        {
            // Stable sort by time.
            Keyframe[] arr = m_Keys.ToArray();
            int[] order = new int[arr.Length];
            for (int i = 0; i < order.Length; i++) order[i] = i;
            Array.Sort(order, (p, q) =>
            {
                int c = arr[p].time.CompareTo(arr[q].time);
                return c != 0 ? c : p.CompareTo(q);
            });
            m_Keys = new List<Keyframe>(arr.Length);
            for (int i = 0; i < order.Length; i++) m_Keys.Add(arr[order[i]]);
        }

        // ---- Evaluation -----------------------------------------------------------------

        public float Evaluate(float time)
        {
            int count = m_Keys.Count;
            if (count == 0) return 0f;
            if (count == 1) return m_Keys[0].value;

            // Outside the keys the curve holds the first or last key's value.
            if (time < m_Keys[0].time) return m_Keys[0].value;
            // Both ends always clamp in this stub; Unity's preWrapMode and postWrapMode can make
            // the curve loop or ping-pong instead.
            if (time > m_Keys[count - 1].time) return m_Keys[count - 1].value;

            // Segment [i, i + 1] containing time.
            int seg = 0;
            while (seg < count - 2 && time >= m_Keys[seg + 1].time) seg++;
            return EvaluateSegment(m_Keys[seg], m_Keys[seg + 1], time);
        }

        private static float EvaluateSegment(Keyframe k0, Keyframe k1, float time)
        {
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;

            float m0 = k0.outTangent;
            float m1 = k1.inTangent;

            // An infinite tangent means a stepped (constant) segment.
            if (float.IsInfinity(m0) || float.IsInfinity(m1)) return k0.value;

            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * m0 + h01 * k1.value + h11 * dt * m1;
        }

        // ---- Equality -------------------------------------------------------------------

        public bool Equals(AnimationCurve other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(this, other)) return true;
            if (m_Keys.Count != other.m_Keys.Count) return false;
            for (int i = 0; i < m_Keys.Count; i++)
            {
                Keyframe a = m_Keys[i], b = other.m_Keys[i];
                if (a.time != b.time || a.value != b.value || a.inTangent != b.inTangent || a.outTangent != b.outTangent)
                    return false;
            }
            return true;
        }

        public override bool Equals(object o) { return Equals(o as AnimationCurve); }

        public override int GetHashCode()
        {
            int hash = 17;
            for (int i = 0; i < m_Keys.Count; i++)
                hash = hash * 31 + m_Keys[i].time.GetHashCode() ^ m_Keys[i].value.GetHashCode();
            return hash;
        }
    }
}
