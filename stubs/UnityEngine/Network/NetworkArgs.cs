// Part of the stand-in for Unity's legacy networking: writes RPC arguments as plain text (ints, floats,
// doubles, bools, strings, byte arrays, Vector2/3, Quaternion, NetworkPlayer, NetworkViewID) and calls
// the [RPC] method they are meant for.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Turns RPC arguments into text and back, then delivers them. Encode writes each argument as a
    /// tab-led field made of a type letter and its value. Decode reads the fields from a given
    /// index back into objects. Invoke calls the matching [RPC] method on each script of a
    /// GameObject that has one, passing NetworkMessageInfo when the method declares it last. It
    /// converts values of another type where Convert.ChangeType can, and logs exceptions from the
    /// call instead of throwing them.
    /// </summary>
    internal static class NetworkArgs
    {
        static readonly CultureInfo C = CultureInfo.InvariantCulture;

        // Each argument becomes a tab-separated field: a type letter and its value.
        public static string Encode(object[] args)
        {
            var sb = new StringBuilder();
            foreach (object a in args) sb.Append('\t').Append(EncodeOne(a));
            return sb.ToString();
        }

        static string F(float f) { return f.ToString("R", C); }

        static string EncodeOne(object a)
        {
            if (a == null) return "z";
            if (a is int) return "i" + ((int)a).ToString(C);
            if (a is float) return "f" + F((float)a);
            if (a is double) return "d" + ((double)a).ToString("R", C);
            if (a is bool) return (bool)a ? "b1" : "b0";
            if (a is string) return "s" + Network.B64((string)a);
            if (a is byte[]) return "y" + Convert.ToBase64String((byte[])a);
            if (a is Vector3) { Vector3 v = (Vector3)a; return "v" + F(v.x) + "," + F(v.y) + "," + F(v.z); }
            if (a is Vector2) { Vector2 v = (Vector2)a; return "w" + F(v.x) + "," + F(v.y); }
            if (a is Quaternion) { Quaternion q = (Quaternion)a; return "q" + F(q.x) + "," + F(q.y) + "," + F(q.z) + "," + F(q.w); }
            if (a is NetworkPlayer) return "p" + ((NetworkPlayer)a).index.ToString(C);
            if (a is NetworkViewID) return "n" + Network.B64(((NetworkViewID)a).key);
            throw new ArgumentException("RPC argument of type " + a.GetType().Name + " can't be sent");
        }

        public static object[] Decode(string[] fields, int start)
        {
            object[] args = new object[Math.Max(0, fields.Length - start)];
            for (int i = 0; i < args.Length; i++) args[i] = DecodeOne(fields[start + i]);
            return args;
        }

        static float[] Floats(string s) { return s.Split(',').Select(x => float.Parse(x, C)).ToArray(); }

        static object DecodeOne(string f)
        {
            string v = f.Substring(1);
            switch (f[0])
            {
                case 'i': return int.Parse(v, C);
                case 'f': return float.Parse(v, C);
                case 'd': return double.Parse(v, C);
                case 'b': return v == "1";
                case 's': return Network.UnB64(v);
                case 'y': return Convert.FromBase64String(v);
                case 'v': { float[] p = Floats(v); return new Vector3(p[0], p[1], p[2]); }
                case 'w': { float[] p = Floats(v); return new Vector2(p[0], p[1]); }
                case 'q': { float[] p = Floats(v); return new Quaternion(p[0], p[1], p[2], p[3]); }
                case 'p': return new NetworkPlayer(int.Parse(v, C));
                case 'n': return new NetworkViewID(Network.UnB64(v));
                default: return null;
            }
        }

        // Calls the first [RPC] method named `name` whose parameters take these arguments (and, if it
        // declares one last, the NetworkMessageInfo), on every script of the GameObject that has one.
        public static bool Invoke(GameObject go, string name, object[] args, NetworkMessageInfo info)
        {
            bool found = false;
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
                if (m == null) continue;
                found = true;
                ParameterInfo[] ps = m.GetParameters();
                object[] call = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++)
                    call[i] = i < args.Length ? Fit(args[i], ps[i].ParameterType) : (object)info;
                try { m.Invoke(mb, call); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                catch (ArgumentException e) { Debug.LogException(e); }
            }
            return found;
        }

        static MethodInfo FindMethod(Type type, string name, int count)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != name || !m.IsDefined(typeof(RPCAttribute), true)) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == count) return m;
                    if (ps.Length == count + 1 && ps[count].ParameterType == typeof(NetworkMessageInfo)) return m;
                }
            return null;
        }

        static object Fit(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            try { return Convert.ChangeType(value, type, C); }
            catch (Exception) { return value; }
        }
    }
}
