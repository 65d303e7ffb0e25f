// Stand-in for SimpleJSON's JSONArray: an ordered list of nodes.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> list = new List<JSONNode>();

        public int Count => list.Count;
        public override IEnumerable<JSONNode> Values => list;

        public override JSONNode this[int index]
        {
            get => index >= 0 && index < list.Count ? list[index] : new JSONNull();
        }

        /// <summary>Appends the item (the key is ignored); a C# null is stored as a JSON null.</summary>
        public override void Add(string key, JSONNode item) => list.Add(item ?? new JSONNull());

        public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            foreach (JSONNode node in list)
            {
                yield return new KeyValuePair<string, JSONNode>("", node);
            }
        }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0) sb.Append(',');
                list[i].WriteTo(sb);
            }
            sb.Append(']');
        }
    }
}
