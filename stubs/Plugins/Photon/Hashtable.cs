// Stands in for ExitGames.Client.Photon.Hashtable and DebugLevel (the Photon client library under PUN and Photon Chat).
using System.Collections.Generic;
using System.Text;

namespace ExitGames.Client.Photon
{
    // Photon's property table: any keys and values; a missing key reads as null.
    public class Hashtable : Dictionary<object, object>
    {
        public Hashtable() { }
        public Hashtable(int capacity) : base(capacity) { }
        internal Hashtable(IDictionary<object, object> from) : base(from) { }

        public new object this[object key]
        {
            get { object value; return key != null && TryGetValue(key, out value) ? value : null; }
            set { base[key] = value; }
        }

        public object Clone() { return new Hashtable(this); }

        // Copies the entries of changes into this table (a property update).
        internal void Merge(Hashtable changes)
        {
            if (changes == null) return;
            foreach (KeyValuePair<object, object> e in changes) base[e.Key] = e.Value;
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

    public enum DebugLevel : byte { OFF = 0, ERROR = 1, WARNING = 2, INFO = 3, ALL = 5 }
}
