/*
 * A true or false value whose numeric reading is 1 or 0, so AsInt and AsBool agree with it; it
 * writes the lowercase JSON literal from AsString.
 */
using System.Text;

namespace PeldeLix.Libs.JSON
{
    public class JSONBool : JSONNode
    {
        readonly bool _data;

        public JSONBool(bool aData)
        {
            _data = aData;
        }

        public override bool AsBool { get { return _data; } }

        public override double AsDouble { get { return _data ? 1 : 0; } }

        public override string AsString { get { return _data ? "true" : "false"; } }

        internal override void Write(StringBuilder sb)
        {
            sb.Append(AsString);
        }
    }
}
