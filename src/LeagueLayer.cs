/*
 * League screen built in one pass from LeagueController state: a match panel with the player
 * against the next opponent (or the final rank once the league is over), a play/restart button, a
 * countdown clock, and a table of all members sorted by rank. CreateMatchDisplay must run before
 * CreateLeagueList because the table is positioned below actionButton. Update refreshes the
 * countdown and fades the clock elements. The action button starts the next match, resets a
 * finished league, or shows a wait dialog. onEnter and onExit call hideBanner with true and false
 * respectively.
 */
using UnityEngine;
using ProtoModels;

public class LeagueLayer : LayerBase {

	public event LayerBase.OnClickAction onBack;

	private UIToolkit sprites;
	private UIToolkit sprites2;
	private UIToolkit fonts;
	private UIText futura19;
	private UIText futura14;
	private UISprite clockOnButton;
	private UISprite clockWithTime;
	private UITextInstance time;
	/// <summary>
	/// OK-style dialog used only for the message that the next match is not active yet.
	/// </summary>
	private DialogLayer dialogLayer;
	private UIZoomButton actionButton;

	public override void onEnter() {

		base.onEnter();

		Ads.instance.hideBanner (true);
	}
	
	public override void onExit() {
		
		base.onExit();

		Ads.instance.hideBanner (false);
	}

	public void Init(UIToolkit sprites, UIToolkit sprites2, UIToolkit fonts) {
		this.sprites = sprites;
		this.sprites2 = sprites2;
		this.fonts = fonts;

		futura19 = new UIText( "futura-19", "futura-19.png" );
		futura14 = new UIText( "futura-14", "futura-14.png" );

		beginUpdates ();

		CreateMatchDisplay();
		CreateLeagueList();

		float borderToEdge = 10;
		UIButton back = UIZoomButton.create( sprites2, "back-arrow.png", "back-arrow.png", 0, 0);
		back.pixelsFromTopLeft( (int)((UnityEngine.Screen.height - back.height - borderToEdge) / UI.scaleFactor ), (int)( borderToEdge / UI.scaleFactor ));
		back.onTouchUpInside += delegate( UIButton a ) { onBack(); };
		addChild( back );

		endUpdates ();

		// The dialog is built after endUpdates, reuses futura19, and starts hidden.
		dialogLayer = new DialogLayer ();
		dialogLayer.Init (fonts, sprites, futura19, DialogLayer.Style.Ok);
		dialogLayer.hidden = true;
	}

