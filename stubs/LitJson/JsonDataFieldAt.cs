// Stand-in for the one LitJson member the game calls that LitJson 0.19.0 (NuGet) lacks:
// JsonData.GetFieldAt(index), the index-th field of a JSON object as a key/value pair.
// Compiled into the game (src/Game.csproj) beside the real LitJson package.
using System.Collections.Generic;
using System.Linq;

namespace LitJson
{
	public static class JsonDataFieldAt
	{
		public static KeyValuePair<string, JsonData> GetFieldAt(this JsonData data, int index)
		{
			string key = data.Keys.ElementAt(index);
			return new KeyValuePair<string, JsonData>(key, data[key]);
		}
	}
}
