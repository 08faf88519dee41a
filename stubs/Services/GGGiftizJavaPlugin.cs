// Stand-in for the reward plugin's Java side (com.oblador.unityutil.GGGiftizPlugin): the button status.
using System;
using UnityEngine;

public class GGGiftizJavaPlugin {
	string status = "ButtonNaked";

	public GGGiftizJavaPlugin instance() {
		return this;
	}

	public string getButtonStatus() {
		return status;
	}

	public void buttonClicked() {
		Console.WriteLine("Giftiz: button clicked");
		SetStatus("ButtonNaked");
	}

	public void missionComplete() {
		Console.WriteLine("Giftiz: mission complete");
		SetStatus("ButtonBadge");
	}

	void SetStatus(string newStatus) {
		if (status == newStatus)
			return;
		status = newStatus;
		// As the native side does: a message to the notification object, which reloads the button.
		GameObject center = GameObject.Find("GGNotificationCenter");
		if (center != null)
			center.SendMessage("OnMessage", "GiftizStatusChanged");
	}
}
