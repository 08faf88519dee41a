// Stand-in for the game engine: animators with bool parameters leading to timed states.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public int nameHash;
		public float normalizedTime;
	}

	public class Animator : Behaviour
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		Dictionary<string, (string name, float length)> states = new Dictionary<string, (string, float)>();
		(string name, float length) state;
		float entered;

		// The controller asset is missing: the host says which state a parameter's value leads to.
		public void SetBoolState(string parameter, bool value, string fullStateName, float clipLength)
		{
			states[parameter + "=" + value] = (fullStateName, clipLength);
			if (state.name == null && GetBool(parameter) == value)
				Enter(states[parameter + "=" + value]);
		}

		public bool GetBool(string name)
		{
			return bools.TryGetValue(name, out bool v) && v;
		}

		public void SetBool(string name, bool value)
		{
			bools[name] = value;
			if (states.TryGetValue(name + "=" + value, out var s) && s.name != state.name)
				Enter(s);
		}

		void Enter((string, float) s)
		{
			state = s;
			entered = Time.time;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (state.name == null)
				return new AnimatorStateInfo();
			return new AnimatorStateInfo { nameHash = StringToHash(state.name), normalizedTime = (Time.time - entered) / state.length };
		}

		// FNV-1a, stable across runs.
		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name)
				h = (h ^ c) * 16777619;
			return (int)h;
		}
	}
}