	private void CreateMatchDisplay() {

		float headerTopYBorder = 10;
		float actionButtonHeight = UnityEngine.Screen.height * (217.0f/640.0f);
		float panelWidth = 280 * UI.scaleFactor;
		float panelCenterX = UnityEngine.Screen.width * 0.5f;

		LeagueController league = LeagueController.instance;

		UISprite panelRight1 = sprites2.addSprite( "panel-center.png", 0, 0);

		// When two and a half panel widths don't fit on screen, the centre is pushed right by the
		// overflow. For example, a 300-pixel panel on a 640-pixel screen gives 750 − 640 = 110,
		// moving the centre from 320 to 430.
		if(panelRight1.width * 2.5f > UnityEngine.Screen.width) {
			panelCenterX += panelRight1.width * 2.5f - UnityEngine.Screen.width;
		}

		// The panel is made of two halves of panelWidth/2. The left half gets a negative width, so
		// it extends leftward from the same centre x.
		panelRight1.setSize( panelWidth * 0.5f, panelRight1.height);

		float panelTopY = 60 * UI.scaleFactor;
		panelRight1.pixelsFromTopLeft( (int)(panelTopY / UI.scaleFactor), (int)( panelCenterX / UI.scaleFactor ));

		Color panelColor = panelRight1.color;
		panelColor.a = 0.25f;
		panelRight1.color = panelColor;

		addChild( panelRight1 );

		UISprite panelLeft1 = sprites2.addSprite( "panel-center.png", 0, 0);
		panelLeft1.setSize( -panelWidth * 0.5f, panelRight1.height);
		panelLeft1.pixelsFromTopLeft( (int)(-panelRight1.localPosition.y / UI.scaleFactor), (int)( panelCenterX / UI.scaleFactor ));
		panelLeft1.color = panelColor;

		addChild( panelLeft1 );

		// The image is chosen once here; the handler below re-checks league state each time it is
		// tapped.
		string actionButtonImageName = league.isLeagueOver ()? "restart-button.png" : "play-button.png";

		actionButton = UIZoomButton.create( sprites2, actionButtonImageName, actionButtonImageName, 0, 0);

		// The button's left edge sits 0.35 of its width left of the panel's left edge, so it
		// overlaps the panel by the remaining 0.65.
		actionButton.pixelsFromTopLeft( (int) ((-panelRight1.localPosition.y + panelRight1.height * 0.5f - actionButton.height * 0.5f) / UI.scaleFactor), (int)((panelRight1.localPosition.x - panelRight1.width - actionButton.width * 0.35f) / UI.scaleFactor));
		addChild( actionButton );
		actionButton.onTouchUpInside += delegate( UIButton button ) {

			if(league.isLeagueOver()) {
				league.ResetLeague();
				Application.LoadLevel( "MenuScene" );
			}
			else if(league.isNextMatchActive()) {
				// Parameters are written into MatchController.InitParameters before the round
				// advances and the scene loads. opponent.difficulty is an int cast to the
				// PlayerInventory.Item enum.
				MatchController.MatchParameters parameters = MatchController.MatchParameters.CreateDefault();

				LeagueMemberDAO me = league.HumanPlayer();
				LeagueMemberDAO opponent = league.NextOpponent();

				parameters.difficulty = (PlayerInventory.Item)opponent.difficulty;
				parameters.player1Flag = me.flag;
				parameters.player2Flag = opponent.flag;
				parameters.player2Name = opponent.name;
				parameters.gameMode = MatchController.GameMode.GameModeLeague;
				Debug.Log("p1f, p2f, dif " + parameters.player1Flag +"," + parameters.player2Flag + "," + parameters.difficulty.ToString() );

				MatchController.InitParameters = parameters;
				league.AdvanceToNextRound();

				GameConstants.Instance.LoadGameScene(); // load the gamescene

			}
			else {
				dialogLayer.ShowOkWithText( "Next Match will be active in " + formatTimeSpanHuman( league.TimeTillNextMatchActive() ) + "! (Arcade mode is always active)" );
			}
		};

		// The content centre is shifted right by a quarter of the button width to make room for
		// the overlapping action button.
		float panelCenterXWithControls = panelCenterX + actionButton.width * 0.25f;

		LeagueMemberDAO player = league.HumanPlayer();
		
		if(!league.isLeagueOver ()) {

			UISprite vsSprite = sprites.addSprite ("vs-string.png", 0, 0);
			vsSprite.pixelsFromTopLeft ((int)((-panelRight1.localPosition.y + (panelRight1.height - vsSprite.height) * 0.5f) / UI.scaleFactor), (int)((panelCenterXWithControls - vsSprite.width * 0.5f) / UI.scaleFactor));
			addChild (vsSprite);
			
			// Each flag-and-name column gets the half-panel width minus the vs sprite and a
			// quarter of the button width. The two columns sit 0.7 of that width on either side of
			// the centre.
			float flagAndNameWidth = panelRight1.width - actionButton.width * 0.25f - vsSprite.width;
			
			CreateFlagAndName( player.flag, player.name, -panelRight1.localPosition.y + panelRight1.height * 0.5f, panelCenterXWithControls - flagAndNameWidth * 0.7f, flagAndNameWidth);
			
			LeagueMemberDAO opponent = league.NextOpponent();
			CreateFlagAndName( opponent.flag, opponent.name, -panelRight1.localPosition.y + panelRight1.height * 0.5f, panelCenterXWithControls + flagAndNameWidth * 0.7f, flagAndNameWidth);
			
			clockOnButton = sprites.addSprite( "clock-icon.png", 0, 0);
			
			clockOnButton.pixelsFromTopLeft( (int)( ( -actionButton.localPosition.y - actionButton.height * 0.3f - clockOnButton.height * 0.25f ) / UI.scaleFactor ), (int)( ( actionButton.localPosition.x + actionButton.width * 0.3 - clockOnButton.width * 0.5f ) / UI.scaleFactor ));
			addChild( clockOnButton );
			// The clock icon, the time text and the clock beside it start fully transparent;
			// Update later gives them their real alpha.
			Color clockOffColor = clockOnButton.color;
			clockOffColor.a = 0;
			clockOnButton.color = clockOffColor;
			
			futura14.wrapMode = UITextLineWrapMode.None;
			time = futura14.addTextInstance( "00:00:00" );
			time.pixelsFromTopLeft( (int)((-vsSprite.localPosition.y + vsSprite.height + (clockOnButton.height - time.height) * 0.5f) / UI.scaleFactor), (int)((vsSprite.localPosition.x + (vsSprite.width - time.width) * 0.5f) / UI.scaleFactor) );
			addChild( time );
			time.color = clockOffColor;
			
			clockWithTime = sprites.addSprite( "clock-icon.png", 0, 0);
			clockWithTime.pixelsFromTopLeft( (int)( (-vsSprite.localPosition.y + vsSprite.height) / UI.scaleFactor), (int)((time.localPosition.x - clockWithTime.width) / UI.scaleFactor ) );
			addChild( clockWithTime );
			clockWithTime.color = clockOffColor;
		}
		else {
			// For a finished league only the player's flag is shown, at 40% column width, with the
			// rank text 0.3 column widths to its right. RankForMember is zero-based here, so the
			// leader reads "Rank: 1 place".
			float flagAndNameWidth = panelRight1.width - actionButton.width * 0.25f;
			float y = -panelRight1.localPosition.y + panelRight1.height * 0.5f;
			float x = panelCenterXWithControls - flagAndNameWidth * 0.7f;
			CreateFlagAndName( player.flag, player.name, y, x, flagAndNameWidth * 0.4f );

			UITextInstance rank = futura19.addTextInstance( "Rank: " + (league.RankForMember( player ) + 1) + " place" );
			rank.pixelsFromTopLeft( (int)( (y - rank.height * 0.5f ) / UI.scaleFactor), (int) ( (x + flagAndNameWidth * 0.3f) / UI.scaleFactor) );
			addChild( rank );
		}

		futura14.wrapMode = UITextLineWrapMode.None;
		// Line under the panel showing the remaining match count, or "League complete".
		string matchesStr = "League complete";
		if(!league.isLeagueOver ()) {
			matchesStr = "Matches Remaining: " + league.MatchesRemaining();
		}
		UITextInstance matchesRemaining = futura14.addTextInstance( matchesStr );
		matchesRemaining.pixelsFromTopLeft( (int)((-panelRight1.localPosition.y + panelRight1.height) / UI.scaleFactor), (int)((panelCenterXWithControls - matchesRemaining.width * 0.5f) / UI.scaleFactor));

		addChild( matchesRemaining );
	}

