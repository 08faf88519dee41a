using System;
using UnityEngine;

public class GGNotificationCenter : MonoBehaviour {
	// Finds or creates the object the native side sends its messages to, kept across scenes.
	public static GGNotificationCenter instance {
		get {
			GameObject go = GameObject.Find("GGNotificationCenter");
			if (go == null) {
				go = new GameObject("GGNotificationCenter");
				DontDestroyOnLoad(go);
			}
			return go.GetComponent<GGNotificationCenter>() ?? go.AddComponent<GGNotificationCenter>();
		}
	}

	public event Action<string> onMessage;

	public void OnMessage(string message) {
		if (onMessage != null)
			onMessage(message);
	}
}
