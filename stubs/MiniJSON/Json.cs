// Stand-in for MiniJSON: JSON text to and from plain objects, over System.Text.Json. Deserialize gives
// Dictionary<string, object>, List<object>, string, long (whole numbers) or double, bool and null;
// malformed text gives null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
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
			using (MemoryStream stream = new MemoryStream()) {
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream)) {
					Write(writer, obj);
				}
				return System.Text.Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		static void Write(Utf8JsonWriter writer, object value) {
			switch (value) {
				case null:
					writer.WriteNullValue();
					break;
				case string text:
					writer.WriteStringValue(text);
					break;
				case bool flag:
					writer.WriteBooleanValue(flag);
					break;
				case char c:
					writer.WriteStringValue(c.ToString());
					break;
				case IDictionary table:
					writer.WriteStartObject();
					foreach (DictionaryEntry entry in table) {
						writer.WritePropertyName(entry.Key.ToString());
						Write(writer, entry.Value);
					}
					writer.WriteEndObject();
					break;
				case IEnumerable list:
					writer.WriteStartArray();
					foreach (object item in list)
						Write(writer, item);
					writer.WriteEndArray();
					break;
				case float f:
					writer.WriteNumberValue(f);
					break;
				case double d:
					writer.WriteNumberValue(d);
					break;
				case decimal m:
					writer.WriteNumberValue(m);
					break;
				case sbyte _:
				case byte _:
				case short _:
				case ushort _:
				case int _:
				case uint _:
				case long _:
					writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
					break;
				case ulong u:
					writer.WriteNumberValue(u);
					break;
				default:
					// Other values are written as their text, as MiniJSON does.
					writer.WriteStringValue(Convert.ToString(value, CultureInfo.InvariantCulture));
					break;
			}
		}
	}
}
