// Stand-in for UnityEngine.Networking.UnityWebRequest (GET; see WebExchange for where it goes).

namespace UnityEngine.Networking
{
	public class UnityWebRequest
	{
		WebExchange x;

		UnityWebRequest(string url) { this.url = url; }

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri); }

		public string url { get; }

		public AsyncOperation Send()
		{
			x = new WebExchange(url, null, null).Wait();
			return new AsyncOperation(0);
		}

		// Like the engine: only a failure to get an answer is an error, not an HTTP error status.
		public bool isError { get { return x != null && x.error != null; } }
		public string error { get { return x != null ? x.error : null; } }

		public string GetResponseHeader(string name)
		{
			string value;
			return x != null && x.headers.TryGetValue(name, out value) ? value : null;
		}
	}
}
