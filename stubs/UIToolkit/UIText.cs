// Stand-in for the UI toolkit: bitmap fonts and text instances, measured from the size in the font name.
using System;
using UnityEngine;

public class UIText
{
	internal UIToolkit manager;
	internal int size;
	public float lineWrapWidth;
	public UITextLineWrapMode wrapMode;
	public UITextAlignMode alignMode;
	public UITextVerticalAlignMode verticalAlignMode;

	// "futura-19": lines 19 px high, every character 0.5 x 19 px wide.
	public UIText(UIToolkit manager, string fontName, string textureFile)
	{
		this.manager = manager;
		size = int.Parse(fontName.Substring(fontName.LastIndexOf('-') + 1));
	}

	public UIText(string fontName, string textureFile) : this(UI.firstToolkit, fontName, textureFile) { }

	public UITextInstance addTextInstance(string text, float xPos = 0, float yPos = 0, float scale = 1, int depth = 1, Color? color = null, UITextAlignMode? alignMode = null, UITextVerticalAlignMode? verticalAlignMode = null) =>
		new UITextInstance(this, text, xPos, yPos, scale, depth, color ?? Color.white, alignMode ?? this.alignMode, verticalAlignMode ?? this.verticalAlignMode);
}

// Its origin is the align point: left/centre/right, top/middle/bottom of the text's box.
public class UITextInstance : UIObject
{
	UIText font;
	float textScale;
	string _text;
	int lines, chars;

	internal UITextInstance(UIText font, string text, float x, float y, float scale, int depth, Color color, UITextAlignMode align, UITextVerticalAlignMode verticalAlign)
	{
		this.font = font;
		manager = font.manager;
		textScale = scale;
		this.depth = depth;
		this.color = color;
		alignMode = align;
		oy = (int)verticalAlign * 0.5f;
		localPosition = new Vector3(x, -y, 0);
		this.text = text;
		UI.all.Add(this);
	}

	public UITextAlignMode alignMode { get => (UITextAlignMode)(int)(ox * 2); set => ox = (int)value * 0.5f; }
	float advance => font.size * 0.5f * textScale;
	public override float width => chars * advance;
	public override float height => lines * font.size * textScale;
	internal override string Name => _text;

	// Wrapping uses the font's settings at the time the text is set (greedy, by words).
	public string text {
		get { return _text; }
		set {
			_text = value;
			lines = chars = 0;
			int max = font.wrapMode == UITextLineWrapMode.MinimumLength && font.lineWrapWidth > 0 ? Math.Max(1, (int)(font.lineWrapWidth * UI.scaleFactor / advance)) : int.MaxValue;
			foreach (string paragraph in value.Split('\n')) {
				int len = 0;
				lines++;
				foreach (string word in paragraph.Split(' ')) {
					if (len > 0 && len + 1 + word.Length > max) {
						lines++;
						len = 0;
					}
					len += (len > 0 ? 1 : 0) + word.Length;
					chars = Math.Max(chars, len);
				}
			}
		}
	}
}
