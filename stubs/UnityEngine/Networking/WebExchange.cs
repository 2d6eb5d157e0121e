// One HTTP exchange behind WWW and UnityWebRequest. Every request goes to StandIn.HostSettings.ServerUrl (the
// scheme, host and port of the URL are replaced, path and query kept); with no ServerUrl it fails as offline.
// It runs in the background from the start; the first look at its result waits for it (at most the 10 s
// timeout), so a run sees every answer in the same frame whatever the machine's speed.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	internal sealed class WebExchange
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		readonly Task task;
		public string error;  // no HTTP answer: why
		public int status;
		public string reason;
		public byte[] body = new byte[0];
		public readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public WebExchange(string url, byte[] postData, Dictionary<string, string> postHeaders)
		{
			Uri uri;
			string server = StandIn.HostSettings.ServerUrl;
			if (server == null) error = "Cannot resolve destination host";
			else if (url == null || !Uri.TryCreate(url.Contains("://") ? url : "http://" + url, UriKind.Absolute, out uri)) error = "Malformed URL";
			else
			{
				var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, server.TrimEnd('/') + uri.PathAndQuery);
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					foreach (KeyValuePair<string, string> h in postHeaders) request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
				task = Task.Run(() => Send(request));
			}
		}

		public WebExchange Wait()
		{
			if (task != null) task.Wait();
			return this;
		}

		async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await client.SendAsync(request))
				{
					status = (int)response.StatusCode;
					reason = response.ReasonPhrase;
					foreach (var h in response.Headers) headers[h.Key] = string.Join(", ", h.Value);
					foreach (var h in response.Content.Headers) headers[h.Key] = string.Join(", ", h.Value);
					body = await response.Content.ReadAsByteArrayAsync();
				}
			}
			catch (TaskCanceledException)
			{
				error = "Request timeout";
			}
			catch (Exception e)
			{
				error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
		}
	}
}
