/*
 * One parser is made per Parse call and holds the text and a cursor. ReadValue picks the reader
 * from the first non-blank character, and each reader recurses through ReadValue for nested
 * values, leaving the cursor just past what it consumed. Any read past the end goes through Peek,
 * so truncated text fails with "unexpected end" instead of an index error.
 */
using System;
using System.Globalization;
using System.Text;

namespace PeldeLix.Libs.JSON
{
    /// <summary>
    /// Reads one JSON value (with optional surrounding white space) into nodes; throws
    /// FormatException on malformed text.
    /// </summary>
    internal class JSONParser
    {
        readonly string _text;
        int _pos;

        JSONParser(string text)
        {
            _text = text;
        }

        public static JSONNode Parse(string text)
        {
            JSONParser parser = new JSONParser(text);
            JSONNode node = parser.ReadValue();
            parser.SkipWhiteSpace();
            // Only white space may follow the value, e.g. "1 2" fails here at position 2.
            if (parser._pos != text.Length)
                throw parser.Error("unexpected text after the value");
            return node;
        }

        FormatException Error(string message)
        {
            // The position is the cursor at the failure, as a zero-based character index.
            return new FormatException("JSON: " + message + " at position " + _pos);
        }

        void SkipWhiteSpace()
        {
            // Only these four characters count as white space, the set JSON allows.
            while (_pos < _text.Length && (_text[_pos] == ' ' || _text[_pos] == '\t' || _text[_pos] == '\n' || _text[_pos] == '\r'))
                _pos++;
        }

        char Peek()
        {
            if (_pos >= _text.Length)
                throw Error("unexpected end");
            return _text[_pos];
        }

        void Expect(char c)
        {
            if (Peek() != c)
                throw Error("expected '" + c + "'");
            _pos++;
        }

        JSONNode ReadValue()
        {
            SkipWhiteSpace();
            char c = Peek();
            switch (c)
            {
                case '{': return ReadObject();
                case '[': return ReadArray();
                case '"': return new JSONString(ReadString());
                // The first letter picks the literal and ReadWord checks the whole word, so "tru"
                // or "trap" fails.
                case 't': ReadWord("true"); return new JSONBool(true);
                case 'f': ReadWord("false"); return new JSONBool(false);
                case 'n': ReadWord("null"); return new JSONNull();
            }
            // A number must start with a minus or a digit; a leading '+' or '.' is rejected here.
            if (c == '-' || (c >= '0' && c <= '9'))
                return ReadNumber();
            throw Error("unexpected character '" + c + "'");
        }

        void ReadWord(string word)
        {
            if (string.CompareOrdinal(_text, _pos, word, 0, word.Length) != 0)
                throw Error("expected " + word);
            _pos += word.Length;
        }

        JSONObject ReadObject()
        {
            JSONObject obj = new JSONObject();
            // Steps over the '{' that ReadValue has already seen.
            _pos++;
            SkipWhiteSpace();
            if (Peek() == '}')
            {
                _pos++;
                return obj;
            }
            while (true)
            {
                SkipWhiteSpace();
                // Keys must be quoted strings; a trailing comma as in {"a":1,} fails here, since
                // ReadString expects a quote.
                string key = ReadString();
                SkipWhiteSpace();
                Expect(':');
                // A repeated key replaces the earlier value through the indexer.
                obj[key] = ReadValue();
                SkipWhiteSpace();
                if (Peek() == ',')
                {
                    _pos++;
                    continue;
                }
                Expect('}');
                return obj;
            }
        }

        JSONArray ReadArray()
        {
            JSONArray array = new JSONArray();
            _pos++;
            SkipWhiteSpace();
            if (Peek() == ']')
            {
                _pos++;
                return array;
            }
            while (true)
            {
                // A trailing comma as in [1,] reaches ReadValue with ']' and fails as an
                // unexpected character.
                array.Add(ReadValue());
                SkipWhiteSpace();
                if (Peek() == ',')
                {
                    _pos++;
                    continue;
                }
                Expect(']');
                return array;
            }
        }

        string ReadString()
        {
            Expect('"');
            StringBuilder sb = new StringBuilder();
            while (true)
            {
                char c = Peek();
                _pos++;
                // Other characters, control characters included, are copied as they are until the
                // closing quote or a backslash.
                if (c == '"')
                    return sb.ToString();
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                char e = Peek();
                _pos++;
                switch (e)
                {
                    case '"': sb.Append('"'); break;
                    case '\\': sb.Append('\\'); break;
                    case '/': sb.Append('/'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u':
                        int code;
                        if (_pos + 4 > _text.Length || !int.TryParse(_text.Substring(_pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                            throw Error("bad \\u escape");
                        sb.Append((char)code);
                        _pos += 4;
                        break;
                    default:
                        throw Error("bad escape '\\" + e + "'");
                }
            }
        }

        JSONNumber ReadNumber()
        {
            int start = _pos;
            // Takes every character that can occur in a number and leaves validation to
            // double.TryParse, so "1-2" is taken whole and fails as a bad number.
            while (_pos < _text.Length && "+-0123456789.eE".IndexOf(_text[_pos]) >= 0)
                _pos++;
            double d;
            // The invariant culture keeps '.' as the decimal separator on every device, e.g.
            // "-1.5e3" reads as -1500.
            if (!double.TryParse(_text.Substring(start, _pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                throw Error("bad number");
            return new JSONNumber(d);
        }
    }
}
