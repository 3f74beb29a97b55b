/*
 * A string value that overrides only AsString, so its numeric readers give 0, e.g. a node holding
 * "5" reads AsInt as 0.
 */
using System.Text;

namespace PeldeLix.Libs.JSON
{
    /// <summary>A string value.</summary>
    public class JSONString : JSONNode
    {
        readonly string _data;

        public JSONString(string aData)
        {
            _data = aData;
        }

        public override string AsString { get { return _data; } }

        internal override void Write(StringBuilder sb)
        {
            WriteString(sb, _data);
        }
    }
}
