// Stands in for MiniJSON (MiniJSON.Json): hands on to System.Text.Json.
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		public static string Serialize(object obj)
		{
			return JsonSerializer.Serialize(obj);
		}
	}
}
