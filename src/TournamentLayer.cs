/*
 * Builds the tournament screen. It shows a bracket of quarter-final and semi-final flag panels
 * joined by lines and arrows, two larger final pairings, and a panel with the human player's next
 * match or final ranking. Init stores the toolkits and fonts its helpers read, then creates the
 * back button, the match panel and the bracket inside one beginUpdates/endUpdates pair. All
 * participant, round and ranking data comes from TournamentController.instance. Positions are
 * worked out in screen pixels and divided by UI.scaleFactor for pixelsFromTopLeft, and a sprite's
 * negated localPosition.y is reused as its distance from the top.
 */
using System.Collections.Generic;

using UnityEngine;

public class TournamentLayer : LayerBase
{
	private UIToolkit sprites;
	private UIToolkit sprites2;
	private UIToolkit fonts;
	private UIText futura14;
	private UIText futura19;
	
	/// <summary>
	/// Raised when the back button is released; TournamentMain subscribes to it right after calling
	/// Init.
	/// </summary>
	public event OnClickAction onBack;
	
	public TournamentLayer()
	{
	}
	
	public void Init(UIToolkit sprites, UIToolkit sprites2, UIToolkit fonts, UIText futura14, UIText futura19)
	{
		this.sprites = sprites;
		this.sprites2 = sprites2;
		this.fonts = fonts;
		this.futura14 = futura14;
		this.futura19 = futura19;

		beginUpdates();

		float border = 10.0f;

		UIButton backButton = UIZoomButton.create(sprites2, "back-arrow.png", "back-arrow.png", 0, 0);
		// Puts the button in the bottom-left corner: its top is the screen height less its own
		// height and the border, and its left edge is the border.
		backButton.pixelsFromTopLeft((int)((Screen.height - backButton.height - border)/UI.scaleFactor), (int)(border / UI.scaleFactor));
		backButton.onTouchUpInside += delegate (UIButton obj) {
            onBack();
        };
		addChild(backButton);

		CreateMatchDisplay();

		CreateTournament();

		endUpdates();
	}

