// Stand-in for JsonFx.Json (JsonReader.Deserialize<T>, JsonWriter.Serialize), handing the work on to Newtonsoft.Json.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace JsonFx.Json
{
	/// <summary>Maps JSON onto public fields and properties by their names. Values typed object
	/// come back as JsonFx gives them: Dictionary&lt;string, object&gt;, object[], int when the
	/// number fits, else long, else double.</summary>
	public class JsonReader
	{
		public static T Deserialize<T>(string value)
		{
			if (string.IsNullOrEmpty(value))
				return default(T);
			return JsonConvert.DeserializeObject<T>(value, JsonFxSettings.Settings);
		}
	}

	/// <summary>Writes public fields and properties, enums by name, without indentation.</summary>
	public class JsonWriter
	{
		public static string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value, JsonFxSettings.Settings);
		}
	}

	internal static class JsonFxSettings
	{
		internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings {
			DateParseHandling = DateParseHandling.None,
			FloatParseHandling = FloatParseHandling.Double,
			Converters = { new StringEnumConverter(), new PlainObjectConverter() },
		};

		class PlainObjectConverter : JsonConverter
		{
			public override bool CanConvert(Type objectType)
			{
				return objectType == typeof(object);
			}

			public override bool CanWrite { get { return false; } }

			public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				return PlainJson.ToPlain(Newtonsoft.Json.Linq.JToken.Load(reader), false, true);
			}

			public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
			{
				throw new NotSupportedException();
			}
		}
	}
}
