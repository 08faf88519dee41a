/*
 * Menu layer with three difficulty buttons stacked and centred on screen, plus a back arrow near
 * the bottom-left corner. Tapping a difficulty raises onDifficultySelect with that button's
 * inventory item, and tapping the arrow raises onBack. The layout is computed from the first
 * button's texture size and applied to all three buttons.
 */
using UnityEngine;

public class DifficultySelectLayer : LayerBase {

	public delegate void OnDifficultyClick( PlayerInventory.Item item );

	public event LayerBase.OnClickAction onBack;
	public event OnDifficultyClick onDifficultySelect;

	public class ButtonDesc {
		public string filename;
		public PlayerInventory.Item item;
		public ButtonDesc( string filename, PlayerInventory.Item item) {
			this.filename = filename;
			this.item = item;
		}
	}

	public void Init(UIToolkit sprites, UIToolkit sprites2) {
		ButtonDesc[] buttonDescs = new ButtonDesc[3] { new ButtonDesc("novice-difficulty.png", PlayerInventory.Item.EasyModeItem),
			new ButtonDesc("intermediate-difficulty.png", PlayerInventory.Item.MediumModeItem),
			new ButtonDesc("expert-difficulty.png", PlayerInventory.Item.HardModeItem) };

		UITextureInfo backArrowTextureInfo = sprites2.textureInfoForFilename( "back-arrow.png" );
		UITextureInfo buttonTextureInfo = sprites.textureInfoForFilename( buttonDescs[0].filename );
		// The gap is 10% of the button height, and totalY counts a gap after every button. For
		// example, a height of 100 gives a gap of 10 and a totalY of 330, so on a 640-pixel-high
		// screen startY is 155.
		float betweenButtonsSpace = buttonTextureInfo.sourceSize.y * 0.1f;
		float itemYSize = buttonTextureInfo.sourceSize.y;
		float totalY = ( itemYSize + betweenButtonsSpace ) * buttonDescs.Length;

		float startY = (UnityEngine.Screen.height - totalY) / 2.0f;
		float startX = (UnityEngine.Screen.width - buttonTextureInfo.sourceSize.x ) / 2.0f;

		float posX = startX;
		float posY = startY;

		beginUpdates();

		foreach(ButtonDesc desc in buttonDescs ) {
			UIButton button = UIZoomButton.create( sprites, desc.filename, desc.filename, 0, 0);
			button.pixelsFromTopLeft( (int)( posY /  UI.scaleFactor), (int)( posX /  UI.scaleFactor ), UIyAnchor.Top, UIxAnchor.Left );
			// Copied into a per-iteration local so that each closure reports its own item rather
			// than a shared loop variable.
			ButtonDesc currentItem = desc;
			button.onTouchUpInside += delegate( UIButton a ){
				onDifficultySelect( currentItem.item );
			};
			posY += itemYSize + betweenButtonsSpace; 
			addChild( button );
		}

		float borderToEdge = betweenButtonsSpace;
		// Unlike the difficulty buttons, the arrow is placed directly in screen pixels, one gap in
		// from the left and bottom edges.
		UIButton back = UIZoomButton.create( sprites2, "back-arrow.png", "back-arrow.png", (int)(borderToEdge), (int)(UnityEngine.Screen.height - borderToEdge - backArrowTextureInfo.sourceSize.y ) );
		back.onTouchUpInside += delegate( UIButton a ) { onBack(); };
		addChild( back );

		endUpdates();
		
	}

}