	/// <summary>
	/// Lays the bracket out in columns from left to right: one row per quarter-final participant,
	/// then four semi-final slots at twice the row pitch, then the final and third-place pairings
	/// anchored at arrow tips recorded in the semi-final column. Scales measured in the first
	/// column are reused, so later panels and flags match it, and are doubled for the final
	/// pairings.
	/// </summary>
	private void CreateTournament()
	{
		TournamentController tournament = TournamentController.instance;
		List<ProtoModels.LeagueMemberDAO> matchesRound0 = tournament.ParticipantsForRound(0, false);
		List<ProtoModels.LeagueMemberDAO> matchesRound1 = tournament.ParticipantsForRound(1, false);

		UITextureInfo backArrowInfo = sprites2.textureInfoForFilename("back-arrow.png");
		UITextureInfo panelInfo = fonts.textureInfoForFilename("flag-panel.png");

		string playButtonName = "play-button.png";
		UITextureInfo playButtonInfo = sprites2.textureInfoForFilename(playButtonName);

		float topMargin = 5 * UI.scaleFactor;

		// Reserves the top area for the match panel (60 scaled units, a margin and the play
		// button's height); availableHeight is what remains after also keeping two margins and the
		// back arrow's height.
		float topBarHeight = 60 * UI.scaleFactor + topMargin + playButtonInfo.sourceSize.y;
		float availableHeight = Screen.height - topBarHeight - 2 * topMargin - backArrowInfo.sourceSize.y;

		// boxWidth is a scale that makes fourteen panel widths fill 90% of the screen width, and
		// boxHeight is the panel height at that scale; a 1000-pixel screen and a 50x40 panel give
		// a scale of 900/700 ≈ 1.286 and a box height of about 51.4.
		float boxWidth = Screen.width * 0.9f / (panelInfo.sourceSize.x * 14);
		float boxHeight = panelInfo.sourceSize.y * boxWidth;
		// Each row takes boxHeight/0.75, so a box fills three quarters of its row: a 51.4 box
		// gives a pitch of about 68.6, and the column height is that pitch times the participant
		// count.
		float yPosFor1stMatch =  boxHeight / 0.75f;
		float spacingBetweenMatches =  yPosFor1stMatch - boxHeight;
		float totalMatchesHeight = yPosFor1stMatch * (matchesRound0.Count);

		// Converts back to the full bracket width, which equals 90% of the screen; with the
		// numbers above it is 900, so startPosX is 50 and the bracket is centered.
		float x = panelInfo.sourceSize.x * (boxHeight / panelInfo.sourceSize.y) * 14;

		Vector3 smallFlagScale = new Vector3(1,1,1);
        Vector3 smallFlagPanelScale = new Vector3(1,1,1);
		float startPosX = (Screen.width - x) * 0.5f;
		// Starts the first row so the whole column is centered vertically within availableHeight
		// below the top area.
		float currentPosY = topBarHeight + (availableHeight - totalMatchesHeight) * 0.5f;
		float endLinePos = 0;
		float lineFinalPosX = 0;
		
		// Each pass draws one participant's panel, flag and stars, plus a horizontal line off the
		// panel's right side; even rows also draw the connector to the next row and the arrow into
		// the semi-final column.
		for(int i = 0; i < matchesRound0.Count; i ++)
		{
			UISprite box1 = fonts.addSprite("flag-panel.png", 0, 0, 2);
			Color boxColor = box1.color;
			boxColor.a = 0.25f;
			box1.color = boxColor;
			addChild(box1);
			Vector3 scale = box1.scale;
			// Uniform scale that makes the panel exactly boxHeight tall; it is kept for the
			// semi-final panels.
			scale.x = scale.y = boxHeight / box1.height;
			box1.scale = scale;
			smallFlagPanelScale = scale;
			box1.pixelsFromTopLeft((int)(currentPosY / UI.scaleFactor), (int)(startPosX / UI.scaleFactor));

			ProtoModels.LeagueMemberDAO matchData = matchesRound0[i];
			UISprite flag1 = sprites.addSprite(GameConstants.Instance.FlagFilename(matchData.flag), 0, 0, 0);
			scale = flag1.scale;
			// The flag is scaled to 90% of the panel width and offset to sit centered in it; its
			// scale is kept for the semi-final flags.
			scale.x = scale.y = box1.width * 0.9f / flag1.width;
			flag1.scale = scale;
			smallFlagScale = scale;
			flag1.pixelsFromTopLeft((int)((-box1.localPosition.y + (box1.height - flag1.height * 0.9f) * 0.5f) / UI.scaleFactor), (int)((box1.localPosition.x + (box1.width -  flag1.width * 0.95f) * 0.5f) / UI.scaleFactor));
			addChild(flag1);

			// One star per difficulty level, each half the flag's height, laid side by side from
			// the flag's left edge along its bottom; a difficulty of zero draws none.
			for(int j = 0; j < matchData.difficulty; j ++)
			{
				UISprite star = sprites.addSprite("small-star.png", 0, 0, 0);
				scale = star.scale;
				scale.x = scale.y = flag1.height * 0.5f / star.height;
				star.scale = scale;
				star.pixelsFromTopLeft((int)((-flag1.localPosition.y + flag1.height - star.height) / UI.scaleFactor), (int)((flag1.localPosition.x + j * star.width) / UI.scaleFactor));
				addChild(star);
			}

			UISprite hLine1 = fonts.addSprite("hline.png");

			scale = hLine1.scale;
			// Only the x scale changes, stretching the line to one panel width while its thickness
			// stays that of the texture.
			scale.x = box1.width / hLine1.width;
			hLine1.scale = scale;

			hLine1.pixelsFromTopLeft((int)((-box1.localPosition.y + (box1.height - hLine1.height) * 0.5f) / UI.scaleFactor), (int)((box1.localPosition.x + box1.width) / UI.scaleFactor));
			addChild(hLine1);
			// For rows 0, 2, 4 and so on, a vertical line runs down one row pitch to the next
			// row's horizontal line, and from its midpoint a second horizontal line and an arrow
			// lead to the next column.
			if(i % 2 == 0)
			{
				UISprite vLine1 = fonts.addSprite("vline.png");
				scale = vLine1.scale;
				scale.y = (yPosFor1stMatch + hLine1.height) / vLine1.height;
				vLine1.scale = scale;
				vLine1.pixelsFromTopLeft((int)(-hLine1.localPosition.y / UI.scaleFactor), (int)((hLine1.localPosition.x + hLine1.width - vLine1.width * 0.5f) / UI.scaleFactor));
				addChild(vLine1);

				UISprite hLine2 = fonts.addSprite("hline.png");

				hLine2.scale = hLine1.scale;
				hLine2.pixelsFromTopLeft((int)((-hLine1.localPosition.y + vLine1.height * 0.5f)/ UI.scaleFactor), (int)((vLine1.localPosition.x + vLine1.width) / UI.scaleFactor));
				addChild(hLine2);
				UISprite lineArrow1 = fonts.addSprite("line-arrow.png");
				lineArrow1.pixelsFromTopLeft((int)((-hLine2.localPosition.y + (hLine2.height - lineArrow1.height) * 0.5f)/ UI.scaleFactor), (int)((hLine2.localPosition.x + hLine2.width) / UI.scaleFactor));
				addChild(lineArrow1);
				// The first pair fixes where the semi-final column starts: endLinePos is its
				// connector's midpoint raised by a quarter panel height, and lineFinalPosX is its
				// arrow's right edge.
				if(i == 0)
				{
					endLinePos = (-vLine1.localPosition.y + vLine1.height * 0.5f)  - box1.height * 0.25f;
					lineFinalPosX = lineArrow1.localPosition.x + lineArrow1.width;
				}
			}
			currentPosY += yPosFor1stMatch;
		}

		// Semi-final slots are twice as far apart as quarter-final rows.
		float yPosFor1stMatchRound2 = yPosFor1stMatch * 2;

		startPosX = lineFinalPosX;
		currentPosY = endLinePos;
		
		Vector2 drawLinePos1 = new Vector2(0f, 0f);
		Vector2 drawLinePos2 = new Vector2(0f, 0f);
		// There are always four semi-final slots; only those filled by ParticipantsForRound(1,
		// false) get a flag, so the others show bare panels.
		for(int i = 0; i < 4; i ++)
		{
			UISprite box1 = fonts.addSprite("flag-panel.png", 0, 0, 2);
			Color boxColor = box1.color;
			boxColor.a = 0.25f;
			box1.color = boxColor;
			addChild(box1);

			box1.scale = smallFlagPanelScale;
			box1.pixelsFromTopLeft((int)(currentPosY / UI.scaleFactor), (int)(startPosX / UI.scaleFactor));

			if(matchesRound1.Count > i)
			{
				ProtoModels.LeagueMemberDAO matchData = matchesRound1[i];
				UISprite flag1 = sprites.addSprite(GameConstants.Instance.FlagFilename(matchData.flag), 0, 0, 0);

				flag1.scale = smallFlagScale;
				flag1.pixelsFromTopLeft((int)((-box1.localPosition.y + (box1.height - flag1.height * 0.9f) * 0.5f) / UI.scaleFactor), (int)((box1.localPosition.x + (box1.width -  flag1.width * 0.95f) * 0.5f) / UI.scaleFactor));
				addChild(flag1);
			}

			UISprite hLine1 = fonts.addSprite("hline.png");

			Vector3 scale =  hLine1.scale;
			scale.x = box1.width / hLine1.width;
			hLine1.scale = scale;
			hLine1.pixelsFromTopLeft((int)((-box1.localPosition.y + (box1.height - hLine1.height) * 0.5f)/ UI.scaleFactor), (int)((box1.localPosition.x + box1.width) / UI.scaleFactor));
			addChild(hLine1);

			// Slots 0, 1 and 2 each draw a vertical line down one doubled pitch, joining
			// consecutive slots; only slots 0 and 2 add an outgoing line and arrow.
			if(i < 3)
			{
				UISprite vLine1 = fonts.addSprite("vline.png");
				scale = vLine1.scale;
				scale.y = (yPosFor1stMatchRound2 + hLine1.height) / vLine1.height;
				vLine1.scale = scale;
				vLine1.pixelsFromTopLeft((int)(-hLine1.localPosition.y / UI.scaleFactor), (int)((hLine1.localPosition.x + hLine1.width - vLine1.width * 0.5f) / UI.scaleFactor));
				addChild(vLine1);

				if(i % 2 == 0)
				{
					scale = hLine1.scale;
					// Slot 0's outgoing line is drawn twice as long as slot 2's.
					if(i == 0)
						scale.x = scale.x * 2;
					UISprite hLine2 = fonts.addSprite("hline.png");

					hLine2.scale = scale;
					hLine2.pixelsFromTopLeft((int)((-hLine1.localPosition.y + vLine1.height * 0.5f)/ UI.scaleFactor), (int)((vLine1.localPosition.x + vLine1.width) / UI.scaleFactor));
					addChild(hLine2);

					UISprite lineArrow1 = fonts.addSprite("line-arrow.png");
					lineArrow1.pixelsFromTopLeft((int)((-hLine2.localPosition.y + (hLine2.height - lineArrow1.height) * 0.5f)/ UI.scaleFactor), (int)((hLine2.localPosition.x + hLine2.width) / UI.scaleFactor));
					addChild(lineArrow1);
					// These arrow tips anchor the two final pairings: slot 0's for the final and
					// slot 2's for the third-place match.
					if(i == 0)
					{
						drawLinePos1 = new Vector2(lineArrow1.localPosition.x + lineArrow1.width,-vLine1.localPosition.y + vLine1.height * 0.5f);
					}
					else
					{
						drawLinePos2 = new Vector2(lineArrow1.localPosition.x + lineArrow1.width,-vLine1.localPosition.y + vLine1.height * 0.5f);
					}
				}
			}
			currentPosY += yPosFor1stMatchRound2;
		}

		// The final pairings use panels and flags twice the semi-final size.
		smallFlagScale.x = smallFlagScale.y = smallFlagScale.y * 2;
		smallFlagPanelScale.x = smallFlagPanelScale.y = smallFlagPanelScale.y * 2;

		string flag1Name = null, flag2Name = null, flag3Name = null, flag4Name = null;
		List<ProtoModels.LeagueMemberDAO> final = tournament.ParticipantsForRound(2, true, tournament.isTournamentComplete());
		List<ProtoModels.LeagueMemberDAO> thirdPlace = tournament.ParticipantsForRound(1, true, tournament.isTournamentComplete());
		// Flags are named only when a list holds exactly two entries; otherwise the names stay
		// null and AddFinalMatch draws empty panels.
		if(final.Count == 2)
		{
			flag1Name = GameConstants.Instance.FlagFilename(final[0].flag);
			flag2Name = GameConstants.Instance.FlagFilename(final[1].flag);
		}

		if(thirdPlace.Count == 2)
		{
			flag3Name = GameConstants.Instance.FlagFilename(thirdPlace[0].flag);
			flag4Name = GameConstants.Instance.FlagFilename(thirdPlace[1].flag);
		}

		AddFinalMatch(drawLinePos1,smallFlagScale, smallFlagPanelScale, "Finals", flag1Name, flag2Name);
		AddFinalMatch(drawLinePos2,smallFlagScale, smallFlagPanelScale, "Third Place Playoff", flag3Name, flag4Name);
	}

