// Stand-in for the UI toolkit: positioned elements, sprites, buttons, progress bars and containers.
using System;
using System.Collections.Generic;
using UnityEngine;

// Coordinates: localPosition is relative to parentUIObject (else the screen's top-left), y negative
// downward. ox/oy is where the origin sits inside the element's box (0 top-left, 0.5 centre).
public class UIObject
{
	public UIToolkit manager;
	public UIObject parentUIObject;
	public UIAnchorInfo anchorInfo;
	public Vector3 localScale = Vector3.one;
	public Color color = Color.white;
	internal int depth = 1;
	internal float ox, oy;
	Vector3 lp;
	float offX, offY;
	bool percent, anchored;

	public virtual bool hidden { get; set; }
	public virtual float width => 0;
	public virtual float height => 0;
	internal virtual string Name => null;
	public Vector3 scale { get => localScale; set => localScale = value; }
	public Vector3 localPosition { get => lp; set { lp = value; anchored = false; } }
	public Vector3 position => parentUIObject == null ? lp : parentUIObject.position + lp;

	// Box on screen in pixels, top-left origin, y downward; a negative size extends the other way.
	internal Rect box()
	{
		Vector3 p = position;
		float w = width, h = height, x = p.x - ox * w, y = -p.y - oy * h;
		if (w < 0) { x += w; w = -w; }
		if (h < 0) { y += h; h = -h; }
		return new Rect(x, y, w, h);
	}

	internal bool Hit(float x, float y)
	{
		Rect r = box();
		return UI.Visible(this) && x >= r.x && x < r.x + r.width && y >= r.y && y < r.y + r.height;
	}

	static float Frac(UIxAnchor a) => a == UIxAnchor.Left ? 0 : a == UIxAnchor.Center ? 0.5f : 1;
	static float Frac(UIyAnchor a) => a == UIyAnchor.Top ? 0 : a == UIyAnchor.Center ? 0.5f : 1;

	void Place(float y, float x, UIyAnchor originY, UIxAnchor originX, UIyAnchor ya, UIxAnchor xa, bool pct)
	{
		anchorInfo.OriginUIyAnchor = originY;
		anchorInfo.OriginUIxAnchor = originX;
		anchorInfo.UIyAnchor = ya;
		anchorInfo.UIxAnchor = xa;
		offX = x;
		offY = y;
		percent = pct;
		anchored = true;
		refreshPosition();
	}

	// Offsets are points (or fractions of the parent's size) inward from the named edge of the
	// anchor parent (anchorInfo.ParentUIObject, else parentUIObject, else the screen).
	public void refreshPosition()
	{
		if (!anchored)
			return;
		UIAnchorInfo a = anchorInfo;
		UIObject ap = a.ParentUIObject ?? parentUIObject;
		Rect r = ap == null ? new Rect(0, 0, Screen.width, Screen.height) : ap.box();
		float dx = percent ? offX * r.width : offX * UI.scaleFactor, dy = percent ? offY * r.height : offY * UI.scaleFactor;
		float fx = Frac(a.OriginUIxAnchor), fy = Frac(a.OriginUIyAnchor);
		float px = r.x + fx * r.width + (fx == 1 ? -dx : dx), py = r.y + fy * r.height + (fy == 1 ? -dy : dy);
		Vector3 pp = parentUIObject == null ? Vector3.zero : parentUIObject.position;
		lp = new Vector3(px + (ox - Frac(a.UIxAnchor)) * width - pp.x, -(py + (oy - Frac(a.UIyAnchor)) * height) - pp.y, lp.z);
	}

