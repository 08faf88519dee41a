// Stand-in for the store and support menu: rate, store and like pages, and the real network state.
using System;
using System.Linq;
using System.Net.NetworkInformation;

public class GGSupportMenu {
	public static readonly GGSupportMenu instance = new GGSupportMenu();
	// The message the store side sends to GGNotificationCenter when a rating is done.
	public const string RateSuccessNotification = "RateSuccess";

	public void showRateApp(string provider) {
		Console.WriteLine("Support: rate page opened (provider " + provider + ")");
	}

	public void OpenStoreUrl(string packageName, string provider) {
		Console.WriteLine("Support: store page of " + packageName + " (provider " + provider + ")");
	}

	public void showFacebookLike() {
		Console.WriteLine("Support: facebook like page opened");
	}

	public bool isNetworkConnected() {
		bool connected = NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
		Console.WriteLine("Support: network " + (connected ? "connected" : "not connected"));
		return connected;
	}
}
