/*
 * Builds a centred results dialog: background, a stars strip at its top, wrapped main text below
 * the stars, a half-transparent progress track with a fill bar, and score and coins lines under
 * it. The setters swap a text and re-centre it horizontally, since its width changes. They need
 * Init to have run, because they use the sprites and text instances it creates. futura19 is
 * shared, so its wrap mode is switched: MinimumLength for the main text, None for the score and
 * coins lines.
 */
using UnityEngine;

public class SuccessDialog : LayerBase
{
	public UIProgressBar progress;
	public UITextInstance mainText;
	public UITextInstance score;

	UISprite progressBck;
	UISprite dialog;
	UISprite stars;
	UIText futura19;
	/// <summary>
	/// Depth base: the dialog is added at z+4 and all other parts at z.
	/// </summary>
	int z;

	UITextInstance coins;

	public void Init(UIToolkit sprites, UIToolkit sprites2, UIToolkit fonts)
	{
		float scrY = 10f;

		beginUpdates();

		dialog = sprites.addSprite("dialog.png", 0, 0, z+4);
		dialog.positionCenter();
		addChild(dialog);

		stars = sprites.addSprite("dialog-stars.png", 0, 0, z);
		stars.pixelsFromTopLeft(
			(int)(-dialog.localPosition.y / UI.scaleFactor),
			(int)((dialog.localPosition.x + (dialog.width - stars.width) * 0.5f) / UI.scaleFactor));
		addChild(stars);
	
		futura19 = new UIText(fonts, "futura-19", "futura-19.png");
		futura19.lineWrapWidth = dialog.width * 0.9f / UI.scaleFactor;
		futura19.wrapMode = UITextLineWrapMode.MinimumLength;

		Color col = new Color (0.2627451f, 0.27450982f, 0.21176471f);

		
		mainText = futura19.addTextInstance("League Completed! Ranking: 10 Place", 0, 0, 1.0f,  z, col, UITextAlignMode.Center, UITextVerticalAlignMode.Top);
		
		mainText.pixelsFromTopLeft(
			(int)((-stars.localPosition.y + stars.height) / UI.scaleFactor),
			(int)((dialog.localPosition.x + (dialog.width - mainText.width) * 0.5f) / UI.scaleFactor));
		addChild(mainText);

		// The track sits 115 scaled pixels plus scrY below the dialog's top.
		float progressY = -dialog.localPosition.y + 115 * UI.scaleFactor + scrY * UI.scaleFactor;

		progressBck = sprites2.addSprite("progress-back.png", 0, 0, z);
		progressBck.pixelsFromTopLeft(
			(int)(progressY / UI.scaleFactor),
			(int)((dialog.localPosition.x + (dialog.width - progressBck.width) * 0.5f) / UI.scaleFactor));
		Color white = Color.white;
		white.a = 0.5f;

		progressBck.color = white;
		addChild(progressBck);

		// The fill is offset one pixel right and down from the track; negating y turns it into a
		// distance from the top.
		progress = UIProgressBar.create(sprites2, "progress-fill.png", 
			(int)progressBck.localPosition.x+1, -(int)progressBck.localPosition.y+1, false, z);
		progress.resizeTextureOnChange = true;
		progress.value = 0.5f;
		addChild(progress);

		// Set before adding the score and coins, so those single lines are added with wrapping
		// off.
		futura19.wrapMode = UITextLineWrapMode.None;
		score = futura19.addTextInstance("Score: +400", 0, 0, 1.0f,  z, col, UITextAlignMode.Center, UITextVerticalAlignMode.Top);

		// scrY is added after dividing, so it is an unscaled 10-pixel gap.
		score.pixelsFromTopLeft(
			(int)((-progressBck.localPosition.y + progressBck.height) / UI.scaleFactor + scrY),
			(int)((dialog.localPosition.x + (dialog.width - score.width) * 0.5f) / UI.scaleFactor));
		addChild(score);

		coins =  futura19.addTextInstance("Coins: +0", 0, 0, 1.0f,  z, col, UITextAlignMode.Center, UITextVerticalAlignMode.Top);
		
		coins.pixelsFromTopLeft(
			(int)((-score.localPosition.y + score.height) / UI.scaleFactor + scrY),
			(int)((dialog.localPosition.x + (dialog.width - coins.width) * 0.5f) / UI.scaleFactor));
		addChild(coins);

		endUpdates();
	}

	public void SetCoins(int coinCount)
	{
		// Uses the same 10-pixel gap as Init, so the coins line keeps its place under the score.
		float scrY = 10f;
		
		string text = "Coins: +" + coinCount.ToString();
		coins.text = text;

		coins.pixelsFromTopLeft(
			(int)((-score.localPosition.y + score.height) / UI.scaleFactor + scrY),
			(int)((dialog.localPosition.x + (dialog.width - coins.width) * 0.5f) / UI.scaleFactor));
	}

	public void SetMainText(string text)
	{
		// Restores wrapping, because SetScore leaves the shared font set to None.
		futura19.lineWrapWidth = dialog.width * 0.9f / UI.scaleFactor;
		futura19.wrapMode = UITextLineWrapMode.MinimumLength;
		mainText.text = text;
		mainText.pixelsFromTopLeft(
			(int)((-stars.localPosition.y + stars.height) / UI.scaleFactor),
			(int)((dialog.localPosition.x + (dialog.width - mainText.width) * 0.5f) / UI.scaleFactor));
	}

	public void SetScore(int scoreNum)
	{
		float pcY = 5f;

		futura19.wrapMode = UITextLineWrapMode.None;
		score.text = "Score: +" + scoreNum.ToString();
		score.pixelsFromTopLeft(
			(int)((-progressBck.localPosition.y + progressBck.height) / UI.scaleFactor + pcY),
			(int)((dialog.localPosition.x + (dialog.width - score.width) * 0.5f) / UI.scaleFactor));
	}
}