	public void pixelsFromTopLeft(float top, float left, UIyAnchor ya = UIyAnchor.Top, UIxAnchor xa = UIxAnchor.Left) => Place(top, left, UIyAnchor.Top, UIxAnchor.Left, ya, xa, false);
	public void pixelsFromTopRight(float top, float right) => Place(top, right, UIyAnchor.Top, UIxAnchor.Right, UIyAnchor.Top, UIxAnchor.Right, false);
	public void pixelsFromBottomLeft(float bottom, float left, UIyAnchor ya = UIyAnchor.Bottom, UIxAnchor xa = UIxAnchor.Left) => Place(bottom, left, UIyAnchor.Bottom, UIxAnchor.Left, ya, xa, false);
	public void pixelsFromBottomRight(float bottom, float right) => Place(bottom, right, UIyAnchor.Bottom, UIxAnchor.Right, UIyAnchor.Bottom, UIxAnchor.Right, false);
	public void pixelsFromCenter(float y, float x, UIyAnchor ya = UIyAnchor.Center, UIxAnchor xa = UIxAnchor.Center) => Place(y, x, UIyAnchor.Center, UIxAnchor.Center, ya, xa, false);
	public void positionCenter() => Place(0, 0, UIyAnchor.Center, UIxAnchor.Center, UIyAnchor.Center, UIxAnchor.Center, false);
	public void positionFromCenter(float y, float x = 0) => Place(y, x, UIyAnchor.Center, UIxAnchor.Center, UIyAnchor.Center, UIxAnchor.Center, true);
	public void positionFromBottomLeft(float bottom, float left, UIyAnchor ya, UIxAnchor xa) => Place(bottom, left, UIyAnchor.Bottom, UIxAnchor.Left, ya, xa, true);

	internal Vector3 Get(UIAnimationProperty p) => p == UIAnimationProperty.Position ? lp : p == UIAnimationProperty.Scale ? localScale : new Vector3(color.a, 0, 0);

	internal void Set(UIAnimationProperty p, Vector3 v)
	{
		if (p == UIAnimationProperty.Position)
			localPosition = v;
		else if (p == UIAnimationProperty.Scale)
			localScale = v;
		else
			color.a = v.x;
	}

	public void fromTo(float duration, UIAnimationProperty p, Vector3 from, Vector3 to, Func<float, float> ease) => UI.Animate(this, p, from, to, duration, ease);
	public void to(float duration, UIAnimationProperty p, Vector3 target, Func<float, float> ease) => fromTo(duration, p, Get(p), target, ease);
	public void alphaTo(float duration, float alpha, Func<float, float> ease) => alphaFromTo(duration, color.a, alpha, ease);
	public void alphaFromTo(float duration, float from, float to, Func<float, float> ease) => fromTo(duration, UIAnimationProperty.Alpha, new Vector3(from, 0, 0), new Vector3(to, 0, 0), ease);
	public void scaleTo(float duration, Vector3 target, Func<float, float> ease) => fromTo(duration, UIAnimationProperty.Scale, localScale, target, ease);
	public void scaleFromTo(float duration, Vector3 from, Vector3 to, Func<float, float> ease) => fromTo(duration, UIAnimationProperty.Scale, from, to, ease);
}

public class UISprite : UIObject
{
	public UIUVRect uvFrame;
	float w0, h0;

	public UISprite(UIToolkit manager, Rect frame, int depth, UIUVRect uvFrame)
	{
		this.manager = manager;
		this.depth = depth;
		this.uvFrame = uvFrame;
		w0 = frame.width;
		h0 = frame.height;
		localPosition = new Vector3(frame.x, -frame.y, 0);
		// The sprite is only recorded in UI.all for listing and hit tests here and nothing is
		// drawn, unlike the toolkit, which renders each sprite from its atlas.
		UI.all.Add(this);
	}

	public override float width => w0 * localScale.x;
	public override float height => h0 * localScale.y;
	internal override string Name => uvFrame.file;

	// A negative width draws the sprite mirrored, leftward from its origin.
	public void setSize(float width, float height)
	{
		w0 = width;
		h0 = height;
	}

