// Stand-in for the Flurry analytics agent: prints each session call and event.
using System;
using System.Collections.Generic;
using System.Linq;

public class FlurryAgent {
	public static readonly FlurryAgent Instance = new FlurryAgent();

	/// <summary>
	/// Only prints here; the Flurry SDK starts an analytics session under this key.
	/// </summary>
	public void onStartSession(string apiKey) {
		Console.WriteLine("Flurry: session started (key " + apiKey + ")");
	}

	public void setContinueSessionMillis(long millis) {
		Console.WriteLine("Flurry: session continues after " + millis + " ms");
	}

	public void onEndSession() {
		Console.WriteLine("Flurry: session ended");
	}

	public void logEvent(string eventName) {
		Console.WriteLine("Flurry: event " + eventName);
	}

	public void logEvent(string eventName, Dictionary<string, string> parameters) {
		Console.WriteLine("Flurry: event " + eventName + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");
	}
}
