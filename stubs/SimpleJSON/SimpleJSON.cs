// Stand-in for SimpleJSON: System.Text.Json parses, and the nodes give back what the game reads.
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse (string aJSON)
		{
			using (JsonDocument doc = JsonDocument.Parse (aJSON))
				return JSONNode.From (doc.RootElement);
		}
	}

	/// <summary>
	/// The string conversion gives the bare value (a string without quotes) and ToString() the
	/// node's JSON text (a string in quotes), as in the library; a missing key reads as an empty node.
	/// </summary>
	public class JSONNode
	{
		protected string value = "";
		string json = "";

		public JSONClass AsObject { get { return this as JSONClass; } }

		public JSONArray AsArray { get { return this as JSONArray; } }

		public int AsInt
		{
			get {
				int v;
				int.TryParse (value, out v);
				return v;
			}
		}

		public override string ToString ()
		{
			return json;
		}

		public static implicit operator string (JSONNode d)
		{
			return d == null ? null : d.value;
		}

		internal static JSONNode From (JsonElement e)
		{
			JSONNode node;
			if (e.ValueKind == JsonValueKind.Object) {
				JSONClass obj = new JSONClass ();
				foreach (JsonProperty p in e.EnumerateObject ())
					obj.dict [p.Name] = From (p.Value);
				node = obj;
			} else if (e.ValueKind == JsonValueKind.Array) {
				JSONArray array = new JSONArray ();
				foreach (JsonElement item in e.EnumerateArray ())
					array.list.Add (From (item));
				node = array;
			} else
				node = new JSONNode ();
			node.value = e.ValueKind == JsonValueKind.String ? e.GetString () : e.GetRawText ();
			node.json = e.GetRawText ();
			return node;
		}
	}

	public class JSONClass : JSONNode
	{
		internal readonly Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode> ();

		public JSONNode this [string aKey] { get { return dict.ContainsKey (aKey) ? dict [aKey] : new JSONNode (); } }

		public bool ContainKey (string aKey)
		{
			return dict.ContainsKey (aKey);
		}
	}

	public class JSONArray : JSONNode
	{
		internal readonly List<JSONNode> list = new List<JSONNode> ();

		public JSONNode this [int aIndex] { get { return list [aIndex]; } }

		public int Count { get { return list.Count; } }
	}
}