	/// <summary>
	/// Draws one pairing left to right as panel, "vs" image, panel, with the caption centered above
	/// the "vs" image. The first panel starts one margin right of position and is centered
	/// vertically on position.y; the second shares its top. A null filename leaves that panel
	/// without a flag.
	/// </summary>
	private void AddFinalMatch(Vector2 position, Vector3 smallFlagScale, Vector3 smallFlagPanelScale, string text, string flag1Filename, string flag2Filename)
	{
		float margin = 5 * UI.scaleFactor;

		UISprite box = fonts.addSprite("flag-panel.png", 0, 0, 2);
		box.scale = smallFlagPanelScale;
		Color boxColor = box.color;
		boxColor.a = 0.25f;
		box.color = boxColor;
		addChild(box);
		box.pixelsFromTopLeft((int)((position.y - box.height * 0.5f) / UI.scaleFactor), (int)((position.x + margin) / UI.scaleFactor));

		if(flag1Filename != null)
		{
			UISprite flag1 = sprites.addSprite(flag1Filename, 0, 0, 0);

			flag1.scale = smallFlagScale;
			flag1.pixelsFromTopLeft((int)((-box.localPosition.y + (box.height - flag1.height * 0.9f) * 0.5f) / UI.scaleFactor), (int)((box.localPosition.x + (box.width -  flag1.width * 0.95f) * 0.5f) / UI.scaleFactor));
			addChild(flag1);
		}

		UISprite vsLabel = sprites.addSprite("vs-string.png");
		vsLabel.pixelsFromTopLeft((int)((-box.localPosition.y + (box.height * 0.5f - vsLabel.height*0.5f))/ UI.scaleFactor), (int)((box.localPosition.x + box.width + margin) / UI.scaleFactor));
		addChild(vsLabel);

		UITextInstance finalLabel = futura14.addTextInstance (text, 0, 0);
		// The caption's bottom sits one margin above the first panel's top.
		finalLabel.pixelsFromTopLeft((int)((-box.localPosition.y - finalLabel.height - margin)/ UI.scaleFactor), (int)((vsLabel.localPosition.x + (vsLabel.width - finalLabel.width) * 0.5f) / UI.scaleFactor));
		addChild(finalLabel);

		UISprite otherBox = fonts.addSprite("flag-panel.png", 0, 0, 2);
		otherBox.scale = smallFlagPanelScale;
		otherBox.color = boxColor;
		otherBox.pixelsFromTopLeft((int)(-box.localPosition.y / UI.scaleFactor), (int)((vsLabel.localPosition.x + vsLabel.width + margin)/ UI.scaleFactor));
		addChild(otherBox);
		// Reassigned so the second flag is positioned against the second panel.
		box = otherBox;

		if(flag2Filename != null)
		{
			UISprite flag2 = sprites.addSprite(flag2Filename, 0, 0, 0);

			flag2.scale = smallFlagScale;
			flag2.pixelsFromTopLeft((int)((-box.localPosition.y + (box.height - flag2.height * 0.9f) * 0.5f)/ UI.scaleFactor) , (int)((box.localPosition.x + (box.width - flag2.width * 0.95f) * 0.5f) / UI.scaleFactor));
			addChild(flag2);
		}
	}