	/// <summary>
	/// Zero-pads to two digits: 7 → "07", 12 → "12".
	/// </summary>
	private string formatTime(int time) {
		if(time < 10)
			return "0" + time;
		return time.ToString();
	}

	/// <summary>
	/// Hours appear only from one hour upward: 1 h 2 m 3 s → "01:02:03", and 45 s → "00:45".
	/// </summary>
	private string formatTimeSpan(System.TimeSpan span) {
		string time = string.Empty;
		if(span.TotalHours >= 1) {
			time += formatTime(span.Hours) + ":";
		}

		time += formatTime( span.Minutes ) + ":" + formatTime( span.Seconds );

		return time;
	}

	/// <summary>
	/// Examples: 1 h 0 m 5 s → "1 hours and 5 seconds", and 2 m 0 s → "2 minutes ". "and " is
	/// inserted before the seconds whenever anything precedes them. A zero span gives an empty
	/// string.
	/// </summary>
	private string formatTimeSpanHuman(System.TimeSpan span) {
		string time = string.Empty;

		if(span.TotalHours >= 1) {
			time += span.Hours + " hours ";
		}

		if( span.Minutes > 0 ) {
			time += span.Minutes + " minutes ";
		}

		if( span.Seconds > 0 ) {
			if(time != string.Empty) {
				time += "and ";
			}
			time += span.Seconds + " seconds";
		}

		return time;
	}

	/// <summary>
	/// Countdown refresh. It does nothing unless the league is in progress and the timer elements
	/// were created.
	/// </summary>
	public void Update() {
		LeagueController controller = LeagueController.instance;
		if(!controller.isLeagueInProgress()) {
			return;
		}

		Color timeElementsShownColor = Color.white;
		Color timeButtonFadedColor = Color.white;
		timeButtonFadedColor.a = 0.5f;
		Color timerFlippedCompletely = Color.white;
		timerFlippedCompletely.a = 0;

		Color newTimeColor = timeElementsShownColor;
		Color newClockOnColor = timeButtonFadedColor;

		// time and clockWithTime exist only if the league wasn't over when Init ran, and
		// clockOnButton is created alongside them. Screens built for a finished league stop here.
		if(time == null || clockWithTime == null ) {
			return;
		}

		// When the next match is active, all three timer elements become fully transparent.
		// Otherwise the text shows the remaining time, the time text and its clock are opaque
		// white, and the clock on the button is half transparent.
		if(controller.isNextMatchActive()) {
			newClockOnColor = newTimeColor = timerFlippedCompletely;
		} else {
			System.TimeSpan span = controller.TimeTillNextMatchActive();
			time.text = formatTimeSpan( span );
		}

		// Colours are assigned only when they change, so repeated calls leave unchanged elements
		// alone.
		if(time.color != newTimeColor) {
			time.color = newTimeColor;
		}
		if(clockOnButton.color != newClockOnColor) {
			clockOnButton.color = newClockOnColor;
		}
		if(clockWithTime.color != newTimeColor) {
			clockWithTime.color = newTimeColor;
		}
	}

