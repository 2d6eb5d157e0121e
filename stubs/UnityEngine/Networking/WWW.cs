// Stand-in for UnityEngine's WWW (a yieldable HTTP GET or form POST; see WebExchange for where it goes).
using System;
using System.Text;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly WebExchange x;

		public WWW(string url) { x = new WebExchange(url, null, null); }
		public WWW(string url, WWWForm form) { x = new WebExchange(url, form.data, form.headers); }

		public bool isDone { get { x.Wait(); return true; } }
		public override bool keepWaiting { get { return !isDone; } }

		// Like the engine: an HTTP error status is reported as "<code> <reason>".
		public string error
		{
			get { x.Wait(); return x.error ?? (x.status >= 400 ? x.status + " " + x.reason : null); }
		}

		public string text { get { return new UTF8Encoding(false).GetString(x.Wait().body).TrimStart('\uFEFF'); } }

		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(x.Wait().body);
				return t;
			}
		}

		public void Dispose() { }
	}
}
