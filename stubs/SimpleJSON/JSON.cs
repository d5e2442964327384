// Stand-in for the SimpleJSON library (a small JSON reader): JSON.Parse and the JSONNode and
// JSONArray members the game uses, parsing with System.Text.Json. A missing key or index reads
// as an empty node: 0, "" or false.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string json)
		{
			// Malformed text throws a JsonException from System.Text.Json here, while SimpleJSON
			// reads the text with its own parser and never throws that type.
			using (JsonDocument doc = JsonDocument.Parse(json)) return JSONNode.From(doc.RootElement);
		}
	}

	public class JSONNode
	{
		internal Dictionary<string, JSONNode> members;
		internal string value;
		internal bool isString;

		internal static JSONNode From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var o = new JSONNode { members = new Dictionary<string, JSONNode>() };
					foreach (JsonProperty p in e.EnumerateObject()) o.members[p.Name] = From(p.Value);
					return o;
				case JsonValueKind.Array:
					var a = new JSONArray();
					foreach (JsonElement item in e.EnumerateArray()) a.items.Add(From(item));
					return a;
				case JsonValueKind.String: return new JSONNode { value = e.GetString(), isString = true };
				case JsonValueKind.Null: case JsonValueKind.Undefined: return new JSONNode();
				default: return new JSONNode { value = e.GetRawText() };
			}
		}

		public virtual JSONNode this[string key]
		{
			get => members != null && members.TryGetValue(key, out JSONNode n) ? n : new JSONNode();
			set { if (members == null) members = new Dictionary<string, JSONNode>(); members[key] = value; }
		}
		public virtual JSONNode this[int index] { get => new JSONNode(); set { } }
		public virtual int Count => members?.Count ?? 0;
		public IEnumerable<string> Keys => members?.Keys.ToList() ?? new List<string>();
		public JSONArray AsArray => this as JSONArray ?? new JSONArray();

		double Number => double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0.0;
		public override string ToString()
		{
			if (members != null) return "{" + string.Join(",", members.Select(m => JsonSerializer.Serialize(m.Key) + ":" + m.Value)) + "}";
			if (value == null) return "null";
			return isString ? JsonSerializer.Serialize(value) : value;
		}

		public static implicit operator JSONNode(string s) { return new JSONNode { value = s, isString = true }; }
		public static implicit operator JSONNode(int n) { return new JSONNode { value = n.ToString(CultureInfo.InvariantCulture) }; }
		public static implicit operator JSONNode(float n) { return new JSONNode { value = n.ToString("R", CultureInfo.InvariantCulture) }; }
		public static implicit operator string(JSONNode n) { return n?.value ?? ""; }
		public static implicit operator int(JSONNode n) { return n == null ? 0 : (int)n.Number; }
		public static implicit operator float(JSONNode n) { return n == null ? 0f : (float)n.Number; }
		public static implicit operator double(JSONNode n) { return n == null ? 0.0 : n.Number; }
		/// <summary>
		/// Only the exact text "true" or "1" counts as true here, unlike SimpleJSON, which reads
		/// the value with bool.TryParse and so also takes "True".
		/// </summary>
		public static implicit operator bool(JSONNode n) { return n != null && (n.value == "true" || n.value == "1"); }

		/// <summary>A node equals a number or text of the same value.</summary>
		public static bool operator ==(JSONNode a, object b)
		{
			if (ReferenceEquals(a, b)) return true;
			if (ReferenceEquals(a, null) || b == null) return false;
			switch (b)
			{
				case int _: case float _: case double _: case long _: return a.Number == Convert.ToDouble(b, CultureInfo.InvariantCulture);
				case string s: return a.value == s;
				default: return false;
			}
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return this == obj; }
		public override int GetHashCode() { return value?.GetHashCode() ?? 0; }
	}

	public class JSONArray : JSONNode
	{
		internal readonly List<JSONNode> items = new List<JSONNode>();
		public override JSONNode this[int index]
		{
			get => index >= 0 && index < items.Count ? items[index] : new JSONNode();
			set { if (index >= 0 && index < items.Count) items[index] = value; else items.Add(value); }
		}
		public override JSONNode this[string key] { get => new JSONNode(); set => items.Add(value); }
		public override int Count => items.Count;
		public override string ToString() { return "[" + string.Join(",", items) + "]"; }
	}
}
