using System.Text;

namespace PeldeLix.Libs.JSON
{
    /// <summary>
    /// The JSON null literal, and what an object returns for a key it lacks. Compares equal to
    /// null; converts to 0, false and a null string.
    /// </summary>
    public class JSONNull : JSONNode
    {
        internal override void Write(StringBuilder sb)
        {
            sb.Append("null");
        }

        public override bool Equals(object obj)
        {
            return obj == null || obj is JSONNull;
        }

        public override int GetHashCode()
        {
            return 0;
        }
    }
}
