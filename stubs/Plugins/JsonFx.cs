// Stand-in for JsonFx.Json (JsonReader/JsonWriter): the work is handed to Newtonsoft.Json; date-like strings stay strings.
using System;
using Newtonsoft.Json;

namespace JsonFx.Json
{
	public class JsonWriter
	{
		public static string Serialize(object value) { return JsonConvert.SerializeObject(value); }
	}

	public class JsonReader
	{
		private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

		public static object Deserialize(string value, Type type) { return JsonConvert.DeserializeObject(value, type, Settings); }

		public static T Deserialize<T>(string value) { return (T)Deserialize(value, typeof(T)); }
	}
}
