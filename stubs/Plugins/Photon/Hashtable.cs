// Stands in for ExitGames.Client.Photon.Hashtable and DebugLevel (the Photon client library under PUN and Photon Chat).
using System.Collections.Generic;
using System.Text;

namespace ExitGames.Client.Photon
{
    // Photon's property table: any keys and values; a missing key reads as null.
    public class Hashtable : Dictionary<object, object>
    {
        public Hashtable() { }
        internal Hashtable(IDictionary<object, object> from) : base(from) { }

        public new object this[object key]
        {
            get { object value; return key != null && TryGetValue(key, out value) ? value : null; }
            set { base[key] = value; }
        }

        public override string ToString()
        {
            var s = new StringBuilder("{");
            foreach (KeyValuePair<object, object> e in this)
            {
                if (s.Length > 1) s.Append(", ");
                s.Append('(').Append(e.Key).Append(")=(").Append(e.Value).Append(')');
            }
            return s.Append('}').ToString();
        }
    }

    public enum DebugLevel : byte { ERROR = 1, WARNING = 2 }
}
