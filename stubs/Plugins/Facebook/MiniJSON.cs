// Stand-in for the Facebook SDK's Facebook.MiniJSON.Json, handing the work on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		/// <summary>Objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, whole
		/// numbers long, other numbers double; null or broken JSON gives null.</summary>
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;
			try {
				return PlainJson.Parse(json, true, false);
			} catch (JsonException) {
				return null;
			}
		}
	}
}
