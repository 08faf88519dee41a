// Stand-in for the game engine: Java calls, routed to objects registered under the Java class's name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal object target;

		internal AndroidJavaObject(object target)
		{
			this.target = target;
		}

		public void Call(string methodName, params object[] args)
		{
			Invoke(methodName, args);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			object r = Invoke(methodName, args);
			return r is T || typeof(T) != typeof(AndroidJavaObject) ? (T)r : (T)(object)new AndroidJavaObject(r);
		}

		internal object Invoke(string methodName, object[] args)
		{
			return target.GetType().GetMethod(methodName, Array.ConvertAll(args, a => a.GetType())).Invoke(target, args);
		}

		/// <summary>
		/// Releases nothing here; Unity's Dispose frees the underlying Java reference.
		/// </summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		static Dictionary<string, object> registered = new Dictionary<string, object>();

		public static void Register(string javaClassName, object target)
		{
			registered[javaClassName] = target;
		}

		public AndroidJavaClass(string className) : base(registered[className]) { }

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return Call<T>(methodName, args);
		}
	}
}
