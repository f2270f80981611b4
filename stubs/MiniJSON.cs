// Stand-in for MiniJSON's string extension hashtableFromJson, handed on to Newtonsoft.Json: objects
// become Hashtable, arrays ArrayList, numbers double. Text that is not a JSON object gives null.
using System.Collections;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class MiniJsonExtensions
{
	public static Hashtable hashtableFromJson(this string json)
	{
		try
		{
			JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
			return (Hashtable)FromToken(JObject.Load(reader));
		}
		catch (JsonReaderException)
		{
			return null;
		}
	}

	private static object FromToken(JToken token)
	{
		switch (token.Type)
		{
			case JTokenType.Object:
				Hashtable table = new Hashtable();
				foreach (JProperty property in ((JObject)token).Properties())
				{
					table[property.Name] = FromToken(property.Value);
				}
				return table;
			case JTokenType.Array:
				return new ArrayList(token.Select(FromToken).ToList());
			case JTokenType.Integer:
			case JTokenType.Float:
				return token.Value<double>();
			default:
				return ((JValue)token).Value;
		}
	}
}
