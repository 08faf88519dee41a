/*
 * A rate prompt: a dialog sprite with wrapped text plus Later and Rate buttons, each reporting
 * through onDialogDone. The text is parented rather than added as a child, so hidden and
 * layoutChildren are overridden to carry it along.
 */
using UnityEngine;

public class RateAppLayer : LayerBase {

	private UIButton rate;
	private UIButton later;	
	private UISprite smiley;
	private UISprite dialog;
	
	private UITextInstance text;

	public string[] rateTexts;

  public RateAppLayer()
	{			
		rateTexts = new string[]
		{
			"If you like this game, please Rate It! More ratings means more New Features!",
			"By rating this game you are helping us to keep it Free!", 
			"Like this Game? Give your support by Rating!",
			"We hope you enjoy this game! Please support us by Rating!"
		};
	}
	public delegate void DialogDoneDelegate(bool success);
	
	public event DialogDoneDelegate onDialogDone;
	
	/// <summary>
	/// Before Init, text is null and only the layer changes.
	/// </summary>
	public override bool hidden
	{
		get { return base.hidden;}
		set
		{
			if(text != null)
			{
				text.hidden = value;
			}
			base.hidden = value;
		}
	}
	
	public void Init(UIToolkit fontsToolkit, UIToolkit sprites)
	{		
		dialog = sprites.addSprite("dialog.png", 0, 0);
		
		UIText font = new UIText(fontsToolkit, "futura-19", "futura-19.png");
		// Wraps at 90 percent of the dialog width, converted by UI.scaleFactor.
		font.lineWrapWidth = dialog.width*0.9f/UI.scaleFactor;
		font.wrapMode= UITextLineWrapMode.MinimumLength;
		var color = new Color(67f/255f, 70f/255f, 54f/255f);
		text = font.addTextInstance(RandomRateText(), 0.0f,0.0f, 1.0f, 0, color, UITextAlignMode.Center, UITextVerticalAlignMode.Top);
		
		text.positionFromCenter(-0.05f, -0.005f);

		text.parentUIObject = this;

		dialog.positionCenter();
		
		later = UIZoomButton.create(sprites, "later-button.png", "later-button.png",0,0);
		later.pixelsFromCenter(60, -75);

		// onDialogDone is raised without a null check, so a subscriber must exist before any tap.
		later.onTouchUpInside += (a)=>{
			onDialogDone(false);
			Analytics.instance.OnRateDialogClosed(false);
		};
		
		rate = UIZoomButton.create(sprites, "rate-button.png", "rate-button.png",0,0);
		rate.pixelsFromCenter(60, 50);
		rate.onTouchUpInside += (a)=>{
			onDialogDone(true);
			// Saved before the store opens, so Menu's resume check stops offering the prompt.
			PlayerSettings.instance.Model.playerRatedApp = true;
			PlayerSettings.instance.Save();
			GGSupportMenu.instance.showRateApp(ConfigBase.instance.rateProvider);	
			Analytics.instance.OnRateDialogClosed(true);
		};

		addChild(dialog);
		addChild(rate);
		addChild(later);
	}
	
	public string RandomRateText()
	{
		// Integer Random.Range excludes its maximum, so the index is in range; rateTexts must hold
		// at least one string.
		return rateTexts[Random.Range(0, rateTexts.Length)%rateTexts.Length];
	}
	
	public void SetText(string newText)
	{
		text.text = newText;
	}
	
	protected override void layoutChildren()
	{
		text.refreshPosition();
		base.layoutChildren();
	}
		
}
