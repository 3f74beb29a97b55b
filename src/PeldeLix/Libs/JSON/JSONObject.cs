/*
 * A map from string keys to JSON values, written between braces with each key escaped like a
 * string value and followed by a colon and its value.
 */
using System.Collections.Generic;
using System.Text;

namespace PeldeLix.Libs.JSON
{
    /// <summary>
    /// Keys keep their insertion order. Reading a missing key gives a JSONNull; setting a key adds
    /// or replaces it.
    /// </summary>
    public class JSONObject : JSONNode
    {
        readonly Dictionary<string, JSONNode> _items = new Dictionary<string, JSONNode>();

        public JSONNode this[string aKey]
        {
            get
            {
                JSONNode node;
                // The JSONNull for a missing key is new and is not stored, so reading never adds a
                // key and Has stays false.
                return _items.TryGetValue(aKey, out node) ? node : new JSONNull();
            }
            set { _items[aKey] = value ?? new JSONNull(); }
        }

        public IEnumerable<string> Keys { get { return _items.Keys; } }

        public bool Has(string aKey)
        {
            // Tells a missing key apart from one set to null, since both read back as a JSONNull.
            return _items.ContainsKey(aKey);
        }

        public void Add(string aKey, JSONNode aItem)
        {
            // Goes through the indexer, so an existing key is replaced rather than throwing as
            // Dictionary.Add would.
            this[aKey] = aItem;
        }

        public JSONObject Accumulate(string aKey, JSONNode aItem)
        {
            Add(aKey, aItem);
            // Returns the object itself so that calls can be chained.
            return this;
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            bool first = true;
            foreach (KeyValuePair<string, JSONNode> pair in _items)
            {
                if (!first)
                    sb.Append(',');
                first = false;
                WriteString(sb, pair.Key);
                sb.Append(':');
                pair.Value.Write(sb);
            }
            sb.Append('}');
        }
    }
}
