// Stand-in for SimpleJSON's JSONNode and JSON: the node base with indexers, conversions, parsing and writing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        public virtual string Value => "";
        public virtual IEnumerable<JSONNode> Values => Enumerable.Empty<JSONNode>();

        // A missing entry reads as an empty JSONNull, never as a C# null.
        public virtual JSONNode this[int index] { get => new JSONNull(); }
        public virtual JSONNode this[string key] { get => new JSONNull(); }

        public virtual bool HasKey(string key) => false;
        public virtual void Add(string key, JSONNode item) { }
        public void Add(JSONNode item) => Add(null, item);
        public JSONNode GetValueOrDefault(string key, JSONNode defaultValue) => HasKey(key) ? this[key] : defaultValue;

        public JSONObject AsObject => this as JSONObject;
        public JSONArray AsArray => this as JSONArray;
        public virtual double AsDouble => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;
        public int AsInt => (int)AsDouble;
        public float AsFloat => (float)AsDouble;
        /// <summary>
        /// Text that is neither a boolean nor a nonzero number, such as "yes", gives false here,
        /// unlike SimpleJSON, which gives true for any non-empty Value.
        /// </summary>
        public virtual bool AsBool => bool.TryParse(Value, out bool b) ? b : AsDouble != 0;

        public virtual IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() { yield break; }

        internal abstract void WriteTo(StringBuilder sb);
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            WriteTo(sb);
            return sb.ToString();
        }

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        // Reference equality, declared so that comparing with null never picks a converted operator.
        public static bool operator ==(JSONNode a, object b) => ReferenceEquals(a, b);
        /// <summary>
        /// Because this compares references, a missing entry, which reads as a new JSONNull, is !=
        /// null here, unlike SimpleJSON, where a JSONNull or a missing key's node compares equal to
        /// null.
        /// </summary>
        public static bool operator !=(JSONNode a, object b) => !ReferenceEquals(a, b);

        public static implicit operator JSONNode(string s) => s == null ? new JSONNull() : new JSONString(s);
        public static implicit operator JSONNode(int i) => new JSONNumber(i);
        /// <summary>
        /// The float goes through its shortest round-trip text, so 0.1f is stored as the double
        /// 0.1, not as the float's exact value 0.100000001490116.
        /// </summary>
        public static implicit operator JSONNode(float f) => new JSONNumber(double.Parse(f.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
        public static implicit operator JSONNode(bool b) => new JSONBool(b);
        public static implicit operator JSONNode(KeyValuePair<string, JSONNode> pair) => pair.Value;
        public static implicit operator string(JSONNode n) => n is null || n is JSONNull ? null : n.Value;
        public static implicit operator int(JSONNode n) => n is null ? 0 : n.AsInt;
        public static implicit operator bool(JSONNode n) => n is not null && n.AsBool;

        /// <summary>Parses JSON text; null or blank text gives null, malformed text throws FormatException.</summary>
        public static JSONNode Parse(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return null;
            int pos = 0;
            JSONNode node = ParseValue(json, ref pos);
            SkipSpace(json, ref pos);
            if (pos != json.Length) throw Error(json, pos);
            return node;
        }

        static FormatException Error(string s, int pos) => new FormatException("JSON parse error at " + pos + " in: " + (s.Length > 80 ? s.Substring(0, 80) + "..." : s));

        static void SkipSpace(string s, ref int pos)
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
        }

        static void Expect(string s, ref int pos, char c)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length || s[pos] != c) throw Error(s, pos);
            pos++;
        }

        static JSONNode ParseValue(string s, ref int pos)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length) throw Error(s, pos);
            char c = s[pos];
            if (c == '{')
            {
                JSONObject obj = new JSONObject();
                pos++;
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == '}') { pos++; return obj; }
                while (true)
                {
                    SkipSpace(s, ref pos);
                    if (pos >= s.Length || s[pos] != '"') throw Error(s, pos);
                    string key = ParseString(s, ref pos);
                    Expect(s, ref pos, ':');
                    obj.Add(key, ParseValue(s, ref pos));
                    SkipSpace(s, ref pos);
                    if (pos < s.Length && s[pos] == ',') { pos++; continue; }
                    Expect(s, ref pos, '}');
                    return obj;
                }
            }
            if (c == '[')
            {
                JSONArray arr = new JSONArray();
                pos++;
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == ']') { pos++; return arr; }
                while (true)
                {
                    arr.Add(ParseValue(s, ref pos));
                    SkipSpace(s, ref pos);
                    if (pos < s.Length && s[pos] == ',') { pos++; continue; }
                    Expect(s, ref pos, ']');
                    return arr;
                }
            }
            if (c == '"') return new JSONString(ParseString(s, ref pos));
            if (Word(s, ref pos, "true")) return new JSONBool(true);
            if (Word(s, ref pos, "false")) return new JSONBool(false);
            if (Word(s, ref pos, "null")) return new JSONNull();
            int start = pos;
            while (pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) >= 0) pos++;
            if (!double.TryParse(s.AsSpan(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) throw Error(s, start);
            return new JSONNumber(d);
        }

        static bool Word(string s, ref int pos, string word)
        {
            if (string.CompareOrdinal(s, pos, word, 0, word.Length) != 0) return false;
            pos += word.Length;
            return true;
        }

        static string ParseString(string s, ref int pos)
        {
            StringBuilder sb = new StringBuilder();
            pos++;
            while (pos < s.Length)
            {
                char c = s[pos++];
                if (c == '"') return sb.ToString();
                if (c != '\\') { sb.Append(c); continue; }
                if (pos >= s.Length) break;
                char e = s[pos++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        if (pos + 4 > s.Length || !int.TryParse(s.AsSpan(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int code)) throw Error(s, pos);
                        sb.Append((char)code);
                        pos += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
            throw Error(s, pos);
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string json) => JSONNode.Parse(json);
    }
}
