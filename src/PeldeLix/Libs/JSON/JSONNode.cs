/*
 * Every JSON value derives from this class. The conversion properties default to null or 0, and
 * each subclass overrides those it can answer. Write appends the value's JSON to a shared builder,
 * so nested values are written in one pass. Implicit operators turn C# strings, numbers and bools
 * into nodes.
 */
using System.Globalization;
using System.Text;

namespace PeldeLix.Libs.JSON
{
    /// <summary>
    /// Base of every JSON value. ToString writes compact JSON that Parse reads back. A key that an
    /// object lacks reads as a JSONNull, which compares equal to null and converts to 0, false or
    /// a null string.
    /// </summary>
    public abstract class JSONNode
    {
        public virtual string AsString { get { return null; } }

        public virtual double AsDouble { get { return 0; } }

        /// <summary>
        /// The integer readers truncate the double toward zero, e.g. 2.9 gives 2 and -2.9 gives -2.
        /// </summary>
        public virtual int AsInt { get { return (int)AsDouble; } }

        public virtual long AsLong { get { return (long)AsDouble; } }

        public virtual float AsFloat { get { return (float)AsDouble; } }

        public virtual bool AsBool { get { return AsDouble != 0; } }

        /// <summary>
        /// AsObject and AsArray give null when the node is of another kind, so callers can test the
        /// result instead of casting.
        /// </summary>
        public JSONObject AsObject { get { return this as JSONObject; } }

        public JSONArray AsArray { get { return this as JSONArray; } }

        public static JSONNode Parse(string aJSON)
        {
            return JSONParser.Parse(aJSON);
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        internal abstract void Write(StringBuilder sb);

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ')
                            sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        else
                            sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        static bool IsNull(object o)
        {
            return o == null || o is JSONNull;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            // A null reference and a JSONNull count as the same, so node == null is true for a
            // missing key; any other pair is equal only when it is the same instance, so two
            // string nodes holding the same text compare unequal.
            if (IsNull(a) || IsNull(b))
                return IsNull(a) && IsNull(b);
            return a.Equals(b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return ReferenceEquals(this, obj);
        }

        public override int GetHashCode()
        {
            // Reference-based like Equals, so nodes that compare equal share a hash code.
            return base.GetHashCode();
        }

        public static implicit operator JSONNode(string s)
        {
            // A null string becomes a JSONNull, so it is written as null.
            return s == null ? (JSONNode)new JSONNull() : new JSONString(s);
        }

        public static implicit operator JSONNode(int n)
        {
            return new JSONNumber(n);
        }

        public static implicit operator JSONNode(long n)
        {
            return new JSONNumber(n);
        }

        public static implicit operator JSONNode(float n)
        {
            return new JSONNumber(n);
        }

        public static implicit operator JSONNode(double n)
        {
            return new JSONNumber(n);
        }

        public static implicit operator JSONNode(bool b)
        {
            return new JSONBool(b);
        }

        public static implicit operator string(JSONNode d)
        {
            // The == here goes through the overloaded operator, so a JSONNull also yields null;
            // the int conversion below likewise gives 0 for it.
            return d == null ? null : d.AsString;
        }

        public static implicit operator int(JSONNode d)
        {
            return d == null ? 0 : d.AsInt;
        }
    }
}
