using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Assets.Scripts.PolyLib
{
	public static class Utility
	{
		public static class Json
		{
			// Lists as List<object>, objects as Dictionary<string, object>, whole numbers as long,
			// other numbers as double, strings, bools and null; null for text that is not JSON.
			public static object Deserialize(string json)
			{
				if(json == null)
					return null;
				try
				{
					JsonTextReader reader = new JsonTextReader(new StringReader(json));
					reader.DateParseHandling = DateParseHandling.None;
					return ToObject(JToken.ReadFrom(reader));
				}
				catch(JsonException)
				{
					return null;
				}
			}
			
			private static object ToObject(JToken token)
			{
				switch(token.Type)
				{
				case JTokenType.Array:
					List<object> list = new List<object>();
					foreach(JToken item in token)
						list.Add(ToObject(item));
					return list;
				case JTokenType.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach(JProperty prop in ((JObject)token).Properties())
						dict[prop.Name] = ToObject(prop.Value);
					return dict;
				case JTokenType.Integer:
					object value = ((JValue)token).Value;
					return value is long ? value : (object)(double)token;
				default:
					return ((JValue)token).Value;
				}
			}
		}
	}
}
