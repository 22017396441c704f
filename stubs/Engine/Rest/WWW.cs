// Stand-in for Unity's WWW and WWWForm: files are read at once, and so is http(s): a request runs when it starts
// (the local server answers at once, a refused connection fails at once), so a coroutine has it the frame after.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine {
	public class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>> ();
		public void AddField (string fieldName, string value) { fields.Add (new KeyValuePair<string, string> (fieldName, value)); }
		public void AddField (string fieldName, int i) { AddField (fieldName, i.ToString ()); }
	}

	public class WWW : IEngineAwaitable, IDisposable {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds (5) };
		byte[] data = new byte[0];
		public string url { get; }
		public string error { get; private set; }
		/// <summary>
		/// isDone is always true here; in Unity it stays false until the download or read has
		/// ended.
		/// </summary>
		public bool isDone => true;
		public byte[] bytes => data;
		public string text => Encoding.UTF8.GetString (data);

		public WWW (string url) : this (url, null) { }
		public WWW (string url, WWWForm form) {
			this.url = url;
			if (url.StartsWith ("http://") || url.StartsWith ("https://")) {
				Fetch (form);
				return;
			}
			string path = url.StartsWith ("file://") ? url.Substring (7) : url;
			try { data = File.ReadAllBytes (path); } catch (Exception e) { error = e.Message; }
		}

		void Fetch (WWWForm form) {
			try {
				var req = new HttpRequestMessage (form == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (form != null) req.Content = new FormUrlEncodedContent (form.fields);
				using var res = client.Send (req);
				data = res.Content.ReadAsByteArrayAsync ().GetAwaiter ().GetResult ();
				if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
			} catch (Exception e) { error = e.Message; }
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
