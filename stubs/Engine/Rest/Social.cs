// Stand-in for Unity's Social API (Social, SocialPlatforms.ILocalUser) on the device's game service: sign-in succeeds at once;
// as Unity's own platform, a report needs a signed-in user; an unlocked achievement and the list's opening are recorded as "achievement".
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		bool authenticated { get; }
		void Authenticate (Action<bool> callback);
	}
}

namespace UnityEngine {
	public static class Social {
		class LocalUser : ILocalUser {
			public bool authenticated { get; set; }
			public void Authenticate (Action<bool> callback) { authenticated = true; callback?.Invoke (true); }
		}

		static readonly LocalUser user = new LocalUser ();
		static Social () { Engine.OnReset += () => user.authenticated = false; }

		public static ILocalUser localUser => user;

		public static void ShowAchievementsUI () { Engine.Record ("achievement", "list opened"); }

		public static void ReportProgress (string achievementID, double progress, Action<bool> callback) {
			if (!user.authenticated) { Debug.LogError ("Must authenticate first"); callback?.Invoke (false); return; }
			Engine.Record ("achievement", achievementID);
			callback?.Invoke (true);
		}
	}
}
