/*
 * Lays out the country flags as a three-column grid of buttons under a title sprite, with a
 * back-arrow button. Tapping a flag raises onCountrySelected with that flag's index in
 * FlagsFilenames, and tapping the arrow raises onBack. The flag scale is the largest, at most 1,
 * that fits the grid across the screen width and into the height left after the arrow, the title
 * and a 60-pixel scaled margin.
 */
using UnityEngine;

public class SelectCountryLayer : LayerBase
{
	protected string[] flagSpriteFilenames;

	public event OnClickAction onBack;
	public event OnClickActionWithTag onCountrySelected;

	public void Init(UIToolkit toolkit, UIToolkit messageToolkit, string messageFilename)
	{
		flagSpriteFilenames = GameConstants.Instance.FlagsFilenames;
		beginUpdates();
		
		UITextureInfo backSprite = messageToolkit.textureInfoForFilename("back-arrow.png");	
		UITextureInfo refInfo = toolkit.textureInfoForFilename(flagSpriteFilenames[0]);
		var title  = messageToolkit.addSprite(messageFilename, 0, 0);


		float s = 1.0f / UI.scaleFactor;

		float sWidth = refInfo.frame.width ;
		float sHeight = refInfo.frame.height ;
		Debug.Log(sWidth);

		float h = Screen.height - backSprite.sourceSize.y - UI.scaleFactor * 60 - title.height;

		int columns = 3;
		// Rounds up so a partial last row counts: 7 flags give 3 rows.
		int rows = (int)Mathf.Ceil((float)flagSpriteFilenames.Length / columns);

		int row = 0;
		int column = 0;
		int index = 0;

		Debug.Log(Screen.width);

		float spacing = sWidth * 0.1f;
		float w1 = (Screen.width - (columns + 1) * spacing) / (columns);
		float h1 = (h - (rows + 1) * spacing) / (rows +1);

		// Takes the smaller of 1, the width fit and the height fit, so flags never grow past
		// source size.
		float scale = Mathf.Min(1.0f, w1 / sWidth);
		scale = Mathf.Min(scale, h1 / sHeight);

		spacing *= scale;
		sWidth *= scale;
		sHeight *= scale;

		float w = sWidth * columns + spacing * (columns + 1);

		// Centres the grid in the layer's width, then moves in one spacing for the first column.
		float beginx = (width - w) / 2f;
		beginx += spacing;

		float beginy = Screen.height - (rows + 1) * (sHeight + spacing) - backSprite.sourceSize.y;
		float xx = beginx, yy = beginy;

		foreach(var flagFilename in flagSpriteFilenames)
		{
			UIButton button = UIButton.create(toolkit, flagFilename, flagFilename,0, 0);

			// Each lambda captures its own copy; capturing index would report its final value for
			// every flag.
			var fIndex = index;
			button.onTouchUpInside += (a) => {
				onCountrySelected(fIndex);
			};
			button.localScale = new Vector3(scale, scale, button.localScale.z);
			// s converts scaled screen values to the unscaled pixels pixelsFromTopLeft expects.
			button.pixelsFromTopLeft((int)( yy * s), (int)(xx * s), UIyAnchor.Top, UIxAnchor.Left);
			index++;

			// Index was just incremented, so this computes the next button's position.
			column = index % columns;
			row = index / columns;

			xx = beginx + column * (sWidth + spacing);
			yy = beginy + row * (sHeight + spacing);

			addChild(button);
		}

		// Places the arrow one spacing from the left, with its bottom edge one spacing above the
		// screen bottom.
		UIButton bt = UIZoomButton.create(messageToolkit,
		                             "back-arrow.png",
		                             "back-arrow.png",
		                             (int)(spacing),
		                             (int)(Screen.height - spacing - backSprite.sourceSize.y));
		
		title.pixelsFromTopLeft((int)(60 * UI.scaleFactor / UI.scaleFactor), 
			(int)(spacing), UIyAnchor.Top, UIxAnchor.Left); 
		
		addChild(title);

		bt.onTouchUpInside += (a) =>{
			Debug.Log("On back");
			onBack();
		};
		addChild(bt);

		endUpdates();
	}
}
