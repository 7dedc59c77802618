// Stand-in for the game's server: answers POST /<name>.php with responses/<name>.json, or <name>.<field>=<value>.json for a request that carries that value ({server}/ there becomes its own url), serves other files of responses/ as they are, and records each request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	public class ServerRequest
	{
		public string Endpoint;
		public Dictionary<string, string> Fields;

		public override string ToString()
		{
			return Endpoint + " " + string.Join(" ", Fields.Select(f => f.Key + "=" + f.Value));
		}
	}

	public class GameServerStandIn : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		readonly Dictionary<string, string> answers = new Dictionary<string, string>();
		readonly List<ServerRequest> requests = new List<ServerRequest>();
		readonly string responsesFolder;

		public string Url { get; private set; }
		public Action<string> Log = Console.WriteLine;

		public GameServerStandIn(int port = 0, string responsesFolder = null)
		{
			this.responsesFolder = responsesFolder ?? Path.Combine(AppContext.BaseDirectory, "responses");
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Url = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(Url);
			listener.Start();
			new Thread(serve) { IsBackground = true }.Start();
		}

		public List<ServerRequest> Requests
		{
			get { lock (requests) return requests.ToList(); }
		}

		// Replaces one endpoint's answer for this server only, e.g. Answer("login_email", "{...}").
		public void Answer(string endpoint, string json)
		{
			lock (answers) answers[endpoint] = json;
		}

		void serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					handle(context);
				}
				catch (Exception e)
				{
					Log("[server] " + e.Message);
				}
			}
		}

		void handle(HttpListenerContext context)
		{
			string endpoint = Path.GetFileNameWithoutExtension(context.Request.Url.AbsolutePath);
			string name = Path.GetFileName(context.Request.Url.AbsolutePath);
			if (Path.GetExtension(name) != ".php" && File.Exists(Path.Combine(responsesFolder, name)))
			{
				serveFile(context, name);
				return;
			}
			string body = new StreamReader(context.Request.InputStream).ReadToEnd();
			var fields = new Dictionary<string, string>();
			foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] kv = pair.Split('=', 2);
				fields[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : string.Empty;
			}
			var request = new ServerRequest { Endpoint = endpoint + ".php", Fields = fields };
			lock (requests) requests.Add(request);
			Log("[server] " + request);

			string json;
			lock (answers) answers.TryGetValue(endpoint, out json);
			// An answer for one value of a field, responses/<name>.<field>=<value>.json, comes before <name>.json.
			string file = fields.Select(f => Path.Combine(responsesFolder, endpoint + "." + f.Key + "=" + f.Value + ".json")).FirstOrDefault(File.Exists)
				?? Path.Combine(responsesFolder, endpoint + ".json");
			if (json == null && File.Exists(file))
			{
				json = File.ReadAllText(file);
			}
			if (json == null)
			{
				context.Response.StatusCode = 404;
				json = "{\"error\":\"no answer for " + endpoint + ".php\"}";
			}
			byte[] bytes = Encoding.UTF8.GetBytes(json.Replace("{server}/", Url));
			context.Response.ContentType = "application/json";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		// A file of responses/ as it is (e.g. a picture the game downloads), recorded under its name.
		void serveFile(HttpListenerContext context, string name)
		{
			lock (requests) requests.Add(new ServerRequest { Endpoint = name, Fields = new Dictionary<string, string>() });
			Log("[server] " + name);
			byte[] bytes = File.ReadAllBytes(Path.Combine(responsesFolder, name));
			context.Response.ContentType = name.EndsWith(".png") ? "image/png" : "application/octet-stream";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