	/// <summary>
	/// Maps CurrentRound to a label: 0 and 1 give the quarter- and semi-finals, and in round 2 a
	/// human with exactly two wins gets the final while one with fewer gets the third-place
	/// playoff. Any other round, or round 2 with more than two wins, gives an empty string.
	/// </summary>
	private string NameForCurrentRound()
	{
		TournamentController tournament = TournamentController.instance;
		int currentRound = tournament.CurrentRound();
		ProtoModels.LeagueMemberDAO playerData = tournament.humanPlayer();
		if(currentRound == 0)
			return "Quarter Finals";
		else if(currentRound == 1)
			return "Semi Finals";
		else if(currentRound == 2 && playerData.wins == 2)
			return "Finals";
		else if(currentRound == 2 && playerData.wins < 2)
			return "Third place playoff";
		else
			return string.Empty;
	}

	/// <summary>
	/// Picks the end-of-tournament label from the human's win count, using prevRank only to split
	/// two-win players into third (prevRank 1) and second (prevRank 2). Combinations not listed,
	/// such as two wins with another prevRank, give an empty string.
	/// </summary>
	private string NameForRanking()
	{
		TournamentController tournament = TournamentController.instance;
		int currentRound = tournament.CurrentRound();
		ProtoModels.LeagueMemberDAO playerData = tournament.humanPlayer();
		if(playerData.wins == 0)
			return "Eliminated in Quarter Finals";
		else if(playerData.wins == 1)
			return "4 Place!";
		else if(playerData.wins == 2 && playerData.prevRank == 1)
			return "3 Place!";
		else if(playerData.wins == 2 && playerData.prevRank == 2)
			return "2 Place!";
		else if(playerData.wins == 3)
			return "1 Place Winner!";
		else
			return string.Empty;
	}

