/*
 * Builds the main menu screen once, in Init. It creates three scaled mode buttons in a row
 * (tournament, league, arcade from left to right), a like button with a reward sprite, an optional
 * Giftiz button, a rate button, promo buttons, a tutorial hand, two badges, and a rank progress
 * bar with stars and labels. Most elements are placed relative to the arcade button, so it is
 * created and scaled first. Taps are forwarded through the public events, which the owner must
 * subscribe to first. The show and hide methods toggle visibility through alpha and assume Init
 * has run.
 */
using UnityEngine;

public class MainMenuLayer : LayerBase {
    public UISprite tutorialHand;

    private UISprite likeReward;
    private UIToolkit sprites2;
    private UISprite exclamationBadge;
    private UISprite tournamentExclamationBadge;
    private UIButton arcade;

    /// <summary>
    /// Depth passed to each of the three mode buttons when they are created.
    /// </summary>
    private int buttonDepth = 4;

    public event OnClickAction onArcade;
    public event OnClickAction onLeague;
    public event OnClickAction onRate;
    public event OnClickAction onTournament;
    public event OnClickAction onLike;

    /// <summary>
    /// Visibility is alpha 1 or 0. The early return skips the color write when the alpha already
    /// matches, which matters because Menu calls this every FixedUpdate.
    /// </summary>
    public void showLeagueExclamationBadge(bool show)
    {
        // Before Init creates the badge, the call does nothing.
        if(exclamationBadge == null) return;
        Color c = exclamationBadge.color;
        c.a = show?1:0;
        if(exclamationBadge.color.a == c.a) return;
        exclamationBadge.color = c;
    }

    public void showTournamentExclamationBadge(bool show)
    {
        var badge = tournamentExclamationBadge;
        if(badge == null) return;
        Color c = badge.color;
        c.a = show?1:0;
        if(badge.color.a == c.a) return;
        badge.color = c;
    }

    /// <summary>
    /// Unlike the badge setters there is no null check, so tutorialHand must exist; Init assigns it
    /// before its own call here.
    /// </summary>
    public void showTutorial(bool show)
    {
        Color c = tutorialHand.color;
        c.a = show?1:0;
        if(tutorialHand.color.a == c.a) return;
        tutorialHand.color = c;
    }

    /// <summary>
    /// Compares against opaque or fully transparent white, so any other tint on the sprite is
    /// replaced by white.
    /// </summary>
    public void hideLikeReward(bool hide)
    {
        Color c = Color.white;
        c.a = hide?0.0f:1.0f;
        if(likeReward.color != c)
        {
            likeReward.color = c;
        }
    }

