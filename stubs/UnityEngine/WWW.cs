// Stand-in for Unity's WWW: file:// reads the file at once; http(s) GETs in the background with progress, error, bytes and texture.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : YieldInstruction
	{
		static readonly HttpClient client = new HttpClient();

		volatile bool done;
		volatile string failure;
		byte[] data = new byte[0];
		long received, total;

		public string url { get; private set; }
		public bool isDone { get { return done; } }
		public string error { get { return failure; } }
		public float progress { get { return done ? 1f : total > 0 ? (float)received / total : 0f; } }
		public byte[] bytes { get { return data; } }
		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(2, 2);
				// Bytes that do not decode leave a blank 2x2 texture here, whereas Unity gives a
				// small question-mark image.
				tex.LoadImage(data);
				tex.name = Path.GetFileName(url.Split('?')[0]);
				return tex;
			}
		}

		public WWW(string url)
		{
			this.url = url;
			if (url.StartsWith("file://"))
			{
				string path = url.Substring("file://".Length);
				if (File.Exists(path)) data = File.ReadAllBytes(path);
				else failure = "Couldn't open file " + path;
				done = true;
			}
			else
			{
				Task.Run(Fetch);
			}
		}

		async Task Fetch()
		{
			try
			{
				using (HttpResponseMessage response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
				{
					if (!response.IsSuccessStatusCode)
					{
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
						return;
					}
					total = response.Content.Headers.ContentLength ?? 0;
					MemoryStream buffer = new MemoryStream();
					using (Stream stream = await response.Content.ReadAsStreamAsync())
					{
						byte[] chunk = new byte[65536];
						int n;
						while ((n = await stream.ReadAsync(chunk, 0, chunk.Length)) > 0)
						{
							buffer.Write(chunk, 0, n);
							received += n;
						}
					}
					data = buffer.ToArray();
				}
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
			finally
			{
				done = true;
			}
		}

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}
}
