// Stand-in for the Unity engine: WWW, a real HTTP request (System.Net.Http) or a file:// read, on a background task.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient s_client = CreateClient();
		static readonly object s_lock = new object();
		static readonly List<Task> s_inFlight = new List<Task>();

		readonly string m_url;
		volatile bool m_done;     // written last by the background task
		string m_error;
		byte[] m_bytes = new byte[0];

		public WWW(string url) : this(url, (WWWForm)null)
		{
		}

		// A POST of the form's fields.
		public WWW(string url, WWWForm form)
		{
			m_url = url;
			HttpContent content = form == null ? null : form.CreateContent();
			Task task = Task.Run(() => Fetch(content));
			lock (s_lock)
				s_inFlight.Add(task);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		static HttpClient CreateClient()
		{
			HttpClient client = new HttpClient();
			client.Timeout = TimeSpan.FromSeconds(20);
			return client;
		}

		async Task Fetch(HttpContent content)
		{
			try
			{
				if (m_url != null && m_url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					// "file:///" + an absolute path, as the game builds it, has four slashes on Unix.
					string path = Path.DirectorySeparatorChar == '/' ? "/" + Uri.UnescapeDataString(m_url.Substring(7)).TrimStart('/') : new Uri(m_url).LocalPath;
					m_bytes = File.ReadAllBytes(path);
					return;
				}
				if (Native.NativePlugins.Graph(m_url, content, out m_bytes, out m_error))
					return;     // the Facebook Graph API: its stand-in answers
				using (HttpRequestMessage request = new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, m_url))
				{
					request.Content = content;
					using (HttpResponseMessage response = await s_client.SendAsync(request).ConfigureAwait(false))
					{
						m_bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						if (!response.IsSuccessStatusCode)
							m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				m_error = e.InnerException != null ? e.Message + " (" + e.InnerException.Message + ")" : e.Message;
			}
			finally
			{
				m_done = true;
			}
		}

		// Called by the frame loop before each frame: requests in flight finish first, so the game sees their answers
		// at a repeatable frame (the game clock is fixed, not the wall clock).
		internal static void WaitForRequests()
		{
			Task[] tasks;
			lock (s_lock)
			{
				tasks = s_inFlight.ToArray();
				s_inFlight.Clear();
			}
			if (tasks.Length > 0)
				Task.WaitAll(tasks, TimeSpan.FromSeconds(30));
		}

		public string url
		{
			get { return m_url; }
		}

		public bool isDone
		{
			get { return m_done; }
		}

		public float progress
		{
			get { return m_done ? 1f : 0f; }
		}

		// null on success; the message of a failure or of a non-2xx status.
		public string error
		{
			get { return m_done ? m_error : null; }
		}

		public byte[] bytes
		{
			get { return m_done ? m_bytes : new byte[0]; }
		}

		public string text
		{
			get
			{
				using (StreamReader reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true))
					return reader.ReadToEnd();
			}
		}

		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(bytes);
				return t;
			}
		}

		public AudioClip audioClip
		{
			get
			{
				AudioClip clip = new AudioClip();
				clip.name = Path.GetFileNameWithoutExtension(m_url ?? "");
				return clip;
			}
		}

		public AssetBundle assetBundle
		{
			get { return null; }
		}

		public void Dispose()
		{
		}
	}
}
