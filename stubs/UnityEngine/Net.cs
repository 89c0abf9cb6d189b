// Stand-in for Unity's WWW, WWWForm and Ping (Unity can't be had here): real HTTP through HttpClient
// (and file:// reads) and a real TCP reachability check. Every host goes through EngineHost.HostMap to
// 127.0.0.1 ("127.0.0.1" and "localhost" pass as they are); an unmapped host fails as with no network.
// Answers are handed over at the start of a frame (EngineHost.Frame waits for them), so they arrive at
// a fixed point of game time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	internal static class Net
	{
		internal static readonly List<(Task task, Action publish)> pending = new List<(Task, Action)>();
		internal static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(10) };

		internal static void Track<T>(Task<T> task, Action<T> publish) => pending.Add((task, () => publish(task.Result)));

		// Waits (real time, up to 10 s in all) for the requests started so far, and hands over their answers.
		internal static void WaitAndPublish()
		{
			var deadline = DateTime.UtcNow.AddSeconds(10);
			foreach (var p in pending.ToArray())
			{
				var left = deadline - DateTime.UtcNow;
				if (left > TimeSpan.Zero) ((IAsyncResult)p.task).AsyncWaitHandle.WaitOne(left);
				if (!p.task.IsCompleted) continue;
				pending.Remove(p);
				p.publish();
			}
		}

		// "127.0.0.1:PORT" for a mapped host, the host itself for 127.0.0.1/localhost, null when unmapped.
		internal static string Map(string host)
		{
			if (host == "127.0.0.1" || host == "localhost") return host;
			return EngineHost.HostMap.TryGetValue(host, out var target) ? target : null;
		}
	}

	public class WWW
	{
		byte[] answer = Array.Empty<byte>();
		string failure;
		internal bool isDone;

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			Net.Track(Fetch(url, postData, headers), r => { answer = r.bytes; failure = r.error; isDone = true; });
		}

		public byte[] bytes => answer;
		public string error => failure;
		public string text => Encoding.UTF8.GetString(answer).TrimStart('\uFEFF');

		static async Task<(byte[] bytes, string error)> Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			if (url.StartsWith("file://"))
			{
				string path = url.Substring("file://".Length);
				try { return (await File.ReadAllBytesAsync(path), null); }
				catch (Exception) { return (Array.Empty<byte>(), "Couldn't open file " + path); }
			}
			Uri uri;
			try { uri = new Uri(url); }
			catch (UriFormatException) { return (Array.Empty<byte>(), "Malformed URL"); }
			var target = Net.Map(uri.Host);
			if (target == null) return (Array.Empty<byte>(), "Cannot resolve destination host");
			if (target.Contains(':'))
			{
				var parts = target.Split(':');
				uri = new UriBuilder(uri) { Host = parts[0], Port = int.Parse(parts[1]) }.Uri;
			}
			var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
			if (postData != null) request.Content = new ByteArrayContent(postData);
			foreach (var h in headers ?? new Dictionary<string, string>())
			{
				if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
				{
					if (request.Content != null) request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
				}
				else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
			}
			try
			{
				using var response = await Net.client.SendAsync(request);
				var body = await response.Content.ReadAsByteArrayAsync();
				return (body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
			}
			catch (Exception) { return (Array.Empty<byte>(), "Cannot connect to destination host"); }
		}
	}

	public class WWWForm
	{
		readonly List<string> fields = new List<string>();

		public void AddField(string fieldName, string value) =>
			fields.Add(WebUtility.UrlEncode(fieldName) + "=" + WebUtility.UrlEncode(value ?? ""));

		public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields));

		public Dictionary<string, string> headers =>
			new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
	}

	// isDone turns true once a TCP connection to the mapped 127.0.0.1 port succeeds; an unmapped or
	// refused address never answers.
	public class Ping
	{
		bool done;

		public Ping(string address)
		{
			Net.Track(Reach(Net.Map(address)), ok => done = ok);
		}

		public bool isDone => done;

		static async Task<bool> Reach(string target)
		{
			if (target == null) return false;
			if (!target.Contains(':')) return true;   // the machine itself
			var parts = target.Split(':');
			try
			{
				using var tcp = new TcpClient();
				using var cancel = new CancellationTokenSource(TimeSpan.FromSeconds(10));
				await tcp.ConnectAsync(parts[0], int.Parse(parts[1]), cancel.Token);
				return true;
			}
			catch (Exception) { return false; }
		}
	}
}
