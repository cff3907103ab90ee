// Stand-in for LibShare's MiniJSON-style Json: Serialize hands the work to System.Text.Json.
namespace LibShare
{
	public static class Json
	{
		public static string Serialize(object obj) { return System.Text.Json.JsonSerializer.Serialize(obj); }
	}
}
