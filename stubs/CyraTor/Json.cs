// Stand-in for the CyraTor JSON helper: the same JSON mapping as EDJson.Json, to which it hands the work.
namespace CyraTor
{
	public static class Json
	{
		public static object Deserialize(string json) { return EDJson.Json.Deserialize(json); }
		public static string Serialize(object obj) { return EDJson.Json.Serialize(obj); }
	}
}