	/// <summary>
	/// Builds the top panel: two background halves meeting at horizontalMiddle and the tournament
	/// token in the bottom-right corner. While the tournament runs it adds the play button, both
	/// flags, the "vs" image and the round name; once it is complete it shows only the ranking
	/// text.
	/// </summary>
	private void CreateMatchDisplay()
	{
		float border = 10.0f;
		float totalPanelHeight = Screen.height * 0.3390625f;
		float finalPanelWidth = 260 * UI.scaleFactor;

		float horizontalMiddle = Screen.width * 0.5f;
		
		TournamentController tournament = TournamentController.instance;

		float topBarHeight = 60 * UI.scaleFactor;

		UISprite tokenTexture = fonts.addSprite(tournament.TokenFilenameForCurrentTournament(), 0, 0, 4);
		addChild(tokenTexture);
		UISprite leftPanelCenter = sprites2.addSprite("panel-center.png");

		// When 2.5 panel widths do not fit across the screen, the panel is pushed right by the
		// overflow and the token is shrunk to 40%; a 500-wide panel on a 1000-wide screen moves
		// horizontalMiddle from 500 to 750.
		if(leftPanelCenter.width * 2.5f > Screen.width)
		{
			horizontalMiddle += leftPanelCenter.width * 2.5f - Screen.width;
			tokenTexture.localScale = new Vector3(0.4f, 0.4f, tokenTexture.localScale.z);
		}
		tokenTexture.pixelsFromTopLeft((int)((Screen.height - border*UI.scaleFactor - tokenTexture.height)/ UI.scaleFactor), (int)((Screen.width - tokenTexture.width -  border*UI.scaleFactor ) / UI.scaleFactor));

		// Each half is half of 260 scaled units wide; the right half gets the same top and left as
		// the left half but a negated width.
		leftPanelCenter.setSize(finalPanelWidth*0.5f, leftPanelCenter.height);

		leftPanelCenter.pixelsFromTopLeft((int)(topBarHeight / UI.scaleFactor), (int)(horizontalMiddle / UI.scaleFactor));

		Color leftPanelColor = leftPanelCenter.color;
		leftPanelColor.a = 0.25f;
		leftPanelCenter.color = leftPanelColor;
		addChild(leftPanelCenter);

		UISprite rightPanelCenter = sprites2.addSprite("panel-center.png");
		rightPanelCenter.setSize(-finalPanelWidth*0.5f, leftPanelCenter.height);
		rightPanelCenter.pixelsFromTopLeft((int)(-leftPanelCenter.localPosition.y / UI.scaleFactor), (int)(horizontalMiddle / UI.scaleFactor));
		rightPanelCenter.color = leftPanelColor;
		addChild(rightPanelCenter);
		
		if(!tournament.isTournamentComplete())
		{
			string playButtonName = "play-button.png";
			UIZoomButton playButton = UIZoomButton.create(sprites2, playButtonName, playButtonName, 0, 0);
			playButton.pixelsFromTopLeft((int)((-leftPanelCenter.localPosition.y + leftPanelCenter.height*0.5f - playButton.height*0.5f) / UI.scaleFactor), (int)((leftPanelCenter.localPosition.x - leftPanelCenter.width - playButton.width * 0.35f)/ UI.scaleFactor));
			addChild(playButton);

			// The match settings come from the human player and the next opponent, with the
			// opponent's difficulty cast to PlayerInventory.Item, and are stored in
			// MatchController.InitParameters; the round is advanced and the game scene loaded only
			// after both are read.
			playButton.onTouchUpInside += delegate (UIButton button) {
				MatchController.MatchParameters gameSettings = MatchController.MatchParameters.CreateDefault();
				ProtoModels.LeagueMemberDAO playerData = tournament.humanPlayer();
				ProtoModels.LeagueMemberDAO enemyData = tournament.NextOpponent();
				gameSettings.difficulty = (PlayerInventory.Item)enemyData.difficulty;
				gameSettings.player1Flag = playerData.flag;
				gameSettings.player2Flag = enemyData.flag;
				gameSettings.gameMode = MatchController.GameMode.GameModeTournament;
				MatchController.InitParameters = gameSettings;

				tournament.AdvanceToNextRound();
				GameConstants.Instance.LoadGameScene();
			};

			// The match area is centered a quarter play-button width right of the panel middle.
			float playerHorizontalMiddle = horizontalMiddle + playButton.width * 0.25f;

			ProtoModels.LeagueMemberDAO humanPlayerData = tournament.humanPlayer();

			UISprite vsLabel = sprites.addSprite("vs-string.png");
			vsLabel.pixelsFromTopLeft((int)((-leftPanelCenter.localPosition.y + (leftPanelCenter.height*0.5f - vsLabel.height*0.25f) )/ UI.scaleFactor), (int)((playerHorizontalMiddle - vsLabel.width * 0.5f)/ UI.scaleFactor));
			addChild(vsLabel);

			// Width of the space for each flag: the panel half's width less a quarter play button
			// and the "vs" image.
			float flagAreaWidth = leftPanelCenter.width - playButton.width * 0.25f - vsLabel.width;

			// The two flags sit 0.85 flag-area widths on either side of the match area's middle,
			// the human on the left and the opponent on the right, both level with the "vs"
			// image's middle.
			CreateFlag(humanPlayerData.flag, -vsLabel.localPosition.y + vsLabel.height * 0.5f, playerHorizontalMiddle - flagAreaWidth * 0.85f, flagAreaWidth);

			ProtoModels.LeagueMemberDAO nextOpponentData = tournament.NextOpponent();
			CreateFlag(nextOpponentData.flag, -vsLabel.localPosition.y + vsLabel.height * 0.5f, playerHorizontalMiddle + flagAreaWidth * 0.85f, flagAreaWidth);

			UITextInstance roundLabel = futura14.addTextInstance (NameForCurrentRound(), 0, 0);
			// The round name sits half a border above the "vs" image, centered over it.
			roundLabel.pixelsFromTopLeft((int)((-vsLabel.position.y - border * 0.5f * UI.scaleFactor- roundLabel.height)/ UI.scaleFactor), (int)((vsLabel.position.x + (vsLabel.width - roundLabel.width) *0.5f) / UI.scaleFactor));
			addChild(roundLabel);
		}
		else
		{
			// These alignment and wrap settings are set on the shared futura19 object, so they
			// stay in effect for any later text made from it; the wrap width is 1.8 panel-half
			// widths in unscaled units.
			futura19.alignMode = UITextAlignMode.Center;
			futura19.lineWrapWidth = leftPanelCenter.width * 1.8f / UI.scaleFactor;
			futura19.wrapMode = UITextLineWrapMode.MinimumLength;
			UITextInstance roundLabel = futura19.addTextInstance(NameForRanking(), 0, 0);
			// Centers the text vertically in the panel and horizontally on the panel's x position.
			roundLabel.pixelsFromTopLeft((int)((-leftPanelCenter.localPosition.y + (leftPanelCenter.height - roundLabel.height)*0.5f) / UI.scaleFactor), (int)((leftPanelCenter.localPosition.x - roundLabel.width * 0.5f)/ UI.scaleFactor));
			addChild(roundLabel);
		}
    }

	/// <summary>
	/// Draws the flag at index flagNum of FlagsFilenames at half scale, centered on (x, y) measured
	/// from the top-left in screen pixels.
	/// </summary>
	private void CreateFlag(int flagNum, float y, float x, float width)
	{
		UISprite flag1 = sprites.addSprite(GameConstants.Instance.FlagsFilenames[flagNum]);
		Vector3 scale = flag1.scale;
		scale.x = scale.y = 0.5f;
		flag1.scale = scale;
		flag1.pixelsFromTopLeft((int)((y - flag1.height*0.5f)/ UI.scaleFactor), (int)((x - flag1.width*0.5f) / UI.scaleFactor));
		addChild(flag1);
	}
}
