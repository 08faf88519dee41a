/*
 * Modal dialog layer that shows a background sprite and wrapped text, and either a Yes/Cancel pair
 * or a single OK button, then reports the choice through onDialogDone. Init must run first to
 * build the sprites and wire the buttons. SetStyle, SetText and the Show methods afterwards only
 * change visibility and text.
 */
using UnityEngine;

public class DialogLayer : LayerBase {

	public enum Style {
		YesNo,
		Ok
	}

	public Style dialogStyle = Style.YesNo;

	public delegate void DialogDoneDelegate ( bool success ) ;
	public event DialogDoneDelegate onDialogDone;

	//buttons
	private UIButton yes;
	private UIButton ok;
	private UIButton cancel;

	//visuals
	private UISprite dialog;
	private UITextInstance text;

	/// <summary>
	/// Depth shared by the dialog sprite and the buttons; the text is placed one z step away from
	/// them.
	/// </summary>
	private int z = -1;

	public int data {
		get;
		set;
	}

	public override bool hidden {
		// Showing the layer reapplies dialogStyle so that only the buttons for the current style
		// end up visible.
		set {
			base.hidden = value;
			if(!value) {
				SetStyle( dialogStyle );
			}
		}
		get {
			return base.hidden;
		}
	}


	public void Init(UIToolkit fontsToolkit, UIToolkit sprites, UIText font, Style dialogStyle) {

		//dialog
		dialog = sprites.addSprite( "dialog.png", 0, 0, this.z );
		dialog.positionCenter();

		this.dialogStyle = dialogStyle;

		//fonts
		if( font == null)
			font = new UIText( fontsToolkit, "futura-19", "futura-19.png" );

		float topBorder = 15;
		// Text wraps at 90% of the dialog width and starts 15 points below the dialog's top and 5%
		// of its width in from its left edge. Pixel values are divided by UI.scaleFactor to get
		// points.
		font.lineWrapWidth = dialog.width * 0.9f / UI.scaleFactor;
		font.wrapMode = UITextLineWrapMode.MinimumLength;
		Color dialogTextColor = new Color (0x43/255.0f, 0x46/255.0f, 0x36/255.0f);
		text = font.addTextInstance( string.Empty , 0, 0, 1f, this.z - 1, dialogTextColor, UITextAlignMode.Left, UITextVerticalAlignMode.Top );
		text.pixelsFromTopLeft( (int)(-dialog.localPosition.y / UI.scaleFactor + topBorder), (int)( (dialog.localPosition.x + 0.05f * dialog.width ) / UI.scaleFactor) );

		addChild( text );

		//cancel button
		cancel = UIZoomButton.create( sprites, "cancel-button.png", "cancel-button.png", 0, 0, this.z );
		cancel.pixelsFromCenter( 60, -75 );
		cancel.onTouchUpInside +=  delegate( UIButton a ) {
			onDialogDone( false );
		};

		//yes button
		yes = UIZoomButton.create( sprites, "ok-button.png", "ok-button.png", 0, 0, this.z);
		yes.pixelsFromCenter( 60, 50 );
		yes.onTouchUpInside += delegate( UIButton a ) {
			onDialogDone( true );
		};

		//ok button
		ok = UIZoomButton.create( sprites, "ok-button.png", "ok-button.png", 0, 0, this.z);
		// OK is centred horizontally on the dialog and sits 15 points above its bottom edge.
		ok.pixelsFromTopLeft( (int)(( -dialog.localPosition.y + dialog.height - ok.height) / UI.scaleFactor - topBorder), (int)(( dialog.localPosition.x + (dialog.width - ok.width ) * 0.5f) / UI.scaleFactor ));
		ok.onTouchUpInside += delegate( UIButton a ) {
			// With a listener attached, OK reports false and leaves hiding to the listener; with
			// no listener it just hides the dialog.
			if(onDialogDone != null ) {
				onDialogDone ( false );
			} else {
				hidden = true;
			}
		};
		ok.hidden = true;

		addChild( dialog, yes, cancel, ok );
	}

	public void SetStyle( Style style ) {
		dialogStyle = style;

		if(style == Style.Ok ) {
			yes.hidden = true;
			cancel.hidden = true;
			ok.hidden = false;
		}
		if(style == Style.YesNo) {
			yes.hidden = false;
			cancel.hidden = false;
			ok.hidden = true;
		}
	}

	public void SetText( string newText ) {
		text.text = newText;
	}

	/// <summary>
	/// Unhiding first reapplies the previous style, then SetStyle switches to and stores the
	/// requested one.
	/// </summary>
	public void ShowOkWithText( string text )  {
		SetText( text );
		this.hidden = false;
		SetStyle( Style.Ok );
	}

	public void ShowYesNoWithText( string text )  {
		SetText( text );
		this.hidden = false;
		SetStyle( Style.YesNo );
	}

}
