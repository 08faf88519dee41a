// Stand-in for the game engine: renderers, materials, textures, meshes, sound, resources, GUI labels and cameras.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object { }
	public class Texture2D : Texture { }

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		Material instance;
		public bool enabled = true;
		public Material material { get { return instance ?? (instance = new Material()); } }
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Bounds bounds;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		/// <summary>
		/// Plays no audio, unlike Unity: it only logs the clip's name.
		/// </summary>
		public void PlayOneShot(AudioClip clip)
		{
			Debug.Log("sound: " + clip.name);
		}
	}

	public static class Resources
	{
		// The art is missing: a blank placeholder named as asked.
		public static Object Load(string path)
		{
			return new Texture2D { name = path };
		}
	}

	public static class GUI
	{
		public static List<string> labels = new List<string>();

		internal static void BeginFrame()
		{
			labels.Clear();
		}

		/// <summary>
		/// Draws nothing: the text is only added to labels, which BeginFrame clears.
		/// </summary>
		public static void Label(Rect position, string text)
		{
			labels.Add(text);
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.all)
					if (go.activeInHierarchy && go.tag == "MainCamera" && go.GetComponent<Camera>() != null)
						return go.GetComponent<Camera>();
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		// Perspective, vertical field of view 60 degrees, the screen's aspect.
		public Ray ViewportPointToRay(Vector3 p)
		{
			float t = MathF.Tan(MathF.PI / 6);
			Vector3 d = new Vector3((2 * p.x - 1) * t * Screen.width / Screen.height, (2 * p.y - 1) * t, 1);
			return new Ray(transform.position, transform.TransformDirection(d));
		}
	}
}
