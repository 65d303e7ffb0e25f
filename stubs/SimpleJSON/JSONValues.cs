// Stand-in for SimpleJSON's leaf nodes: JSONString, JSONNumber, JSONBool and JSONNull.
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONString : JSONNode
    {
        private readonly string value;
        public JSONString(string value) { this.value = value ?? ""; }
        public override string Value => value;
        internal override void WriteTo(StringBuilder sb) => WriteString(sb, value);
    }

    public class JSONNumber : JSONNode
    {
        private readonly double value;
        public JSONNumber(double value) { this.value = value; }
        public override string Value => value.ToString("R", CultureInfo.InvariantCulture);
        public override double AsDouble => value;
        public override bool AsBool => value != 0;
        internal override void WriteTo(StringBuilder sb) => sb.Append(Value);
    }

    public class JSONBool : JSONNode
    {
        private readonly bool value;
        public JSONBool(bool value) { this.value = value; }
        public override string Value => value ? "true" : "false";
        public override double AsDouble => value ? 1 : 0;
        public override bool AsBool => value;
        internal override void WriteTo(StringBuilder sb) => sb.Append(Value);
    }

    /// <summary>A JSON null, also what a missing key or index reads as: Value "", converts to a null string.</summary>
    public class JSONNull : JSONNode
    {
        internal override void WriteTo(StringBuilder sb) => sb.Append("null");
    }
}
