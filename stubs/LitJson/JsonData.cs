// Stand-in for LitJson's JsonData: a read JSON value, handed on to a Newtonsoft.Json JToken.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace LitJson
{
	public class JsonData
	{
		private readonly JToken token;

		private JsonData(JToken token)
		{
			this.token = token;
		}

		// JSON null reads as a null JsonData, as in LitJson
		internal static JsonData Wrap(JToken token)
		{
			if (token == null || token.Type == JTokenType.Null)
			{
				return null;
			}
			return new JsonData(token);
		}

		public JsonData this[string prop_name]
		{
			get
			{
				JObject obj = token as JObject;
				if (obj == null)
				{
					throw new InvalidOperationException("Instance of JsonData is not a dictionary");
				}
				JToken value;
				if (!obj.TryGetValue(prop_name, out value))
				{
					throw new KeyNotFoundException("The given key '" + prop_name + "' was not present in the JsonData");
				}
				return Wrap(value);
			}
		}

		public bool ContainKey(string key)
		{
			JObject obj = token as JObject;
			return obj != null && obj.ContainsKey(key);
		}

		/// <summary>
		/// A null JsonData throws InvalidCastException here, where LitJson's cast dereferences it
		/// and throws NullReferenceException.
		/// </summary>
		public static explicit operator int(JsonData data)
		{
			if (data == null || data.token.Type != JTokenType.Integer)
			{
				throw new InvalidCastException("Instance of JsonData doesn't hold an int");
			}
			return (int)data.token;
		}

		/// <summary>
		/// A null JsonData gives null here, where LitJson throws NullReferenceException.
		/// </summary>
		public static explicit operator string(JsonData data)
		{
			if (data == null)
			{
				return null;
			}
			if (data.token.Type != JTokenType.String)
			{
				throw new InvalidCastException("Instance of JsonData doesn't hold a string");
			}
			return (string)data.token;
		}

		public override string ToString()
		{
			JValue value = token as JValue;
			if (value != null && value.Value != null)
			{
				return Convert.ToString(value.Value, System.Globalization.CultureInfo.InvariantCulture);
			}
			return token.ToString(Newtonsoft.Json.Formatting.None);
		}
	}
}
