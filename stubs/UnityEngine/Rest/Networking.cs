// Stand-in for UnityWebRequest and WWW: real HTTP (form POST, GET) or file:// reads on a background task while the loop runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	internal sealed class WebResult
	{
		public byte[] data;
		public string error;
		public long code;
	}

	internal static class Web
	{
		/// <summary>
		/// Every request here gives up after 30 seconds, while Unity's UnityWebRequest has no
		/// timeout unless one is set.
		/// </summary>
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		static int generation;

		static Web()
		{
			EngineLoop.Resetting += () => Interlocked.Increment(ref generation);
		}

		// Runs the request in the background; done is called on that thread when it ends.
		public static void Start(string url, HttpContent form, Action<WebResult> done)
		{
			int gen = generation;
			Interlocked.Increment(ref EngineLoop.PendingWebRequests);
			Task.Run(async () =>
			{
				var r = new WebResult();
				try
				{
					if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
					{
						r.data = File.ReadAllBytes(new Uri(url).LocalPath);
						r.code = 200;
					}
					else
					{
						using HttpResponseMessage resp = form == null ? await client.GetAsync(url) : await client.PostAsync(url, form);
						r.data = await resp.Content.ReadAsByteArrayAsync();
						r.code = (long)resp.StatusCode;
						if (!resp.IsSuccessStatusCode)
							r.error = "HTTP/1.1 " + r.code + " " + resp.ReasonPhrase;
					}
				}
				catch (Exception e)
				{
					r.error = e.Message;
				}
				done(r);
				if (gen == generation)
					Interlocked.Decrement(ref EngineLoop.PendingWebRequests);
			});
		}
	}

	public class DownloadHandler
	{
		internal byte[] bytes;

		public byte[] data => bytes;
		public string text => bytes == null ? null : System.Text.Encoding.UTF8.GetString(bytes);
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequest request;
	}

	public class UnityWebRequest : IDisposable
	{
		HttpContent form;
		UnityWebRequestAsyncOperation operation;

		public string url { get; }
		public string method { get; }
		public DownloadHandler downloadHandler { get; } = new DownloadHandler();
		public string error { get; private set; }
		public long responseCode { get; private set; }
		public bool isDone => operation != null && operation.isDone;

		UnityWebRequest(string url, string method, HttpContent form)
		{
			this.url = url;
			this.method = method;
			this.form = form;
		}

		public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET", null);

		public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
		{
			return new UnityWebRequest(uri, "POST", new FormUrlEncodedContent(formFields ?? new Dictionary<string, string>()));
		}

		public AsyncOperation Send()
		{
			if (operation != null)
				return operation;
			operation = new UnityWebRequestAsyncOperation { request = this };
			Web.Start(url, form, r =>
			{
				downloadHandler.bytes = r.data;
				error = r.error;
				responseCode = r.code;
				operation.done = true;
			});
			return operation;
		}

		public void Dispose()
		{
			form?.Dispose();
		}
	}
}

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		volatile bool done;
		byte[] data;
		Texture2D tex;

		public WWW(string url)
		{
			this.url = url;
			Networking.Web.Start(url, null, r =>
			{
				data = r.data;
				error = r.error;
				done = true;
			});
		}

		public string url { get; }
		public bool isDone => done;
		public string error { get; private set; }
		public byte[] bytes => data;
		public string text => data == null ? "" : System.Text.Encoding.UTF8.GetString(data);
		public override bool keepWaiting => !done;

		// Sized from a PNG or JPEG header; pixels stay blank (no image decoding). Anything else is 1x1.
		public Texture2D texture => tex ?? (tex = ImageSize(data, out int w, out int h) ? new Texture2D(w, h) : new Texture2D(1, 1));

		static bool ImageSize(byte[] b, out int w, out int h)
		{
			w = h = 0;
			if (b == null || b.Length < 24)
				return false;
			if (b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
			{
				w = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
				h = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
				return w > 0 && h > 0;
			}
			if (b[0] != 0xFF || b[1] != 0xD8)
				return false;
			for (int i = 2; i + 8 < b.Length;)
			{
				if (b[i] != 0xFF)
					return false;
				int marker = b[i + 1], len = b[i + 2] << 8 | b[i + 3];
				if (marker >= 0xC0 && marker <= 0xC3)
				{
					h = b[i + 5] << 8 | b[i + 6];
					w = b[i + 7] << 8 | b[i + 8];
					return w > 0 && h > 0;
				}
				i += 2 + len;
			}
			return false;
		}

		/// <summary>
		/// Empty here, so the download keeps running, unlike Unity, whose Dispose aborts a download
		/// still in progress.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
