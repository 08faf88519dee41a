/*
 * Holds one shared instance of fixed settings: feature switches, the rating provider, a welcome
 * message, and a single promotion entry whose badge name is empty.
 */
using System.Collections.Generic;

public class ConfigBase {
	public class PromoListItem {
		public string iconName;
		public string packageName;
		public string badgeName;
	}

	public static readonly ConfigBase instance = new ConfigBase();

	public bool useGiftiz = true;
	public bool canUseRate = true;
	public string rateProvider = "GooglePlay";
	public string promotionMessage = "Thanks for joining us! Enjoy the game.";
	public List<PromoListItem> promoItems = new List<PromoListItem>() {
		new PromoListItem() { iconName = "promo-game.png", packageName = "com.example.promogame", badgeName = "" }
	};
}
