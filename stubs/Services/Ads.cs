// Stand-in for the ad service: the banner and the promoted-user flag.
using System;

public class Ads {
	public static readonly Ads instance = new Ads();
	// Set by the host from --promoted-user.
	public static bool promotedUser;

	public void createBanner() {
		Console.WriteLine("Ads: banner created");
	}

	public void hideBanner(bool hide) {
		Console.WriteLine(hide ? "Ads: banner hidden" : "Ads: banner shown");
	}

	public bool isPromotedUser {
		get {
			Console.WriteLine("Ads: promoted user " + (promotedUser ? "yes" : "no"));
			return promotedUser;
		}
	}
}
