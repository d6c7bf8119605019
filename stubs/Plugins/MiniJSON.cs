// Stand-in for MiniJSON (the small JSON plug-in in the Unity project's Plugins folder):
// the same two calls, with the work handed on to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON {
	public static class Json {
		// JSON文字列 → Dictionary<string, object> / List<object> / string / long / double / bool / null
		public static object Deserialize(string json) {
			if(json == null) return null;
			// Malformed JSON throws JsonException here, whereas MiniJSON returns null.
			using(JsonDocument doc = JsonDocument.Parse(json)) {
				return toObject(doc.RootElement);
			}
		}

		// オブジェクト → JSON文字列
		public static string Serialize(object obj) {
			return JsonSerializer.Serialize(obj);
		}

		static object toObject(JsonElement e) {
			switch(e.ValueKind) {
			case JsonValueKind.Object:
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach(JsonProperty p in e.EnumerateObject()) dict[p.Name] = toObject(p.Value);
				return dict;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach(JsonElement c in e.EnumerateArray()) list.Add(toObject(c));
				return list;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				long l;
				if(e.TryGetInt64(out l)) return l;
				return e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}
	}
}
