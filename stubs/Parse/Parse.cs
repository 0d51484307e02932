// Stand-in for the Parse SDK: a class query is a REST GET of {PARSE_SERVER_URL}/classes/{class} with the app id from PARSE_APPLICATION_ID.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseObject
	{
		readonly Dictionary<string, JsonElement> fields = new Dictionary<string, JsonElement>();

		public static ParseQuery<ParseObject> GetQuery(string className) { return new ParseQuery<ParseObject>(className); }

		internal ParseObject(JsonElement json)
		{
			foreach (JsonProperty p in json.EnumerateObject()) fields[p.Name] = p.Value.Clone();
		}

		public bool TryGetValue<T>(string key, out T result)
		{
			result = default(T);
			JsonElement value;
			if (!fields.TryGetValue(key, out value) || value.ValueKind == JsonValueKind.Null) return false;
			try
			{
				result = value.Deserialize<T>();
				return true;
			}
			catch (JsonException)
			{
				return false;
			}
		}
	}

	public class ParseQuery<T> where T : ParseObject
	{
		static readonly HttpClient client = new HttpClient();
		readonly string className;

		internal ParseQuery(string className) { this.className = className; }

		/// <summary>Faults on a missing setting, a network error or any HTTP error status.</summary>
		public Task<IEnumerable<T>> FindAsync()
		{
			return Task.Run<IEnumerable<T>>(async () =>
			{
				string server = Environment.GetEnvironmentVariable("PARSE_SERVER_URL");
				if (string.IsNullOrEmpty(server)) throw new InvalidOperationException("PARSE_SERVER_URL is not set");
				HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, server.TrimEnd('/') + "/classes/" + className);
				request.Headers.Add("X-Parse-Application-Id", Environment.GetEnvironmentVariable("PARSE_APPLICATION_ID"));
				using (HttpResponseMessage response = await client.SendAsync(request))
				{
					// An error status raises HttpRequestException in this stub, whereas the Parse
					// SDK reports failures as ParseException.
					response.EnsureSuccessStatusCode();
					using (JsonDocument doc = JsonDocument.Parse(await response.Content.ReadAsStringAsync()))
					{
						return doc.RootElement.GetProperty("results").EnumerateArray().Select(e => (T)new ParseObject(e)).ToList();
					}
				}
			});
		}
	}
}
