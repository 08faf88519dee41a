/*
 * Sets up the save directory, the promoted-user flag and the starting scene from the arguments,
 * registers the three scene builders and loads one. It then replays text commands from standard
 * input, echoing each and stepping the engine a set number of frames per command, until input ends
 * or the engine quits. A malformed command prints "? " and its message and the loop carries on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

// The start: dotnet run --project example -- [--data DIR] [--promoted-user] [SCENE], then typed commands on stdin.
static class Program
{
	static CultureInfo inv = CultureInfo.InvariantCulture;

	static int Main(string[] args)
	{
		string data = "save", scene = "MenuScene";
		for(int i = 0; i < args.Length; i++)
		{
			// "--data" takes the following argument. Any argument that is not a flag is the scene
			// name, and the last one wins.
			if(args[i] == "--data") data = args[++i];
			else if(args[i] == "--promoted-user") Ads.promotedUser = true;
			else scene = args[i];
		}
		Directory.CreateDirectory(data);
		// Set before the first scene loads, and made absolute.
		Application.persistentDataPath = Path.GetFullPath(data);
		AndroidJavaClass.Register("com.oblador.unityutil.GGGiftizPlugin", new GGGiftizJavaPlugin());
		EngineHost.RegisterScene("MenuScene", Scenes.Menu);
		EngineHost.RegisterScene("TournamentScene", Scenes.Tournament);
		EngineHost.RegisterScene("ArcherySceen3", Scenes.Match);
		EngineHost.LoadScene(scene);
		// Two frames let the loaded scene's objects run their first frames before any command.
		Frames(2);
		string line;
		while(!EngineHost.quit && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if(line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			// Only format and argument errors are caught. That covers bad numbers and unknown key
			// names; any other exception ends the program.
			try { Run(line); }
			catch(Exception e) when(e is FormatException || e is ArgumentException) { Console.WriteLine("? " + e.Message); }
		}
		return 0;
	}

	static void Frames(int n)
	{
		for(int i = 0; i < n && !EngineHost.quit; i++) EngineHost.Frame();
	}

	static void Run(string line)
	{
		int sp = line.IndexOf(' ');
		// The command is the first word and the argument the trimmed rest, so "release" alone gets
		// an empty argument.
		string cmd = sp < 0 ? line : line.Substring(0, sp), arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
		switch(cmd)
		{
		// Down and up fall on separate frames, so the element sees a press and then a release.
		case "tap": Point(arg); Input.SetMouseButton(true); Frames(1); Input.SetMouseButton(false); Frames(1); break;
		case "press": Point(arg); Input.SetMouseButton(true); Frames(1); break;
		case "move": Point(arg); Frames(1); break;
		case "release": Input.SetMouseButton(false); Frames(1); break;
		case "key": Input.SetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), arg)); Frames(1); break;
		// Seconds are turned into frames at 60 per second, e.g. "wait 0.5" steps 30 frames.
		case "wait": Frames((int)Math.Round(float.Parse(arg, inv) * 60)); break;
		case "screen": PrintScreen(); break;
		case "objects": Objects(); break;
		case "pause": EngineHost.Pause(true); break;
		case "resume": EngineHost.Pause(false); Frames(1); break;
		case "notify": GGNotificationCenter.instance.gameObject.SendMessage("OnMessage", arg); Frames(1); break;
		case "quit": Application.Quit(); break;
		default: throw new FormatException("unknown command " + cmd);
		}
	}

	// Moves the pointer to "X Y" (pixels from the top left) or to the centre of the Nth visible element named NAME.
	static void Point(string arg)
	{
		string[] t = arg.Split(' ');
		float x, y;
		if(t.Length == 2 && float.TryParse(t[0], NumberStyles.Float, inv, out x) && float.TryParse(t[1], NumberStyles.Float, inv, out y))
		{
			// Input y counts from the bottom, so with a screen height of 480 a y of 100 becomes
			// 380.
			Input.SetMousePosition(new Vector3(x, Screen.height - y, 0));
			return;
		}
		List<UIListItem> items = UI.ListVisible();
		string name = arg;
		int n = 1;
		// A trailing number picks the Nth match only when the whole argument names no element,
		// e.g. "Play 2" gives the second "Play". If the number fails to parse, n becomes 0, and
		// Skip(-1) skips nothing.
		if(!items.Any(i => Is(i, arg)) && t.Length > 1 && int.TryParse(t[t.Length - 1], out n)) name = arg.Substring(0, arg.LastIndexOf(' '));
		UIListItem e = items.Where(i => Is(i, name)).Skip(n - 1).FirstOrDefault();
		if(e.name == null) throw new ArgumentException("not on screen: " + arg);
		Input.SetMousePosition(new Vector3(e.x + e.width / 2, Screen.height - (e.y + e.height / 2), 0));
	}

	static bool Is(UIListItem i, string name)
	{
		// Sprite elements can also be named without their ".png".
		return i.name == name || i.name == name + ".png";
	}

	static void PrintScreen()
	{
		foreach(UIListItem i in UI.ListVisible())
			Console.WriteLine(string.Format(inv, "{0} \"{1}\" {2:0} {3:0} {4:0} {5:0}", i.kind, i.name.Replace("\n", "\\n"), i.x, i.y, i.width, i.height));
		foreach(string l in GUI.labels) Console.WriteLine("label \"" + l + "\"");
	}

	static void Objects()
	{
		foreach(GameObject g in GameObject.all.ToList())
			if(g.activeInHierarchy)
			{
				Vector3 p = g.transform.position;
				Console.WriteLine(string.Format(inv, "object \"{0}\" {1:0.##} {2:0.##} {3:0.##}", g.name, p.x, p.y, p.z));
			}
	}
}
