// Stand-in for Unity's AnimationCurve (engine math): real math, no engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // A curve through keyframes, evaluated with cubic Hermite interpolation between keys
    // (weighted keys use the equivalent cubic Bezier with their weights).
    [Serializable]
    public class AnimationCurve : IEquatable<AnimationCurve>
    {
        private List<Keyframe> m_Keys = new List<Keyframe>();
        private WrapMode m_PreWrapMode = WrapMode.ClampForever;
        private WrapMode m_PostWrapMode = WrapMode.ClampForever;

        public AnimationCurve() { }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        // A copy of the keys; assigning replaces them (sorted by time).
        public Keyframe[] keys
        {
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

            Keyframe first = m_Keys[0];
            Keyframe last = m_Keys[count - 1];
            float start = first.time;
            float end = last.time;
            float duration = end - start;

            if (time < start)
            {
                if (duration <= 0f) return first.value;
                if (m_PreWrapMode == WrapMode.Loop) time = start + Mathf.Repeat(time - start, duration);
                else if (m_PreWrapMode == WrapMode.PingPong) time = start + Mathf.PingPong(time - start, duration);
                else return first.value;
            }
            else if (time > end)
            {
                if (duration <= 0f) return last.value;
                if (m_PostWrapMode == WrapMode.Loop) time = start + Mathf.Repeat(time - start, duration);
                else if (m_PostWrapMode == WrapMode.PingPong) time = start + Mathf.PingPong(time - start, duration);
                else return last.value;
            }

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

            bool outWeighted = (k0.weightedMode & WeightedMode.Out) != 0;
            bool inWeighted = (k1.weightedMode & WeightedMode.In) != 0;
            if (outWeighted || inWeighted)
            {
                float w0 = outWeighted ? k0.outWeight : 1f / 3f;
                float w1 = inWeighted ? k1.inWeight : 1f / 3f;
                return EvaluateWeighted(k0, k1, m0, m1, w0, w1, time);
            }

            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * m0 + h01 * k1.value + h11 * dt * m1;
        }

        // Cubic Bezier through (t0,v0) and (t1,v1) whose inner control points lie along the
        // tangents at weight * duration; solve for the curve parameter whose x is the time.
        private static float EvaluateWeighted(Keyframe k0, Keyframe k1, float m0, float m1, float w0, float w1, float time)
        {
            float dt = k1.time - k0.time;
            float x = (time - k0.time) / dt;          // normalized time 0..1
            float x1 = Mathf.Clamp01(w0);             // control point x positions (normalized)
            float x2 = 1f - Mathf.Clamp01(w1);
            float y0 = k0.value;
            float y1 = k0.value + w0 * dt * m0;
            float y2 = k1.value - w1 * dt * m1;
            float y3 = k1.value;

            // x(u) = 3(1-u)^2 u x1 + 3(1-u) u^2 x2 + u^3 is monotonic for x1, x2 in [0,1]: bisect.
            float lo = 0f, hi = 1f, u = x;
            for (int i = 0; i < 40; i++)
            {
                u = (lo + hi) * 0.5f;
                float iu = 1f - u;
                float xu = 3f * iu * iu * u * x1 + 3f * iu * u * u * x2 + u * u * u;
                if (xu < x) lo = u; else hi = u;
            }
            float ou = 1f - u;
            return ou * ou * ou * y0 + 3f * ou * ou * u * y1 + 3f * ou * u * u * y2 + u * u * u * y3;
        }

        // ---- Equality -------------------------------------------------------------------

        public bool Equals(AnimationCurve other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(this, other)) return true;
            if (m_PreWrapMode != other.m_PreWrapMode || m_PostWrapMode != other.m_PostWrapMode) return false;
            if (m_Keys.Count != other.m_Keys.Count) return false;
            for (int i = 0; i < m_Keys.Count; i++)
            {
                Keyframe a = m_Keys[i], b = other.m_Keys[i];
                if (a.time != b.time || a.value != b.value || a.inTangent != b.inTangent || a.outTangent != b.outTangent ||
                    a.weightedMode != b.weightedMode || a.inWeight != b.inWeight || a.outWeight != b.outWeight)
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