    public void Init(UIToolkit sprites, UIToolkit sprites2, UIToolkit fonts)
    {
        this.sprites2 = sprites2;
        float padding = 10;

        beginUpdates();
        arcade = GGZoomButton.create(sprites2, "arcade-button.png", "arcade-button.png", 0,0, buttonDepth);
        
        // Fits three buttons and three paddings across the screen without ever enlarging them. On
        // a 960-pixel screen (960 - 30) / 3 = 310, so a 400-wide button gets 0.775 and a 300-wide
        // one stays at 1.
        float buttonScale = Mathf.Min(1f, (Screen.width-padding*3)/3/arcade.width);
		// Shared by the league and tournament buttons so all three match; z is kept from arcade.
		Vector3 scaleVector = new Vector3(buttonScale, buttonScale, arcade.localScale.z);
        arcade.localScale = scaleVector;

        // Puts arcade in the rightmost of three slots in a row centred on the screen, with its top
        // one button height above the middle. With width 960, button 300 and padding 10, x = 480 +
        // 465 - 300 = 645. Screen pixels are divided by UI.scaleFactor, as elsewhere in this file.
        arcade.pixelsFromTopLeft(
                                (int)((Screen.height * 0.5f - arcade.height) / UI.scaleFactor), 
                                (int)(((Screen.width * 0.5f + (arcade.width + padding) * 3 * 0.5f) - arcade.width) / UI.scaleFactor),
                                UIyAnchor.Top, UIxAnchor.Left);
		
		
		// onArcade is invoked without a null check, so a subscriber must exist.
		arcade.onTouchUpInside += (a) => {
		    onArcade();
		};
		
		var league = GGZoomButton.create(sprites2, "league-button.png", "league-button.png", 0,0, buttonDepth);
		league.localScale = scaleVector;
		// League takes its height from arcade and sits one and a half of its own widths plus
		// padding to arcade's left.
		league.pixelsFromTopLeft(
                                (int)((-arcade.localPosition.y - arcade.height * 0.5f) / UI.scaleFactor), 
                                (int)((arcade.localPosition.x - 1.5*league.width - padding) / UI.scaleFactor),
                                UIyAnchor.Top, UIxAnchor.Left);
		
		league.onTouchUpInside += (a) =>
		{
		    onLeague();
		};
		
		// Built from the fonts toolkit, unlike the other two mode buttons. It uses the same offset
		// from league, which makes it the leftmost of the three.
		var tournament = GGZoomButton.create(fonts, "tournament-button.png", "tournament-button.png", 0,0, buttonDepth);
		tournament.localScale = scaleVector;
		tournament.pixelsFromTopLeft(
                                    (int)((-arcade.localPosition.y - arcade.height * 0.5f) / UI.scaleFactor), 
                                    (int)((league.localPosition.x - 1.5*tournament.width - padding) / UI.scaleFactor),
                                    UIyAnchor.Top, UIxAnchor.Left);
		
		tournament.onTouchUpInside += (a) =>
		{
		    onTournament();
		};

		var like = UIZoomButton.create(fonts,  "like-button.png", "like-button.png",0,0);
		
		// Bottom-right corner, with a margin of 10 pixels scaled by UI.scaleFactor.
		like.pixelsFromTopLeft(
		    (int)((Screen.height - like.height - 10 * UI.scaleFactor)/UI.scaleFactor),
            (int)((Screen.width - like.width - 10 * UI.scaleFactor)/UI.scaleFactor));
		
		like.onTouchUpInside += (a) =>
		{
		    onLike();
		};

        // With Giftiz enabled, its button takes that corner and the like button moves to its left,
        // 10 scaled pixels away.
        if(ConfigBase.instance.useGiftiz)
        {
            var button = GGUIGiftizButton.FindInScene().GetButton(fonts);
            button.pixelsFromTopLeft(
                (int)((Screen.height - button.height - 10 * UI.scaleFactor)/UI.scaleFactor),
                (int)((Screen.width - button.width - 10 * UI.scaleFactor)/UI.scaleFactor));

            addChild(button);
            
            like.pixelsFromTopLeft(
                (int)((Screen.height - like.height - 10 * UI.scaleFactor)/UI.scaleFactor),
                (int)((button.localPosition.x - button.width*0.5f - like.width - 10 * UI.scaleFactor)/UI.scaleFactor));
        }
		
		likeReward = fonts.addSprite("free-coins.png", 0,0);
		
		// Centred horizontally on the like button and raised half a like-button height, so the
		// reward sits over it.
		likeReward.pixelsFromTopLeft(
            (int)(((-like.localPosition.y) - like.height * 0.5f) / UI.scaleFactor), 
            (int)((like.localPosition.x - likeReward.width * 0.5f) / UI.scaleFactor));
			                          
		addChild(likeReward);
		
		// Hidden once the player has liked the page; Menu also hides it at runtime after a like.
		hideLikeReward(PlayerSettings.instance.Model.playerLikedFacebookPage);
		
		var rate = UIZoomButton.create(sprites, "rate-button.png", "rate-button.png", 0,0);		
		
		rate.positionFromBottomLeft(0.01f, 0.01f, UIyAnchor.Bottom, UIxAnchor.Left);
		// When rating is disabled, the button is still added but is transparent and gets no tap
		// handler.
		if(!ConfigBase.instance.canUseRate)
		{
			Color transparent = Color.white;
			transparent.a = 0;
			rate.color = transparent;			
		}
		else
		{
			rate.onTouchUpInside += (a) =>
			{
				onRate();
			};
		}
		// Offset by a fifth of the league button's size from its position, and starts hidden; Menu
		// animates it while the tutorial shows.
		tutorialHand = sprites.addSprite("hand.png", 0, 0);
		tutorialHand.pixelsFromTopLeft((int)((-league.position.y + league.height * 0.2f) / UI.scaleFactor),
		                                                  (int)((league.position.x + league.width * 0.2f) / UI.scaleFactor),
		                                UIyAnchor.Top, UIxAnchor.Left);
		showTutorial(false);		

		// Created after the buttons are placed, because badge placement reads the button's
		// position.
		exclamationBadge = CreateExclamationBadgeOn(league, scaleVector);
		tournamentExclamationBadge = CreateExclamationBadgeOn(tournament, scaleVector);

		float commercialSize = 110 * UI.scaleFactor;
		float rightCommercialX = Screen.width - 10 * UI.scaleFactor;		
		// The space above the arcade row, less 60 scaled pixels, with a floor of 30 scaled pixels.
		float heightForCommercial = Mathf.Max(-arcade.localPosition.y - arcade.height*0.5f - 60 * UI.scaleFactor, 30 * UI.scaleFactor);	

		foreach(var promo in ConfigBase.instance.promoItems)
		{
			// Each promo returns its width so the next is placed further left.
			rightCommercialX -= createPromoButton(fonts, promo, heightForCommercial, commercialSize, rightCommercialX);	
		}
		
		var futura = new UIText(fonts, "futura-19", "futura-19.png");
		PlayerSettings player = PlayerSettings.instance;
		int rank = player.Rank();
		// Rank is zero-based, so rank 0 reads "Level 1".
		string levelLabel = "Level "+(rank+1)+" "+player.NameForRank(rank);

		var progressBack = sprites2.addSprite("progress-back.png", 0, 0);
		// The progress row sits 60 scaled pixels below the arcade reference and is centred
		// horizontally.
		float y = (-arcade.localPosition.y + arcade.height*0.5f) + 60 * UI.scaleFactor;
		
		progressBack.pixelsFromTopLeft((int)(y / UI.scaleFactor), (int)((Screen.width - progressBack.width)*0.5f / UI.scaleFactor), UIyAnchor.Top, UIxAnchor.Left);

		UIProgressBar progressBar = UIProgressBar.create(sprites2, "progress-fill.png", (int)(progressBack.localPosition.x)+1, -(int)(progressBack.localPosition.y)+1, false, 0);
		progressBar.resizeTextureOnChange = true;
		progressBar.value = player.RankProgress();
		// The back sprite is drawn at quarter opacity behind the fill, which starts one pixel
		// inside it.
		Color c = progressBack.color; c.a = 0.25f;
		progressBack.color = c;
		Debug.Log(progressBar);

		UITextInstance scoreLabel = futura.addTextInstance("Score: " + player.Model.score);
		// Placed just below the progress back and aligned to its left edge.
		scoreLabel.pixelsFromTopLeft((int)((-progressBack.localPosition.y + progressBack.height*0.5f + scoreLabel.height*0.5f+padding*0.25f) / UI.scaleFactor), (int)(progressBack.localPosition.x / UI.scaleFactor));

		// Stars start at the bar's left edge, above it. There is one star per rank, each placed
		// one star width right of the previous.
		float starX = progressBack.localPosition.x / UI.scaleFactor;
		float starY = (-progressBack.localPosition.y - progressBack.height * 0.5f) / UI.scaleFactor;
		UISprite icon = null;
		for(int i = 0; i < rank; i++)
		{
			icon = sprites.addSprite("small-star.png", 0, 0);		
		    icon.pixelsFromTopLeft((int)(starY - icon.height*0.25f/UI.scaleFactor), (int)starX, UIyAnchor.Top, UIxAnchor.Left);
			starX += icon.width / UI.scaleFactor;
			addChild(icon);
		}
		
		// At rank 0 no star exists, so the label is placed relative to the progress back instead.
		icon = icon??progressBack;
		starY = (-icon.localPosition.y - icon.height * 0.5f) / UI.scaleFactor;
		starX = progressBack.localPosition.x / UI.scaleFactor;
		
		UITextInstance rankLabel = futura.addTextInstance(levelLabel);
		rankLabel.pixelsFromTopLeft((int)(starY - (rankLabel.height*0.5f + padding * 0.25f) / UI.scaleFactor), (int)(starX));				
		
		addChild(arcade);
		addChild(league);
		addChild(rate);
		addChild(exclamationBadge);
		addChild(tournamentExclamationBadge);
		addChild(tutorialHand);
		addChild(progressBack);
		addChild(progressBar);
		addChild(like);
		addChild(tournament);
		addChild(scoreLabel);
		addChild(rankLabel);		
		endUpdates();
	}

