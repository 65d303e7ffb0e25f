// Stand-in for SimpleJSON's JSONObject: string keys in insertion order.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONObject : JSONNode
    {
        private readonly OrderedDictionary<string, JSONNode> dict = new OrderedDictionary<string, JSONNode>();

        public override IEnumerable<JSONNode> Values => dict.Values;

        /// <summary>
        /// Get-only in this stub, so entries go in only through Add; SimpleJSON's indexer also
        /// sets, and a missing key gives a lazy creator node rather than a JSONNull.
        /// </summary>
        public override JSONNode this[string key]
        {
            get => dict.TryGetValue(key, out JSONNode node) ? node : new JSONNull();
        }

        public override bool HasKey(string key) => dict.ContainsKey(key);

        public JSONNode Remove(string key) => dict.Remove(key, out JSONNode node) ? node : null;

        /// <summary>Adds or replaces the entry; a C# null is stored as a JSON null.</summary>
        public override void Add(string key, JSONNode item) => dict[key] = item ?? new JSONNull();

        public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() => dict.GetEnumerator();

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('{');
            bool first = true;
            foreach (KeyValuePair<string, JSONNode> pair in dict)
            {
                if (!first) sb.Append(',');
                first = false;
                WriteString(sb, pair.Key);
                sb.Append(':');
                pair.Value.WriteTo(sb);
            }
            sb.Append('}');
        }
    }
}
