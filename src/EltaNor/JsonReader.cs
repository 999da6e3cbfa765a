// The EltaNor JSON reader (missing from src), written from OAuth_SinaWeibo: Deserialize<T> over
// System.Text.Json, with the values of an object read as string, double, bool, null,
// Dictionary<string, object> or List<object>.
using System.Collections.Generic;
using System.Text.Json;

namespace EltaNor.Json
{
	public static class JsonReader
	{
		public static T Deserialize<T>(string json)
		{
			using (JsonDocument document = JsonDocument.Parse(json))
			{
				return (T)ToValue(document.RootElement);
			}
		}

		private static object ToValue(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dictionary = new Dictionary<string, object>();
					foreach (JsonProperty property in element.EnumerateObject())
					{
						dictionary[property.Name] = ToValue(property.Value);
					}
					return dictionary;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in element.EnumerateArray())
					{
						list.Add(ToValue(item));
					}
					return list;
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					return element.GetDouble();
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
