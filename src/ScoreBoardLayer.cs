/*
 * Builds a two-sided scoreboard. For each player it places a half-scale flag, a row of four tinted
 * ball sprites under it and a column of point lights, one per point needed to win. Init must run
 * first: each AddBalls and AddLights call appends one list to balls and scores, so index 0 is the
 * left player and index 1 the right. SetBallsCount and SetScores then look up those lists by
 * player index. They only change the alpha, scale and position of sprites that already exist, and
 * ignore an index out of range.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScoreBoardLayer : LayerBase {

	private UIToolkit sprites;
	private UIToolkit sprites2;

	/// <summary>
	/// Read by AddLights as the number of lights, so Init stores it before either AddLights call.
	/// </summary>
	private int numPointsToWin;

	public void Init(UIToolkit sprites, UIToolkit sprites2, int flag1, int flag2, Color col1, Color col2, int numPointsToWin)
	{
		this.sprites = sprites;
		this.sprites2 = sprites2;
		this.numPointsToWin = numPointsToWin;

		float margin = 60 * UI.scaleFactor;

		float progressPadding = 5 * UI.scaleFactor;

		UITextureInfo pointLightSprite = sprites.textureInfoForFilename("point-light.png");

		beginUpdates();

		UISprite flagSprite = sprites.addSprite(GameConstants.Instance.FlagFilename(flag1), 0,0);
		Vector3 sc = flagSprite.localScale;
		sc.x = sc.y = 0.5f;
		flagSprite.scale = sc;

		// pixelsFromTopLeft takes top then left in unscaled pixels, so values already multiplied
		// by scaleFactor are divided back.
		flagSprite.pixelsFromTopLeft((int)(margin/UI.scaleFactor), (int)(progressPadding / UI.scaleFactor));
		addChild(flagSprite);

		// Negating localPosition.y gives the distance down from the top, so adding the height
		// gives the flag's bottom edge; the balls start there.
		float ballsY = AddBalls(progressPadding, -flagSprite.localPosition.y + flagSprite.height, col1, 4, true);

		// AddBalls returns one ball's height, so the lights column starts below the ball row.
		AddLights(progressPadding * 2, -flagSprite.localPosition.y + flagSprite.height + ballsY, col1);

		UISprite flagSprite2 = sprites.addSprite(GameConstants.Instance.FlagFilename(flag2), 0, 0);
		flagSprite2.scale = sc;
		// The left offset puts the right flag's right edge progressPadding from the screen's right
		// edge.
		flagSprite2.pixelsFromTopLeft((int)(margin / UI.scaleFactor), (int)((Screen.width - flagSprite2.width - progressPadding) / UI.scaleFactor));
		addChild(flagSprite2);

		// Places the right lights column so its right edge is two paddings from the screen edge,
		// using the unscaled source width.
		float px = Screen.width - progressPadding * 2 - pointLightSprite.sourceSize.x;

		ballsY = AddBalls(Screen.width - progressPadding, -flagSprite2.localPosition.y + flagSprite2.height,
			col2, 4, false);

		AddLights(px, -flagSprite2.localPosition.y + flagSprite2.height + ballsY, col2);

		endUpdates();
	}


	List<List<ScoreLight>> scores = new List<List<ScoreLight>>();
	List<List<UISprite>> balls = new List<List<UISprite>>();

	/// <summary>
	/// Lays out the ball backgrounds horizontally from startx and returns the height of one
	/// half-scale ball. The gap is 10% of the source width, so a 40-pixel source gives a 4-pixel
	/// gap. Each call adds one list to balls, in call order.
	/// </summary>
	float AddBalls(float startx, float topy, Color col, int numberOfBalls, bool leftToRight)
	{
		float scale = 0.5f;

		UITextureInfo ballBckSprite = sprites2.textureInfoForFilename("ball-bck.png");
		float ballPadding = ballBckSprite.sourceSize.x * 0.1f;

		float totalWidth = (ballPadding + ballBckSprite.sourceSize.x * scale)*numberOfBalls;

		List<UISprite> playerBalls = new List<UISprite>();

		float currentx = startx;
		// Going right to left, startx is the right edge, so step back one half-scale ball width
		// first.
		if (!leftToRight)
			currentx -= ballBckSprite.sourceSize.x * scale;

		for (int i = 0; i < numberOfBalls; i++) {

			UISprite ballBackSprite = sprites2.addSprite("ball-bck.png", 0, 0);
			// topy plus the padding leaves a gap under the flag.
			ballBackSprite.pixelsFromTopLeft((int)((topy+ballPadding)/UI.scaleFactor), (int)((currentx)/UI.scaleFactor));
			ballBackSprite.color = col;
			ballBackSprite.localScale = new Vector3(scale, scale, ballBackSprite.localScale.z);
			addChild(ballBackSprite);
			if (leftToRight)
				currentx += ballBackSprite.width + ballPadding;
			else
				currentx -= ballBackSprite.width + ballPadding;
			playerBalls.Add(ballBackSprite);
		}

		balls.Add(playerBalls);

		return ballBckSprite.sourceSize.y * scale; //height
	}


	/// <summary>
	/// The first ballCount balls become opaque and the rest alpha 0. With 4 balls and a count of 2,
	/// balls 0 and 1 show. A count of zero or less hides all of them, and a count above 4 shows
	/// all.
	/// </summary>
	public void SetBallsCount(int player, int ballCount)
	{
		if (player >= balls.Count || player < 0)
			return;

		List<UISprite> playerBalls = balls[player];

		Debug.Log("Ball Count" + ballCount);
		for (int i = 0; i < playerBalls.Count; i++) {
			UISprite ballBackSprite = playerBalls[i];
			Color col = ballBackSprite.color;
			col.a = i < ballCount ? 1f : 0f;
			ballBackSprite.color = col;
		}
	}
		

	/// <summary>
	/// Each light is a background sprite plus a fill sprite at the same spot. The fill starts
	/// transparent. The column is built upward: for 3 lights 20 pixels tall with a 4-pixel margin,
	/// the first sits at topy+64, then topy+40, then topy+16. So index 0 is the lowest light.
	/// </summary>
	void AddLights(float x, float topy, Color col)
	{
		int lightCount = numPointsToWin;

		UITextureInfo pointLightInfo = sprites.textureInfoForFilename("point-light.png");

		float pointMargin = pointLightInfo.sourceSize.y * 0.2f;

		float firstLightY = topy + lightCount*pointLightInfo.sourceSize.y + (lightCount-2)*pointMargin;

		float lightY = firstLightY;

		// Fill sprites start invisible until SetScores gives them alpha.
		col.a = 0;

		List<ScoreLight> playerScores = new List<ScoreLight>();

		for (int i = 0; i < lightCount; i++)
		{
			UISprite pointLightSprite = sprites.addSprite("point-light.png", 0, 0); 
			pointLightSprite.pixelsFromTopLeft((int)(lightY / UI.scaleFactor), (int)((x) / UI.scaleFactor));
			addChild(pointLightSprite);

			UISprite fillPointSprite = sprites.addSprite("point-light.png", 0, 0); 
			fillPointSprite.pixelsFromTopLeft((int)(lightY / UI.scaleFactor), (int)((x) / UI.scaleFactor));
			fillPointSprite.color = col;

			fillPointSprite.centerize();

			addChild(fillPointSprite);


			ScoreLight scoreLight = new ScoreLight(pointLightSprite,
				fillPointSprite);
			playerScores.Add(scoreLight);

			lightY -= pointLightSprite.height + pointMargin;
		}

		scores.Add(playerScores);
	}

	/// <summary>
	/// Light i is filled at full size if i &lt; score, at half size if i &lt; potentialScore, and
	/// otherwise set transparent with its scale unchanged. With score 2, potentialScore 4 and 5
	/// lights: 0–1 full, 2–3 half, 4 hidden. The fill is then re-centred on its background because
	/// the scale change alters its size.
	/// </summary>
	public void SetScores(int index, int score, int potentialScore)
	{
		if (index >= scores.Count || index < 0)
			return;

		List<ScoreLight> playerScores = scores[index];
		int lightCount = playerScores.Count;
		for(int i = 0; i < lightCount; ++i)
		{
			ScoreLight sc = playerScores[i];
			UISprite fillSprite = sc.light;

			Color col = fillSprite.color;
			Vector3 scale = fillSprite.scale;
			if(i < score)
			{
				col.a = 1f;
				scale.x = scale.y = 1f;
			}
			else if (i < potentialScore)
			{
				col.a = 1f;
				scale.x = scale.y = 0.5f;
			}
			else 
			{
				col.a = 0;
			}
			fillSprite.color = col;
			fillSprite.scale = scale;
			//must be offset of bck + (bckheight-fillheight)/2
			fillSprite.pixelsFromTopLeft((int)((-sc.bck.localPosition.y + (sc.bck.height -fillSprite.height)*0.5f ) / UI.scaleFactor), 
				(int)((sc.bck.localPosition.x + (sc.bck.width - fillSprite.width)*0.5f) / UI.scaleFactor));
		}
	}


	/// <summary>
	/// Pairs a light's background sprite with the fill sprite that SetScores changes.
	/// </summary>
	public class ScoreLight
	{
		public UISprite bck;
		public UISprite light;
		public ScoreLight(UISprite bck, UISprite light)
		{
			this.bck = bck;
			this.light = light;
		}
	}

}
