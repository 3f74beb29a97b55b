/*
 * An ordered list of JSON values, written as a bracketed comma-separated list; the parser fills it
 * through Add, and readers walk it by index or through Children.
 */
using System.Collections.Generic;
using System.Text;

namespace PeldeLix.Libs.JSON
{
    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> _items = new List<JSONNode>();

        public JSONNode this[int aIndex]
        {
            // An index outside 0 to Count-1 throws, unlike a missing object key, which reads as a
            // JSONNull.
            get { return _items[aIndex]; }
        }

        public int Count { get { return _items.Count; } }

        public IEnumerable<JSONNode> Children { get { return _items; } }

        public void Add(JSONNode aItem)
        {
            // A null item is stored as a JSONNull, so Write never meets a null entry and writes it
            // as null.
            _items.Add(aItem ?? new JSONNull());
        }

        public JSONNode Remove(int aIndex)
        {
            JSONNode node = _items[aIndex];
            _items.RemoveAt(aIndex);
            return node;
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < _items.Count; i++)
            {
                // The comma goes before every item but the first, e.g. three items give [a,b,c].
                if (i > 0)
                    sb.Append(',');
                _items[i].Write(sb);
            }
            sb.Append(']');
        }
    }
}
