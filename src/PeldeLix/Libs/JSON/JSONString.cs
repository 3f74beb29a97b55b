using System.Globalization;
using System.Text;

namespace PeldeLix.Libs.JSON
{
    /// <summary>
    /// A string value. The numeric As* parse the text in the invariant culture (0 when it is not
    /// a number); AsBool reads "true"/"false" or a non-zero number.
    /// </summary>
    public class JSONString : JSONNode
    {
        readonly string _data;

        public JSONString(string aData)
        {
            _data = aData;
        }

        public override JSONNODE_TYPE Tag { get { return JSONNODE_TYPE.String; } }

        public override string AsString { get { return _data; } }

        public override double AsDouble
        {
            get
            {
                double d;
                return double.TryParse(_data, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
            }
        }

        public override long AsLong
        {
            get
            {
                long l;
                return long.TryParse(_data, NumberStyles.Integer, CultureInfo.InvariantCulture, out l) ? l : (long)AsDouble;
            }
        }

        public override bool AsBool
        {
            get
            {
                bool b;
                return bool.TryParse(_data, out b) ? b : AsDouble != 0;
            }
        }

        internal override void Write(StringBuilder sb)
        {
            WriteString(sb, _data);
        }
    }
}
