// Stand-in for the game engine: the frame loop, scene loading, messages, coroutines and time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal double until;
		internal int mark;
		internal bool done;
	}

	public static class Time
	{
		internal static double now, real;
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		public static float deltaTime { get; internal set; }
		public static float time { get { return (float)now; } }
		public static float realtimeSinceStartup { get { return (float)real; } }
	}

	public static class EngineHost
	{
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static List<Coroutine> routines = new List<Coroutine>();
		internal static List<Object> doomed = new List<Object>();
		static bool loading;
		static double accumulator;
		static int frame, fixedStep;
		internal static string pendingLevel;
		public static bool quit;
		public static string currentScene;

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		// Every object of the scene exists before any Awake/OnEnable runs.
		public static void LoadScene(string name)
		{
			loading = true;
			foreach (GameObject go in GameObject.all.ToArray())
				if (go.transform.parent == null && !go.kept)
					Kill(go);
			int first = GameObject.all.Count;
			scenes[name]();
			currentScene = name;
			loading = false;
			foreach (GameObject go in GameObject.all.GetRange(first, GameObject.all.Count - first))
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour m)
						Sync(m);
		}

		public static void Frame()
		{
			frame++;
			Input.BeginFrame();
			// Every frame lasts exactly one sixtieth of a second scaled by timeScale here, whereas
			// Unity measures the real time the frame took.
			float dt = Time.timeScale / 60f;
			// realtimeSinceStartup also advances a fixed 1/60 s per frame here instead of
			// following the wall clock as in Unity.
			Time.real += 1 / 60.0;
			Time.now += dt;
			RunStarts();
			for (accumulator += dt; accumulator >= Time.fixedDeltaTime - 1e-6; accumulator -= Time.fixedDeltaTime)
			{
				Time.deltaTime = Time.fixedDeltaTime;
				Send("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				fixedStep++;
				Resume(true);
			}
			Time.deltaTime = dt;
			RunStarts();
			Send("Update");
			Resume(false);
			Send("LateUpdate");
			GUI.BeginFrame();
			// OnGUI runs once per frame here; Unity calls it once per GUI event, at least for
			// layout and repaint.
			Send("OnGUI");
			Object[] dead = doomed.ToArray();
			doomed.Clear();
			foreach (Object o in dead)
				Kill(o);
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
		}

		public static void Pause(bool paused) { Send("OnApplicationPause", paused, false); }

		internal static void Quit()
		{
			Send("OnApplicationQuit", null, false);
			quit = true;
		}

		static void RunStarts()
		{
			foreach (GameObject go in GameObject.all.ToArray())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour m && m.live && !m.started)
					{
						m.started = true;
						Call(m, "Start");
					}
		}

		// To live, started behaviours (update), or to awakened ones on active objects.
		static void Send(string name, object arg = null, bool update = true)
		{
			foreach (GameObject go in GameObject.all.ToArray())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour m && (update ? m.live && m.started : m.awoken && go.activeInHierarchy))
						Call(m, name, arg);
		}

		internal static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo mi))
				return mi;
			for (Type t = type; mi == null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo c in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (c.Name == name && c.GetParameters().Length <= 1)
					{
						mi = c;
						break;
					}
			return methods[(type, name)] = mi;
		}

		// Like the engine, an exception in a script is logged and the frame goes on.
		internal static void Call(MonoBehaviour m, string name, object arg = null)
		{
			MethodInfo mi = Method(m.GetType(), name);
			if (mi == null)
				return;
			try
			{
				// A Start or other message that returns IEnumerator is only invoked here, so its
				// body never runs, whereas Unity starts such a method as a coroutine.
				mi.Invoke(m, mi.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}

		// Brings a behaviour's Awake/OnEnable/OnDisable up to date with its object's state.
		internal static void Sync(MonoBehaviour m)
		{
			if (loading || m.destroyed)
				return;
			if (!m.awoken && m.gameObject.activeInHierarchy)
			{
				m.awoken = true;
				Call(m, "Awake");
			}
			bool active = m.gameObject.activeInHierarchy, live = active && m.enabled && !m.destroyed;
			if (live == m.live)
				return;
			m.live = live;
			if (!active)
				Stop(m);
			Call(m, live ? "OnEnable" : "OnDisable");
		}

		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour m)
					Sync(m);
			foreach (Transform t in go.transform.children.ToArray())
				Activate(t.gameObject);
		}

		static void Kill(Object o)
		{
			if (o.destroyed)
				return;
			if (o is GameObject go)
			{
				foreach (Transform t in go.transform.children.ToArray())
					Kill(t.gameObject);
				foreach (Component c in go.components.ToArray())
					Kill(c);
				go.transform.parentT?.children.Remove(go.transform);
				GameObject.all.Remove(go);
			}
			else if (o is Component c)
			{
				if (c is MonoBehaviour m)
				{
					Stop(m);
					if (m.live)
					{
						m.live = false;
						Call(m, "OnDisable");
					}
					if (m.awoken)
						Call(m, "OnDestroy");
				}
				c.gameObject.components.Remove(c);
			}
			o.destroyed = true;
		}

		// Deep copy of the hierarchy; references to objects inside it are pointed at their copies.
		internal static Object Clone(Object original)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(src, null, map);
			copy.transform.position = src.transform.position;
			copy.transform.rotation = src.transform.rotation;
			foreach (Object o in map.Values)
				if (o is Component c && !(c is Transform))
					for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if (f.GetValue(c) is Object v && map.TryGetValue(v, out Object r))
								f.SetValue(c, r);
			Activate(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject g, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject n = new GameObject(parent == null ? g.name + "(Clone)" : g.name) { tag = g.tag, active = g.active };
			Transform t = n.transform;
			map[g] = n;
			map[g.transform] = t;
			t.parentT = parent;
			parent?.children.Add(t);
			t.localPosition = g.transform.localPosition;
			t.localRotation = g.transform.localRotation;
			t.localScale = g.transform.localScale;
			foreach (Component c in g.components)
				if (!(c is Transform))
				{
					Component k = n.Attach((Component)c.Copy());
					if (k is MonoBehaviour m)
						m.awoken = m.live = m.started = false;
					map[c] = k;
				}
			foreach (Transform child in g.transform.children)
				CloneTree(child.gameObject, t, map);
			return n;
		}

		internal static Coroutine Run(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			routines.Add(c);
			Step(c);
			return c;
		}

		static void Stop(MonoBehaviour m)
		{
			foreach (Coroutine c in routines.FindAll(r => r.owner == m))
			{
				c.done = true;
				routines.Remove(c);
			}
		}

		static void Step(Coroutine c)
		{
			bool more = false;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
			if (!more)
			{
				c.done = true;
				routines.Remove(c);
				return;
			}
			c.wait = c.routine.Current;
			c.mark = c.wait is WaitForFixedUpdate ? fixedStep : frame;
			if (c.wait is WaitForSeconds w)
				c.until = Time.now + w.seconds;
		}

		// null: next frame; WaitForSeconds: scaled time; WaitForFixedUpdate: after the next fixed step.
		static void Resume(bool fixedPhase)
		{
			foreach (Coroutine c in routines.ToArray())
			{
				if (c.done)
					continue;
				// A yielded Coroutine resumes the next frame like null here, whereas Unity waits
				// until that coroutine finishes.
				bool ready = fixedPhase ? c.wait is WaitForFixedUpdate && c.mark < fixedStep
					: c.wait is WaitForSeconds ? c.mark < frame && Time.now >= c.until - 1e-6
					: !(c.wait is WaitForFixedUpdate) && c.mark < frame;
				if (ready)
					Step(c);
			}
		}
	}
}