	// Moves the origin to the centre; the sprite stays where it is on screen.
	public void centerize()
	{
		localPosition += new Vector3((0.5f - ox) * width, -(0.5f - oy) * height, 0);
		ox = oy = 0.5f;
	}

	public virtual void setSpriteImage(string filename) => uvFrame = manager.uvRectForFilename(filename);
}

public class UIButton : UISprite
{
	public UIUVRect highlightedUVframe;
	internal bool down;
	public event Action<UIButton> onTouchUpInside;

	public UIButton(UIToolkit manager, Rect frame, int depth, UIUVRect uvFrame, UIUVRect highlightedUVframe) : base(manager, frame, depth, uvFrame)
	{
		this.highlightedUVframe = highlightedUVframe;
	}

	public static UIButton create(UIToolkit manager, string filename, string highlightedFilename, int xPos, int yPos, int depth = 1) =>
		new UIButton(manager, UIToolkit.FrameAt(xPos, yPos), depth, manager.uvRectForFilename(filename), manager.uvRectForFilename(highlightedFilename));

	internal override string Name => down ? highlightedUVframe.file : base.Name;
	internal void Fire() => onTouchUpInside?.Invoke(this);
}

// Its origin is its centre (it zooms about it).
public class UIZoomButton : UIButton
{
	public UIZoomButton(UIToolkit manager, Rect frame, int depth, UIUVRect uvFrame, UIUVRect highlightedUVframe) : base(manager, frame, depth, uvFrame, highlightedUVframe)
	{
		centerize();
	}

	public static new UIZoomButton create(UIToolkit manager, string filename, string highlightedFilename, int xPos, int yPos, int depth = 1) =>
		new UIZoomButton(manager, UIToolkit.FrameAt(xPos, yPos), depth, manager.uvRectForFilename(filename), manager.uvRectForFilename(highlightedFilename));

	public static UIZoomButton create(string filename, string highlightedFilename, int xPos, int yPos) => create(UI.firstToolkit, filename, highlightedFilename, xPos, yPos);
}

// Drawn from its left edge over value (0..1) of its width when resizeTextureOnChange is set.
public class UIProgressBar : UISprite
{
	public bool resizeTextureOnChange;
	public float value = 1;

	public UIProgressBar(UIToolkit manager, Rect frame, int depth, UIUVRect uvFrame) : base(manager, frame, depth, uvFrame) { }

	/// <summary>
	/// rightToLeft is ignored here, so the bar always shrinks toward its left edge; the toolkit
	/// uses it to fill the bar from the right instead.
	/// </summary>
	public static UIProgressBar create(UIToolkit manager, string filename, int xPos, int yPos, bool rightToLeft, int depth) =>
		new UIProgressBar(manager, UIToolkit.FrameAt(xPos, yPos), depth, manager.uvRectForFilename(filename));

	public override float width => base.width * (resizeTextureOnChange ? Mathf.Clamp01(value) : 1);
}

// A box of _width x _height with its origin at the top-left; hiding it hides its children.
public class UIAbstractContainer : UIObject
{
	public enum UILayoutType { AbsoluteLayout }

	protected float _width, _height;
	List<UISprite> children = new List<UISprite>();
	bool updating;

	public UIAbstractContainer(UILayoutType layoutType) { }

	public override float width => _width;
	public override float height => _height;

	public override bool hidden {
		get { return base.hidden; }
		set {
			base.hidden = value;
			foreach (UISprite child in children)
				child.hidden = value;
		}
	}

	public void addChild(params UISprite[] sprites)
	{
		foreach (UISprite child in sprites) {
			child.parentUIObject = this;
			children.Add(child);
		}
		if (!updating)
			layoutChildren();
	}

	public void beginUpdates() => updating = true;

	public void endUpdates()
	{
		updating = false;
		layoutChildren();
	}

	protected virtual void layoutChildren()
	{
		foreach (UISprite child in children)
			child.refreshPosition();
	}
}
