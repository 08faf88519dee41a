// Stand-in for the UI toolkit: the toolkit behaviour (placeholder atlas frames, touch input, animation clock).
using UnityEngine;

public class UIToolkit : MonoBehaviour
{
	// Every frame of every atlas is a blank placeholder of this size.
	internal const int FrameSize = 64;
	static bool handled;
	static UIButton pressed;

	void Awake()
	{
		UI.toolkits.RemoveAll(t => !t);
		UI.all.RemoveAll(o => !o.manager);
		UI.toolkits.Add(this);
	}

	public UIUVRect uvRectForFilename(string file) => new UIUVRect { file = file };

	public UITextureInfo textureInfoForFilename(string file) =>
		new UITextureInfo { frame = new Rect(0, 0, FrameSize, FrameSize), sourceSize = new Vector2(FrameSize, FrameSize), uvRect = uvRectForFilename(file) };

	internal static Rect FrameAt(int x, int y) => new Rect(x, y, FrameSize, FrameSize);

	public UISprite addSprite(string file, int x = 0, int y = 0, int depth = 1) => new UISprite(this, FrameAt(x, y), depth, uvRectForFilename(file));

	// Only the first toolkit to update in a frame handles touches and animations; LateUpdate re-arms.
	void Update()
	{
		if (handled)
			return;
		handled = true;
		UI.Step(Time.deltaTime);
		Vector3 m = Input.mousePosition;
		float x = m.x, y = Screen.height - m.y;
		if (Input.GetMouseButtonDown(0)) {
			pressed = UI.ButtonAt(x, y);
			if (pressed != null)
				pressed.down = true;
		}
		if (Input.GetMouseButtonUp(0) && pressed != null) {
			UIButton b = pressed;
			pressed = null;
			b.down = false;
			if (b.Hit(x, y))
				b.Fire();
		}
	}

	void LateUpdate()
	{
		handled = false;
	}
}
