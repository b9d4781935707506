// Stand-in helper of the JSON stand-ins (no outside library): reads JSON with Newtonsoft.Json into plain dictionaries, lists and numbers.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

internal static class PlainJson
{
	/// <summary>Objects become Dictionary&lt;string, object&gt;; arrays List&lt;object&gt; (lists) or
	/// object[]; whole numbers int when they fit and intsWhenFit, else long; others double.</summary>
	public static object Parse(string json, bool lists, bool intsWhenFit)
	{
		using (JsonTextReader reader = new JsonTextReader(new StringReader(json))) {
			reader.DateParseHandling = DateParseHandling.None;
			reader.FloatParseHandling = FloatParseHandling.Double;
			return ToPlain(JToken.ReadFrom(reader), lists, intsWhenFit);
		}
	}

	public static object ToPlain(JToken token, bool lists, bool intsWhenFit)
	{
		switch (token.Type) {
		case JTokenType.Object:
			Dictionary<string, object> dict = new Dictionary<string, object>();
			foreach (KeyValuePair<string, JToken> p in (JObject)token)
				dict[p.Key] = ToPlain(p.Value, lists, intsWhenFit);
			return dict;
		case JTokenType.Array:
			List<object> list = new List<object>();
			foreach (JToken item in (JArray)token)
				list.Add(ToPlain(item, lists, intsWhenFit));
			return lists ? (object)list : list.ToArray();
		case JTokenType.Integer:
			object n = ((JValue)token).Value;
			if (n is long && intsWhenFit && (long)n >= int.MinValue && (long)n <= int.MaxValue)
				return (int)(long)n;
			return n is long ? n : (object)(double)token;
		case JTokenType.Float:
			return (double)token;
		case JTokenType.Null:
		case JTokenType.Undefined:
			return null;
		default:
			return ((JValue)token).Value;
		}
	}
}
