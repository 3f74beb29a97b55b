using System;
using System.Globalization;
using System.Text;

namespace PeldeLix.Libs.JSON
{
    /// <summary>
    /// Holds a double. Whole values are written as plain digits (a millisecond timestamp keeps all
    /// of them), others in the shortest form that reads back to the same double; always in the
    /// invariant culture.
    /// </summary>
    public class JSONNumber : JSONNode
    {
        readonly double _data;

        public JSONNumber(double aData)
        {
            _data = aData;
        }

        public override double AsDouble { get { return _data; } }

        public override string AsString
        {
            get
            {
                if (Math.Floor(_data) == _data && Math.Abs(_data) < 9e18)
                    return ((long)_data).ToString(CultureInfo.InvariantCulture);
                return _data.ToString("R", CultureInfo.InvariantCulture);
            }
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append(AsString);
        }
    }
}