	/// <summary>
	/// Places a half-scale flag centred on x, with its bottom 15% of its height below y, and a name
	/// wrapped to width and centred under it, 5 points lower. futura14 is left with MinimumLength
	/// wrapping at this width, which affects text created from it afterward.
	/// </summary>
	private void CreateFlagAndName( int flagNum, string nameString, float y, float x, float width	) {
		UISprite flagSprite = sprites.addSprite( GameConstants.Instance.FlagsFilenames[flagNum], 0, 0);
		Vector3 flagScale = flagSprite.scale;
		flagScale.x = flagScale.y = 0.5f;
		flagSprite.scale = flagScale;
		flagSprite.pixelsFromTopLeft( (int)((y - flagSprite.height * 0.85f) / UI.scaleFactor), (int)( (x - flagSprite.width * 0.5f) / UI.scaleFactor ));
		addChild ( flagSprite );

		float nameTopBorder = 5;
		futura14.lineWrapWidth = width;
		futura14.wrapMode = UITextLineWrapMode.MinimumLength;
		futura14.verticalAlignMode = UITextVerticalAlignMode.Top;
		UITextInstance name = futura14.addTextInstance( nameString );
		name.pixelsFromTopLeft( (int)( (-flagSprite.localPosition.y + flagSprite.height - name.height * 0.15f + nameTopBorder) / UI.scaleFactor), (int)( (x - name.width * 0.5f) / UI.scaleFactor) );
		addChild ( name );
	}

