// Stand-in for MiniJSON: JSON text to and from plain objects, over System.Text.Json. Deserialize gives
// Dictionary<string, object>, List<object>, string, long (whole numbers) or double, bool and null;
// malformed text gives null.
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json) {
			if (json == null)
				return null;
			try {
				using (JsonDocument document = JsonDocument.Parse(json)) {
					return ToObject(document.RootElement);
				}
			}
			catch (JsonException) {
				return null;
			}
		}

		static object ToObject(JsonElement element) {
			switch (element.ValueKind) {
				case JsonValueKind.Object:
					Dictionary<string, object> table = new Dictionary<string, object>();
					foreach (JsonProperty property in element.EnumerateObject())
						table[property.Name] = ToObject(property.Value);
					return table;
				case JsonValueKind.Array:
					List<object> array = new List<object>();
					foreach (JsonElement item in element.EnumerateArray())
						array.Add(ToObject(item));
					return array;
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					long whole;
					if (element.TryGetInt64(out whole))
						return whole;
					return element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		public static string Serialize(object obj) {
			return JsonSerializer.Serialize(obj);
		}
	}
}