	/// <summary>
	/// Copies the button's x and y scale but keeps the badge's own z. The badge goes right of the
	/// button's position by half the button width less three quarters of a badge width, and above
	/// it by half the button height plus a quarter badge height.
	/// </summary>
	private UISprite CreateExclamationBadgeOn(UISprite button, Vector3 scaleVector)
	{
		// Uses sprites2, which Init sets before any badge is made.
		var badge = sprites2.addSprite("exclamation-badge.png", 0, 0, 0);
		scaleVector.z = badge.localScale.z;
		badge.localScale = scaleVector;
		badge.pixelsFromTopLeft((int)((-button.position.y - (button.height*0.5f + badge.height*0.25f)) / UI.scaleFactor), 
		                                                  (int)((button.position.x + (button.width*0.5f - badge.width*0.75f)) / UI.scaleFactor),
		                                UIyAnchor.Top, UIxAnchor.Left);

		// The new badge starts hidden; Menu shows it when it applies.
		Color c = badge.color;
		c.a = 0;
		badge.color = c;

		return badge;
	}
	
	/// <summary>
	/// Returns the horizontal space used: commercialSize * scale plus a 5-pixel gap scaled by
	/// UI.scaleFactor, with or without a badge. For example, scale 80/110 and scaleFactor 1 give
	/// 85. Every position here reads arcade, so Init must have placed it.
	/// </summary>
	public float createPromoButton(UIToolkit fonts,  ConfigBase.PromoListItem promo, float heightForCommercial, float commercialSize, float rightCommercialX)
	{			
		var commercial = GGZoomButton.create(fonts,  promo.iconName, promo.iconName,0,0);
		// With 110 scaled pixels nominal and 80 available, the scale is 80/110 ≈ 0.727; more room
		// is capped at 1.
		float scale = Mathf.Min(heightForCommercial / commercialSize, 1);
		
		Vector3 scaleVector = commercial.scale;
		scaleVector.x = scaleVector.y = scale;
		
		commercial.scale = scaleVector;
		// The right edge meets rightCommercialX, and the icon sits its own height plus 15 scaled
		// pixels above the arcade reference.
		commercial.pixelsFromTopLeft(
            (int)((-arcade.localPosition.y - arcade.height*0.5f - commercial.height - 15 * UI.scaleFactor)/UI.scaleFactor),
			(int)((rightCommercialX - commercialSize * scale)/UI.scaleFactor));

		commercial.onTouchUpInside += (a) => 
		{
			// Tapping opens the store page for promo.packageName.
			GGSupportMenu.instance.OpenStoreUrl(promo.packageName, ConfigBase.instance.rateProvider);
		};
		
	    addChild(commercial);
	
		if(promo.badgeName == null || promo.badgeName == string.Empty)
		{
			return commercialSize * scale + 5 * UI.scaleFactor;
		}
		
		var commercialBanner = fonts.addSprite(promo.badgeName, 0,0);
		commercialBanner.scale = scaleVector;
		// Aligned to the same right edge, with the height taken from the scaled nominal size
		// rather than the icon's own height.
		commercialBanner.pixelsFromTopLeft((int)((-arcade.localPosition.y - arcade.height*0.5f - commercialSize * scale - 15 * UI.scaleFactor)/UI.scaleFactor),
			(int)((rightCommercialX-commercialBanner.width)/UI.scaleFactor));
		
		addChild(commercialBanner);

		return commercialSize * scale + 5 * UI.scaleFactor;
	}
}