	/// <summary>
	/// Builds one table row per member in rank order, starting below the action button. With
	/// itemsPerRow at 1, cellsInCol equals the member count, so row is always 0 and col equals i.
	/// The header is therefore written once above the first row, and an empty list adds nothing.
	/// </summary>
	private void CreateLeagueList() {
		LeagueController controller = LeagueController.instance;
		System.Collections.Generic.List<LeagueMemberDAO> listLeague = controller.CreateListSortedByRank();

		int itemsPerRow = 1;
		int cellsInCol = listLeague.Count / itemsPerRow;
		float sideBorder = 5;

		float itemWidth = UnityEngine.Screen.width / itemsPerRow - 2 * sideBorder;

		float pixelsBetweenRows = 33;
		Vector3 referencePosition = actionButton.localPosition;
		// startY and the row y values are already in points, so they are passed directly while
		// element heights are divided by UI.scaleFactor.
		float startY = (-referencePosition.y + actionButton.height * 0.5f) / UI.scaleFactor + pixelsBetweenRows;
		float y = startY;

		float rankOffset = 15;
		float pointsOffset = 45;
		float winsOffset = 25;

		// After the three fixed offsets, the remaining width is split 55/25/20. For example, a
		// 640-pixel screen at scaleFactor 2 gives itemWidth 630 → 315 points, minus 85 = 230, so
		// rank 126.5, wins 57.5 and points 46. Columns then run: number at x, flag at x+15, name
		// at x+60, arrow at x+60+rankWidth, wins at x+85+rankWidth, and points one winsWidth
		// further right.
		float rankWidth = (itemWidth / UI.scaleFactor - rankOffset - pointsOffset - winsOffset) * 0.55f;
		float winsWidth = (itemWidth / UI.scaleFactor - rankOffset - pointsOffset - winsOffset) * 0.25f;
		float pointsWidth = (itemWidth / UI.scaleFactor - rankOffset - pointsOffset - winsOffset) * 0.20f;

		futura14.lineWrapWidth = rankWidth;
		futura14.wrapMode = UITextLineWrapMode.MinimumLength;

		for(int i = 0; i < listLeague.Count; i++) {
			int row = i / cellsInCol;
			int col = i % cellsInCol;

			y = startY + col * pixelsBetweenRows;
			float x = (row * itemWidth + (row + 1) * sideBorder) / UI.scaleFactor;

			//add header if needed
			if(col == 0) {
				UITextInstance winsText = futura14.addTextInstance( "Wins" );
				winsText.pixelsFromTopLeft( (int) ( y - winsText.height / UI.scaleFactor), (int) (x + rankOffset + pointsOffset + winsOffset + rankWidth) );
				addChild( winsText );

				UITextInstance pointsText = futura14.addTextInstance( "Points" );
				pointsText.pixelsFromTopLeft( (int) ( y - pointsText.height / UI.scaleFactor), (int) (x + rankOffset + pointsOffset + rankWidth + winsOffset + winsWidth) );
				addChild( pointsText );
			}

			LeagueMemberDAO leagueMember = listLeague[i];

			UISprite separator = sprites.addSprite( "separator-line.png", 0, 0);
			separator.setSize( itemWidth, separator.height);
			separator.pixelsFromTopLeft( (int)y, (int)x);
			addChild ( separator );

			UITextInstance rank = futura14.addTextInstance( (i + 1).ToString() + ".");
			rank.pixelsFromTopLeft( (int)(y + pixelsBetweenRows * 0.5f - rank.height * 0.5f / UI.scaleFactor), (int)x);
			addChild( rank );

			UISprite flagSprite = sprites.addSprite( GameConstants.Instance.FlagsFilenames[leagueMember.flag], 0, 0);
			Vector3 flagScale = flagSprite.scale;
			flagScale.x = flagScale.y = 0.5f;
			flagSprite.scale = flagScale;
			flagSprite.pixelsFromTopLeft( (int)(y + pixelsBetweenRows * 0.5f - flagSprite.height * 0.5f / UI.scaleFactor), (int)(x + rankOffset) );
			addChild ( flagSprite );


			// AI members show their difficulty value; the human shows the PlayerSettings rank.
			int difficulty = 0;
			if(!leagueMember.isHuman) {
				difficulty = leagueMember.difficulty;
			}
			else {
				difficulty = PlayerSettings.instance.Rank();
			}

			// add difficulty status
			float starY = -flagSprite.localPosition.y + flagSprite.height;
			float starX = (flagSprite.localPosition.x + flagSprite.width);
			for(int j = 0; j < difficulty; j++ ) {
				UISprite star = sprites.addSprite( "small-star.png", 0, 0);
				star.pixelsFromTopLeft( (int)( (starY - star.height) / UI.scaleFactor ), (int)( (starX + j * star.width ) / UI.scaleFactor ));
				addChild( star );
			}

			UITextInstance name = futura14.addTextInstance( leagueMember.name );
			name.pixelsFromTopLeft( (int)(y + pixelsBetweenRows * 0.5f - name.height * 0.5f / UI.scaleFactor), (int)(x + rankOffset + pointsOffset) );
			addChild( name );

			int newRank = controller.RankForMember( leagueMember );
			int oldRank = leagueMember.prevRank;
			// A larger rank number means a lower place, so a rise from prevRank shows a down
			// arrow, a fall shows an up arrow, and no change shows nothing.
			string rankChangeImage = null;
			if(oldRank < newRank) {
				rankChangeImage = "down-arrow.png";
			}
			else if( oldRank > newRank) {
				rankChangeImage = "up-arrow.png";
			}

			if(rankChangeImage != null) {
				UISprite image = sprites.addSprite( rankChangeImage, 0, 0);
				image.pixelsFromTopLeft( (int)(y + pixelsBetweenRows * 0.5f - image.height * 0.5f / UI.scaleFactor), (int)(x + rankOffset + pointsOffset + rankWidth) );
				addChild( image );
			}

			UITextInstance wins = futura14.addTextInstance( leagueMember.wins.ToString() );
			wins.pixelsFromTopLeft( (int)(y + pixelsBetweenRows * 0.5f - wins.height * 0.5f / UI.scaleFactor), (int)(x + rankOffset + pointsOffset + winsOffset + rankWidth) );
			addChild( wins );

			UITextInstance points = futura14.addTextInstance( leagueMember.points.ToString() );
			points.pixelsFromTopLeft( (int)(y + pixelsBetweenRows * 0.5f - points.height * 0.5f / UI.scaleFactor), (int)(x + rankOffset + pointsOffset + rankWidth + winsOffset + winsWidth) );
			addChild( points );
		}
	}

}
