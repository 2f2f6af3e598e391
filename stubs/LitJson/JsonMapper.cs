// Stand-in for LitJson's JsonMapper: object <-> JSON text, handed on to Newtonsoft.Json.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
	public class JsonMapper
	{
		// like LitJson: public fields and properties, compact text, nulls written out
		private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			Formatting = Formatting.None,
			NullValueHandling = NullValueHandling.Include,
			MissingMemberHandling = MissingMemberHandling.Ignore,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			DateParseHandling = DateParseHandling.None,
			FloatParseHandling = FloatParseHandling.Double,
		};

		public static string ToJson(object obj)
		{
			return JsonConvert.SerializeObject(obj, settings);
		}

		public static T ToObject<T>(string json)
		{
			try
			{
				return JsonConvert.DeserializeObject<T>(json, settings);
			}
			catch (Newtonsoft.Json.JsonException e)
			{
				throw new JsonException(e.Message, e);
			}
		}

		public static JsonData ToObject(string json)
		{
			try
			{
				JsonReader reader = new JsonTextReader(new System.IO.StringReader(json));
				reader.DateParseHandling = DateParseHandling.None;
				return JsonData.Wrap(JToken.ReadFrom(reader));
			}
			catch (Newtonsoft.Json.JsonException e)
			{
				throw new JsonException(e.Message, e);
			}
		}
	}
}
