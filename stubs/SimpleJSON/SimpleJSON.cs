// Stand-in for SimpleJSON: JSON text read into nodes, on System.Text.Json.
// A missing member or index gives a node that == null and whose Value is "".
using System.Globalization;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	/// <summary>
	/// Each JSONNode wraps a System.Text.Json node, possibly null; Wrap turns arrays into
	/// JSONArray, so AsArray is only a type test, and the number getters parse Value invariantly,
	/// giving 0 when it does not parse.
	/// </summary>
	public static class JSON
	{
		public static JSONNode Parse(string text)
		{
			return JSONNode.Wrap(JsonNode.Parse(text));
		}
	}

	public class JSONNode
	{
		internal JsonNode node;

		internal JSONNode(JsonNode node)
		{
			this.node = node;
		}

		internal static JSONNode Wrap(JsonNode node)
		{
			return node is JsonArray ? new JSONArray(node) : new JSONNode(node);
		}

		public JSONNode this[string key]
		{
			get { return Wrap(node is JsonObject obj && obj.TryGetPropertyValue(key, out JsonNode child) ? child : null); }
		}

		public JSONNode this[int index]
		{
			get { return Wrap(node is JsonArray array && index >= 0 && index < array.Count ? array[index] : null); }
		}

		public int Count { get { return node is JsonArray array ? array.Count : node is JsonObject obj ? obj.Count : 0; } }

		// numbers and booleans as their JSON text, strings unquoted
		public string Value { get { return node is JsonValue v ? (v.TryGetValue(out string s) ? s : v.ToJsonString()) : ""; } }

		public double AsDouble { get { return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0; } }
		public float AsFloat { get { return (float)AsDouble; } }
		public int AsInt { get { return (int)AsDouble; } }
		public JSONArray AsArray { get { return this as JSONArray; } }

		public override string ToString()
		{
			return node?.ToJsonString() ?? "";
		}

		public override bool Equals(object other)
		{
			return other == null ? node == null : ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static bool operator ==(JSONNode a, object b)
		{
			return a is null ? b == null || b.Equals(null) : a.Equals(b);
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}
	}

	public class JSONArray : JSONNode
	{
		internal JSONArray(JsonNode node) : base(node)
		{
		}
	}
}
