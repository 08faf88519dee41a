/*
 * Builds the tournament picker screen once in Init: a back button, then a centred row with one
 * button per Tournaments enum value, each with a podium, a price panel and medal counts, and the
 * player's coin total at the top. Presses go out through the onBack and onTournamentSelected
 * events, the latter carrying the tournament as an int. UpdateCoins runs at the end of Init and on
 * every onEnter, hiding price panels of owned tournaments and refreshing the coin total, so it
 * needs the labels and text that Init creates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ProtoModels;

public class TournamentSelectLayer : LayerBase {
	public UIToolkit fonts;
	public UIToolkit sprites;
	public UIToolkit sprites2;

	private UITextInstance coins;
	private UISprite coinsCoin;
	/// <summary>
	/// Holds one entry per tournament, so UpdateCoins can show or hide each price panel by
	/// ownership.
	/// </summary>
	private List<PriceLabel> priceLabels = new List<PriceLabel>();

	public event LayerBase.OnClickAction onBack;
	public event LayerBase.OnClickActionWithTag onTournamentSelected;

	public void Init(UIToolkit fonts, UIToolkit sprites, UIToolkit sprites2, UIText futura14, UIText futura19) {
		this.sprites = sprites;
		this.fonts = fonts;
		this.sprites2 = sprites2;

		beginUpdates();

		float border = 10f;
		UIButton backButton = UIZoomButton.create(sprites2, "back-arrow.png", "back-arrow.png", 0, 0);
		// Positions are computed in screen pixels and divided by UI.scaleFactor; this puts the
		// back button in the bottom-left corner with a 10-pixel border.
		backButton.pixelsFromTopLeft((int)((Screen.height - backButton.height - border) / UI.scaleFactor), (int)(border / UI.scaleFactor));
		backButton.onTouchUpInside += (UIButton sender) => {
			onBack();
		};
		addChild(backButton);

		float spacing = 10f;
		float top = Screen.height * 0.3390625f;
		float buttonTop = top + spacing * UI.scaleFactor;

		TournamentController controller = TournamentController.instance;
		int index = 0;
		Array tournaments = Enum.GetValues(typeof(TournamentController.Tournaments));
		foreach (TournamentController.Tournaments tournament in tournaments) {
			string tokenFile = TournamentController.TokenFilenameForTournament(tournament);
			Debug.Log("Tournament " + tokenFile);
			UIZoomButton button = UIZoomButton.create(fonts, tokenFile, tokenFile, 0, 0, 3);
			Debug.Log("button " + button);

			// Centres the whole row: with 3 buttons 100 wide and spacing 10 on a 960-wide screen,
			// rowStart is (960 - 320) / 2 = 320 and the third button starts at 320 + 2 * 110 =
			// 540.
			float rowStart = (Screen.width - (button.width * tournaments.Length + spacing * (tournaments.Length - 1))) * 0.5f;
			float buttonLeft = rowStart + index * (button.width + spacing);
			button.pixelsFromTopLeft((int)(buttonTop / UI.scaleFactor), (int)(buttonLeft / UI.scaleFactor));

			// Copied into a local so each click handler reports its own tournament.
			int tournamentType = (int)tournament;
			button.onTouchUpInside += (UIButton sender) => {
				onTournamentSelected(tournamentType);
			};
			addChild(button);

			// podium below the tournament button
			UISprite podium = fonts.addSprite("podium.png", 0, 0);
			float podiumOffset = Mathf.Abs(button.localPosition.y - backButton.localPosition.y);
			// Negating localPosition.y gives a distance from the top; the podium drops half the
			// gap to the back button below the tournament button.
			podium.pixelsFromTopLeft((int)((-button.localPosition.y + podiumOffset * 0.5f) / UI.scaleFactor - spacing), (int)((button.localPosition.x - podium.width * 0.5f) / UI.scaleFactor));
			addChild(podium);

			// price panel
			UISprite panel = fonts.addSprite("small-panel.png", 0, 0, 3);
			Color panelColor = panel.color;
			// PriceLabel stores this translucent colour, so showing the panel again restores alpha
			// 0.25 rather than full opacity.
			panelColor.a = 0.25f;
			panel.color = panelColor;
			float panelTop = -button.localPosition.y - button.height * 0.5f;
			panel.pixelsFromTopLeft((int)(panelTop / UI.scaleFactor), (int)((button.localPosition.x - button.width * 0.5f) / UI.scaleFactor));
			addChild(panel);

			float padding = 2 * UI.scaleFactor;
			UISprite lockSprite = sprites2.addSprite("lock.png", 0, 0, 0);
			// Vertically centred in the panel through (panel.height - lockSprite.height) / 2, with
			// padding from its left edge.
			lockSprite.pixelsFromTopLeft((int)((-panel.localPosition.y + (panel.height - lockSprite.height) * 0.5f) / UI.scaleFactor), (int)((panel.localPosition.x + padding) / UI.scaleFactor));
			addChild(lockSprite);

			int price = PlayerInventory.instance.priceForTournament(tournamentType);
			UITextInstance priceText = futura14.addTextInstance(price.ToString(), 0f, 0f);
			// The price text follows the lock and the coin follows the text, so wider prices push
			// the coin right.
			priceText.pixelsFromTopLeft((int)((-panel.localPosition.y + (panel.height - priceText.height) * 0.5f) / UI.scaleFactor), (int)((lockSprite.localPosition.x + lockSprite.width + padding) / UI.scaleFactor));
			addChild(priceText);

			UISprite priceCoin = sprites2.addSprite("coin.png", 0, 0, 0);
			Vector3 coinScale = priceCoin.scale;
			coinScale.x = coinScale.y = 0.5f;
			priceCoin.scale = coinScale;
			priceCoin.pixelsFromTopLeft((int)((-panel.localPosition.y + (panel.height - priceCoin.height) * 0.5f) / UI.scaleFactor), (int)((priceText.localPosition.x + priceText.width + 2f * padding) / UI.scaleFactor));
			addChild(priceCoin);

			PriceLabel priceLabel = new PriceLabel();
			priceLabel.tournamentType = tournamentType;
			// Sprites and texts go through separate overloads because only sprites remember their
			// own colour.
			priceLabel.AddChild(panel, lockSprite, priceCoin);
			priceLabel.AddChild(priceText);
			priceLabels.Add(priceLabel);

			// medal counts on the podium steps
			float podiumLeft = podium.localPosition.x;
			float podiumTop = -podium.localPosition.y;
			// The podium is split into three equal steps holding silver, gold and bronze from left
			// to right.
			float stepWidth = podium.width / 3f;
			ScoreDAO score = controller.scoreForTournament(tournamentType);
			// Gold sits highest; with scaleFactor 2, silver's label is 12 pixels lower and
			// bronze's 24.
			float stepDrop = 6 * UI.scaleFactor;
			float labelMargin = 5 * UI.scaleFactor;
			MedalDesc[] medals = new MedalDesc[] {
				new MedalDesc(score.silver, stepDrop),
				new MedalDesc(score.gold, 0f),
				new MedalDesc(score.bronze, 2f * stepDrop)
			};
			int step = 0;
			foreach (MedalDesc medal in medals) {
				UITextInstance countText = futura14.addTextInstance(medal.count.ToString(), 0f, 0f);
				// Each count is centred on its step and placed its own height plus labelMargin
				// above the step's top.
				countText.pixelsFromTopLeft((int)((podiumTop + medal.verticalDisplace - countText.height - labelMargin) / UI.scaleFactor), (int)((podiumLeft + step * stepWidth + (stepWidth - countText.width) * 0.5f) / UI.scaleFactor));
				addChild(countText);
				step++;
			}

			index++;
		}

		coins = futura19.addTextInstance(PlayerSettings.instance.Model.coins.ToString(), 0f, 0f);
		// The scale factor cancels out here, leaving the coin total at 60 from the top and 10 from
		// the left.
		coins.pixelsFromTopLeft(60 * UI.scaleFactor / UI.scaleFactor, 10);
		addChild(coins);

		coinsCoin = sprites2.addSprite("coin.png", 0, 0);
		coinsCoin.pixelsFromTopLeft((int)((-coins.localPosition.y + (coins.height - coinsCoin.height) * 0.5f) / UI.scaleFactor), (int)((coins.localPosition.x + coins.width + 10 * UI.scaleFactor) / UI.scaleFactor));
		addChild(coinsCoin);

		endUpdates();

		UpdateCoins();
	}

	private void UpdateCoins() {
		PlayerInventory inventory = PlayerInventory.instance;
		foreach (PriceLabel priceLabel in priceLabels) {
			priceLabel.Hidden(inventory.isTournamentOwned(priceLabel.tournamentType));
		}

		coins.text = PlayerSettings.instance.Model.coins.ToString();
		// The icon is moved again because the coin text's width changes with the number of digits.
		coinsCoin.pixelsFromTopLeft((int)((-coins.localPosition.y + (coins.height - coinsCoin.height) * 0.5f) / UI.scaleFactor), (int)((coins.localPosition.x + coins.width + 10 * UI.scaleFactor) / UI.scaleFactor));
	}

	public override void onEnter() {
		UpdateCoins();
	}

	public void AddTournamentType(float x, float y, int type, string buttonName) {
		UIZoomButton button = UIZoomButton.create(buttonName, buttonName, 0, 0);
	}

	private class PriceLabel {
		public int tournamentType;

		private List<UISpriteWithColor> sprites = new List<UISpriteWithColor>();
		private List<UITextInstance> texts = new List<UITextInstance>();

		public void AddChild(params UISprite[] sprite) {
			foreach (UISprite child in sprite) {
				sprites.Add(new UISpriteWithColor(child));
			}
		}

		public void AddChild(params UITextInstance[] text) {
			texts.AddRange(text);
		}

		/// <summary>
		/// Hidden sets alpha to 0; shown restores each sprite's stored colour, while texts always
		/// return to plain white.
		/// </summary>
		public void Hidden(bool hidden) {
			Color color = Color.white;
			if (hidden) {
				color.a = 0f;
			}

			foreach (UISpriteWithColor child in sprites) {
				if (hidden) {
					child.sprite.color = color;
				} else {
					child.sprite.color = child.color;
				}
			}

			foreach (UITextInstance text in texts) {
				text.color = color;
			}
		}

		private class UISpriteWithColor {
			public Color color;
			public UISprite sprite;

			public UISpriteWithColor(UISprite sprite) {
				// Captures the colour at the time of adding, after the panel's alpha was already
				// lowered.
				color = sprite.color;
				this.sprite = sprite;
			}
		}
	}

	/// <summary>
	/// A medal count plus how far its label sits below the tallest step.
	/// </summary>
	private class MedalDesc {
		public int count;
		public float verticalDisplace;

		public MedalDesc(int count, float verticalDisplace) {
			this.count = count;
			this.verticalDisplace = verticalDisplace;
		}
	}
}
