// Stand-in for the game's HTTP server (the real one can't be had here): an HttpListener on a free
// 127.0.0.1 port that serves the level data and config file, keeps user profiles by e-mail in its own
// folder, answers the poster list and serves blank 1x1 poster images. The start and the tests start and stop it.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using System.Collections.Specialized;
using Newtonsoft.Json;

namespace GameServer
{
	/// <summary>
	/// Start asks the system for a free loopback port by opening and closing a TcpListener, then
	/// binds the HttpListener to that port and serves requests one after another on a background
	/// thread. Stop closes the listener, which makes the waiting GetContext throw and ends that
	/// loop, then waits up to two seconds for the thread. An exception while handling a request is
	/// answered with status 500 and its message.
	/// </summary>
	public class GameServerStandIn
	{
		readonly string levelDataFile;
		readonly string profilesFolder;
		HttpListener listener;
		Thread thread;

		public int Port { get; private set; }
		public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }

		public GameServerStandIn(string levelDataFile, string profilesFolder)
		{
			this.levelDataFile = levelDataFile;
			this.profilesFolder = profilesFolder;
		}

		public void Start()
		{
			Directory.CreateDirectory(profilesFolder);
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();

			listener = new HttpListener();
			listener.Prefixes.Add(BaseUrl);
			listener.Start();
			HttpListener own = listener;
			thread = new Thread(() => Serve(own)) { IsBackground = true, Name = "GameServerStandIn" };
			thread.Start();
		}

		public void Stop()
		{
			if (listener == null)
				return;
			listener.Close();
			thread.Join(2000);
			listener = null;
			thread = null;
		}

		void Serve(HttpListener own)
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = own.GetContext();
				}
				catch (Exception)
				{
					return; // the listener was stopped
				}
				try
				{
					Handle(context);
				}
				catch (Exception e)
				{
					try { Answer(context, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); } catch (Exception) { }
				}
			}
		}

		void Handle(HttpListenerContext context)
		{
			string method = context.Request.HttpMethod;
			string path = context.Request.Url.AbsolutePath;

			if (method == "GET" && path == "/leveldata")
			{
				AnswerText(context, 200, File.ReadAllText(levelDataFile), "application/json");
			}
			else if (method == "POST" && path == "/profile/save")
			{
				NameValueCollection form = ReadForm(context.Request);
				File.WriteAllText(ProfileFile(form["email"]), form["profile"] ?? "");
				AnswerText(context, 200, "ok", "text/plain");
			}
			else if (method == "POST" && path == "/profile/get")
			{
				string file = ProfileFile(ReadForm(context.Request)["email"]);
				if (File.Exists(file))
					AnswerText(context, 200, File.ReadAllText(file), "application/json");
				else
					AnswerText(context, 200, "no data", "text/plain");
			}
			else if (method == "POST" && path == "/get_object_list/6/32/38")
			{
				var posters = new[] {
					new { poster_image_fn = "posters/poster4.png" },
					new { poster_image_fn = "posters/poster5.png" },
					new { poster_image_fn = "posters/poster6.png" },
				};
				AnswerText(context, 200, JsonConvert.SerializeObject(posters), "application/json");
			}
			else if (method == "GET" && path.StartsWith("/posters/") && path.EndsWith(".png"))
			{
				Answer(context, 200, "image/png", BlankPng());
			}
			else
			{
				AnswerText(context, 404, "not found", "text/plain");
			}
		}

		static NameValueCollection ReadForm(HttpListenerRequest request)
		{
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
				return HttpUtility.ParseQueryString(reader.ReadToEnd());
		}

		// One file per e-mail: the e-mail percent-encoded, so no two e-mails share a name.
		string ProfileFile(string email)
		{
			return Path.Combine(profilesFolder, Uri.EscapeDataString(email ?? "") + ".json");
		}

		static void AnswerText(HttpListenerContext context, int status, string text, string contentType)
		{
			Answer(context, status, contentType + "; charset=utf-8", Encoding.UTF8.GetBytes(text));
		}

		static void Answer(HttpListenerContext context, int status, string contentType, byte[] body)
		{
			context.Response.StatusCode = status;
			context.Response.ContentType = contentType;
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		// A 1x1 transparent RGBA PNG: signature, IHDR, IDAT (zlib of one filter byte and one pixel), IEND.
		static byte[] BlankPng()
		{
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			WriteChunk(png, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 6, 0, 0, 0 });
			MemoryStream idat = new MemoryStream();
			using (ZLibStream z = new ZLibStream(idat, CompressionLevel.Optimal, true))
				z.Write(new byte[] { 0, 0, 0, 0, 0 }, 0, 5);
			WriteChunk(png, "IDAT", idat.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] typeBytes = Encoding.ASCII.GetBytes(type);
			WriteBigEndian(s, (uint)data.Length);
			s.Write(typeBytes, 0, 4);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte[] part in new[] { typeBytes, data })
				foreach (byte b in part)
				{
					crc ^= b;
					for (int k = 0; k < 8; k++)
						crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
				}
			WriteBigEndian(s, crc ^ 0xFFFFFFFF);
		}

		static void WriteBigEndian(Stream s, uint v)
		{
			s.Write(new byte[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4);
		}
	}
}
