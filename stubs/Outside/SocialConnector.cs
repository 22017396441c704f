// Stand-in for SocialConnector (the native share sheet): a share is recorded as "share".
using UnityEngine;

namespace SocialConnector {
	public class SocialConnector {
		public static void Share (string text, string url = null, string textureUrl = null) {
			string s = text ?? "";
			if (!string.IsNullOrEmpty (url)) s += " " + url;
			if (!string.IsNullOrEmpty (textureUrl)) s += " " + textureUrl;
			Engine.Record ("share", s);
		}
	}
}
