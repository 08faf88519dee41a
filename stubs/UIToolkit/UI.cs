// Stand-in for the UI toolkit: global state, screen listing, enums, texture info, animations and easing.
using System;
using System.Collections.Generic;
using UnityEngine;

public struct UIListItem
{
	public string kind;
	public string name;
	public float x, y, width, height;
}

public enum UIxAnchor { Left, Right, Center }
public enum UIyAnchor { Top, Bottom, Center }
public enum UITextAlignMode { Left, Center, Right }
public enum UITextVerticalAlignMode { Top, Middle, Bottom }
public enum UITextLineWrapMode { None, MinimumLength }
public enum UIAnimationProperty { Position, Scale, Alpha }

public struct UIAnchorInfo
{
	public UIObject ParentUIObject;
	public UIxAnchor UIxAnchor, OriginUIxAnchor;
	public UIyAnchor UIyAnchor, OriginUIyAnchor;
}

public struct UIUVRect
{
	internal string file;
}

public struct UITextureInfo
{
	public Rect frame;
	public Vector2 sourceSize;
	public UIUVRect uvRect;
}

public static class Easing
{
	public static class Linear
	{
		public static float easeIn(float t) => t;
		public static float easeOut(float t) => t;
		public static float easeInOut(float t) => t;
	}

	public static class Exponential
	{
		public static float easeOut(float t) => t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
	}

	public static class Back
	{
		public static float easeIn(float t) => t * t * (2.70158f * t - 1.70158f);
	}
}

public static class UI
{
	/// <summary>
	/// Stays 1 here unless set from outside, whereas the toolkit raises it for high-resolution
	/// screens and their textures.
	/// </summary>
	public static int scaleFactor = 1;
	internal static List<UIObject> all = new List<UIObject>();
	internal static List<UIToolkit> toolkits = new List<UIToolkit>();
	static List<Anim> anims = new List<Anim>();

	class Anim
	{
		public UIObject o;
		public UIAnimationProperty p;
		public Vector3 a, b;
		public float d, t;
		public Func<float, float> e;
	}

	internal static UIToolkit firstToolkit => toolkits.Find(t => (bool)t);

	// Visible: not hidden itself or through a parent, toolkit alive, alpha above 0.
	internal static bool Visible(UIObject o)
	{
		if (!o.manager || o.color.a <= 0)
			return false;
		for (; o != null; o = o.parentUIObject)
			if (o.hidden)
				return false;
		return true;
	}

	public static List<UIListItem> ListVisible()
	{
		List<UIListItem> list = new List<UIListItem>();
		foreach (UIObject o in all) {
			if (string.IsNullOrEmpty(o.Name) || !Visible(o))
				continue;
			Rect r = o.box();
			if (r.xMax <= 0 || r.yMax <= 0 || r.x >= Screen.width || r.y >= Screen.height)
				continue;
			list.Add(new UIListItem { kind = o is UIButton ? "button" : o is UISprite ? "sprite" : "text", name = o.Name, x = r.x, y = r.y, width = r.width, height = r.height });
		}
		return list;
	}

	// Front-most button under a screen point (top-left origin): smallest depth, later created on ties.
	internal static UIButton ButtonAt(float x, float y)
	{
		UIButton best = null;
		foreach (UIObject o in all)
			if (o is UIButton b && b.Hit(x, y) && (best == null || b.depth <= best.depth))
				best = b;
		return best;
	}

	internal static void Animate(UIObject o, UIAnimationProperty p, Vector3 a, Vector3 b, float d, Func<float, float> e)
	{
		anims.RemoveAll(x => x.o == o && x.p == p);
		anims.Add(new Anim { o = o, p = p, a = a, b = b, d = d, e = e });
		o.Set(p, a);
	}

	internal static void Step(float dt)
	{
		foreach (Anim x in anims.ToArray()) {
			x.t += dt;
			bool end = x.t >= x.d;
			x.o.Set(x.p, end ? x.b : x.a + (x.b - x.a) * x.e(x.t / x.d));
			if (end)
				anims.Remove(x);
		}
	}
}
