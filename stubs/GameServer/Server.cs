// Stand-in for the game's server: a small HTTP server on 127.0.0.1. GET serves the config documents
// (the connect config is made here and points back at this server; other files come from the data
// folder). POST answers the n-th request to a path with the JSON file for its path and number in the
// data folder, else the file for its path, e.g. the 2nd POST /content/item/useItem/ ->
// data/content/item/useItem.2.json, else data/content/item/useItem.json, or {"_result":0} when there
// is neither; that plain success gives back the subject ids the request sent (Echoed). Every request's
// method, path and body is printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace GameServer
{
	public class Server
	{
		/// <summary>Fields a request names its subject by, which its reply gives back (the finished tutorial group).</summary>
		static readonly string[] Echoed = { "_tutorialGroup" };

		HttpListener _listener;
		string _dataFolder;
		/// <summary>Calls so far to each POST path.</summary>
		readonly Dictionary<string, int> _calls = new Dictionary<string, int>();

		public int Port { get; private set; }

		/// <summary>Starts listening on http://127.0.0.1:port/ and serves from dataFolder.</summary>
		public void Start(int port, string dataFolder)
		{
			Port = port;
			_dataFolder = Path.GetFullPath(dataFolder);
			_listener = new HttpListener();
			_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			_listener.Start();
			Task.Run(Serve);
		}

		public void Stop()
		{
			_listener.Close();
		}

		async Task Serve()
		{
			while (_listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await _listener.GetContextAsync(); }
				catch (Exception) { return; }
				Answer(context);
			}
		}

		void Answer(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string path = request.Url.AbsolutePath;
			string body;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd();
			Console.WriteLine(request.HttpMethod + " " + path + " " + body);

			int status = 200;
			string reply;
			if (request.HttpMethod == "POST")
			{
				string name = path.Trim('/');
				_calls[name] = _calls.GetValueOrDefault(name) + 1;
				string file = DataFile(name + "." + _calls[name] + ".json");
				if (!File.Exists(file)) file = DataFile(name + ".json");
				reply = File.Exists(file) ? File.ReadAllText(file) : Success(body);
			}
			else if (path == "/")
				reply = "ok";
			else if (path == "/config/connect.xml")
				reply = "<Root>\n\t<Connect Name=\"GameServerSSL\" Value=\"false\"/>\n\t<Connect Name=\"GameServerAddress\" Value=\"127.0.0.1:{0}/\"/>\n\t<Connect Name=\"GameServerPort\" Value=\"" + Port + "\"/>\n</Root>\n";
			else
			{
				string file = DataFile(path.TrimStart('/'));
				reply = File.Exists(file) ? File.ReadAllText(file) : "";
				if (!File.Exists(file)) status = 404;
			}

			byte[] bytes = Encoding.UTF8.GetBytes(reply);
			context.Response.StatusCode = status;
			context.Response.ContentType = request.HttpMethod == "POST" ? "application/json" : "text/xml";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		/// <summary>A plain success, with the Echoed fields of the request's JSON body.</summary>
		static string Success(string body)
		{
			StringBuilder reply = new StringBuilder("{\"_result\":0");
			try
			{
				JsonElement sent = JsonDocument.Parse(body).RootElement;
				foreach (string name in Echoed)
					if (sent.ValueKind == JsonValueKind.Object && sent.TryGetProperty(name, out JsonElement value))
						reply.Append(",\"" + name + "\":" + value.GetRawText());
			}
			catch (JsonException) { }
			return reply.Append('}').ToString();
		}

		/// <summary>The file for a request path, kept inside the data folder.</summary>
		string DataFile(string relative)
		{
			string file = Path.GetFullPath(Path.Combine(_dataFolder, relative));
			return file.StartsWith(_dataFolder + Path.DirectorySeparatorChar) ? file : "";
		}
	}
}
