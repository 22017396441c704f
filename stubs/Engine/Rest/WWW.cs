// Stand-in for Unity's WWW and WWWForm: files are read at once, http(s) runs on a background task.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>> ();
		public void AddField (string fieldName, string value) { fields.Add (new KeyValuePair<string, string> (fieldName, value)); }
		public void AddField (string fieldName, int i) { AddField (fieldName, i.ToString ()); }
	}

	public class WWW : IEngineAwaitable, IDisposable {
		static readonly HttpClient client = new HttpClient ();
		volatile bool done;
		byte[] data = new byte[0];
		public string url { get; }
		public string error { get; private set; }
		public bool isDone => done;
		public byte[] bytes => data;
		public string text => Encoding.UTF8.GetString (data);

		public WWW (string url) : this (url, (WWWForm)null) { }
		public WWW (string url, WWWForm form) {
			this.url = url;
			if (url.StartsWith ("http://") || url.StartsWith ("https://")) {
				Task.Run (() => Fetch (form));
				return;
			}
			string path = url.StartsWith ("file://") ? url.Substring (7) : url;
			try { data = File.ReadAllBytes (path); } catch (Exception e) { error = e.Message; }
			done = true;
		}

		async Task Fetch (WWWForm form) {
			try {
				using var res = form == null ? await client.GetAsync (url)
					: await client.PostAsync (url, new FormUrlEncodedContent (form.fields));
				data = await res.Content.ReadAsByteArrayAsync ();
				if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
			} catch (Exception e) { error = e.Message; }
			done = true;
		}

		public void Dispose () { }

		/// <summary>Unity's rule: UTF-8 bytes, space as "+", lower-case %xx for controls, non-ASCII and @&;:<>=?"'/\!#%+$,{}|^[]`.</summary>
		public static string EscapeURL (string s) => EscapeURL (s, Encoding.UTF8);
		public static string EscapeURL (string s, Encoding e) {
			if (s == null) return null;
			var sb = new StringBuilder ();
			foreach (byte b in e.GetBytes (s)) {
				if (b == 32) sb.Append ('+');
				else if (b < 32 || b > 126 || "@&;:<>=?\"'/\\!#%+$,{}|^[]`".IndexOf ((char)b) >= 0) sb.Append ('%').Append (b.ToString ("x2"));
				else sb.Append ((char)b);
			}
			return sb.ToString ();
		}
	}
}
