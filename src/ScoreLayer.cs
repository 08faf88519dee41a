/*
 * Builds and updates an end-of-match score screen. init lays out two flags beside the screen
 * centre, a result line above them, a score under each and a continue prompt lower down, and
 * setScore then fills in the texts. init must run first, because setScore reads the sprites and
 * padding it creates.
 */
using UnityEngine;

public class ScoreLayer: LayerBase
{
	private UITextInstance continueText, resultText, scoreOneText, scoreTwoText;
	private UISprite flagOne, flagTwo;
	private float paddingy;
	
	private string winner;
	private int score1, score2;
	
	public void init(UIToolkit sprites, UIToolkit sprites2, UIToolkit fonts, UIText futura19, int flag1, int flag2)
	{
		float paddingx = 10 * UI.scaleFactor;

		flagOne = sprites.addSprite(GameConstants.Instance.FlagFilename(flag1));
		// Flag one sits at a third of the screen height with its right edge paddingx left of
		// centre; flag two starts paddingx right of centre, leaving a gap of 2 * paddingx.
		flagOne.pixelsFromTopLeft(Screen.height / 3 / UI.scaleFactor, (int)( Screen.width / 2 - flagOne.width - paddingx ) / UI.scaleFactor);
		this.addChild(flagOne);
		
		flagTwo = sprites.addSprite(GameConstants.Instance.FlagFilename(flag2));
		// Reuses flag one's vertical position, negated back into a distance from the top, so both
		// flags share a row.
		flagTwo.pixelsFromTopLeft((int)(-flagOne.localPosition.y / UI.scaleFactor), (int)(( Screen.width / 2 + paddingx ) / UI.scaleFactor) );
		this.addChild(flagTwo);
		
		paddingy = 5 * UI.scaleFactor;
		
		resultText = futura19.addTextInstance("You win", 0,0);
		// Placed six paddings above the flags and centred horizontally.
		resultText.pixelsFromTopLeft((int)(( - flagOne.localPosition.y - resultText.height - 6 * paddingy) / UI.scaleFactor), (int)((Screen.width - resultText.width) * 0.5f / UI.scaleFactor));
		this.addChild(resultText);
		
		scoreOneText = futura19.addTextInstance("0", 0,0);
		scoreOneText.pixelsFromTopLeft((int)(( - flagOne.localPosition.y + flagOne.height + paddingy) / UI.scaleFactor), (int)((flagOne.localPosition.x + (flagOne.width - scoreOneText.width)*0.5f)/ UI.scaleFactor));
		this.addChild(scoreOneText);
		
		scoreTwoText = futura19.addTextInstance("0", 0,0);
		scoreTwoText.pixelsFromTopLeft((int)(( - flagTwo.localPosition.y + flagTwo.height + paddingy) / UI.scaleFactor), (int)((flagTwo.localPosition.x + (flagTwo.width - scoreTwoText.width)*0.5f)/ UI.scaleFactor));
		this.addChild(scoreTwoText);
		
		continueText = futura19.addTextInstance("Touch to continue...",0,0);
		continueText.pixelsFromTopLeft(Screen.height *2 / 3 / UI.scaleFactor, (int)((Screen.width - continueText.width) * 0.5f / UI.scaleFactor));
		this.addChild(continueText);
	}
	
	public void setScore(int scoreOne, int scoreTwo)
	{
		// A tie counts as a loss.
		if (scoreOne > scoreTwo) {
			winner = "You won!";
		} else  {
			winner = "You lost!";
		}
		resultText.text = winner;
		// The result and score texts are laid out again because their widths change with the new
		// strings, and centring depends on width.
		resultText.pixelsFromTopLeft((int)(( - flagOne.localPosition.y - resultText.height - 6 * paddingy) / UI.scaleFactor), (int)((Screen.width - resultText.width) * 0.5f / UI.scaleFactor));
		
		scoreOneText.text = scoreOne.ToString();
		scoreTwoText.text = scoreTwo.ToString();
		
		scoreOneText.pixelsFromTopLeft((int)(( - flagOne.localPosition.y + flagOne.height + paddingy) / UI.scaleFactor), (int)((flagOne.localPosition.x + (flagOne.width - scoreOneText.width)*0.5f)/ UI.scaleFactor));
		scoreTwoText.pixelsFromTopLeft((int)(( - flagTwo.localPosition.y + flagTwo.height + paddingy) / UI.scaleFactor), (int)((flagTwo.localPosition.x + (flagTwo.width - scoreTwoText.width)*0.5f)/ UI.scaleFactor));
	}
}
