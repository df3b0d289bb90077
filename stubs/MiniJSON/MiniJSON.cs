// Stand-in for the MiniJSON library's Json.Deserialize/Serialize: the same JSON mapping as EDJson.Json, to which it hands the work.
namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json) { return EDJson.Json.Deserialize(json); }
		public static string Serialize(object obj) { return EDJson.Json.Serialize(obj); }
	}
}
