// Stand-in for Google Analytics for Unity (GoogleAnalyticsV3, EventHitBuilder, AppViewHitBuilder): each hit is recorded as "analytics".
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour {
	public void LogEvent (EventHitBuilder builder) {
		// Only recorded here, with the event value left out; the plugin sends the hit to Google
		// Analytics.
		Engine.Record ("analytics", "event " + builder.category + "/" + builder.action + "/" + builder.label);
	}

	public void LogScreen (AppViewHitBuilder builder) {
		Engine.Record ("analytics", "screen " + builder.screenName);
	}
}

public class EventHitBuilder {
	internal string category = "", action = "", label = "";
	internal long value;
	public EventHitBuilder SetEventCategory (string s) { category = s; return this; }
	public EventHitBuilder SetEventAction (string s) { action = s; return this; }
	public EventHitBuilder SetEventLabel (string s) { label = s; return this; }
	public EventHitBuilder SetEventValue (long v) { value = v; return this; }
}

public class AppViewHitBuilder {
	internal string screenName = "";
	public AppViewHitBuilder SetScreenName (string s) { screenName = s; return this; }
}
