// Stand-in for the game engine: application, input fed by the host, screen and log.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RuntimePlatform { Android = 11 }

	public enum KeyCode { Escape = 27, F1 = 282 }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1, SystemSetting = -2;
	}

	public static class Application
	{
		/// <summary>
		/// Always Android here; Unity reports the platform the player actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string persistentDataPath { get; set; } = ".";
		public static void LoadLevel(string name) { EngineHost.pendingLevel = name; }
		public static void Quit() { EngineHost.Quit(); }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 960 by 640 here; Unity gives the current screen or window size.
		/// </summary>
		public static int width { get { return 960; } }
		public static int height { get { return 640; } }
		public static int sleepTimeout { get; set; }
	}

	// Button 0 only; mouse position in pixels from the bottom left. Edges and keys last one frame.
	public static class Input
	{
		static bool button, pressed, released, down, up;
		static HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; private set; }

		public static void SetMousePosition(Vector3 pixelsFromBottomLeft) { mousePosition = pixelsFromBottomLeft; }

		public static void SetMouseButton(bool isDown)
		{
			if (isDown != button)
				if (isDown)
					pressed = true;
				else
					released = true;
			button = isDown;
		}

		public static void SetKeyDown(KeyCode key) { nextKeys.Add(key); }

		internal static void BeginFrame()
		{
			down = pressed;
			up = released;
			pressed = released = false;
			(keys, nextKeys) = (nextKeys, keys);
			nextKeys.Clear();
		}

		public static bool GetMouseButtonDown(int b) { return b == 0 && down; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && up; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}
}
