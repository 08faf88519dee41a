/*
 * Covers the main menu and its dialogs. Most tests run the example with scripted commands and read
 * back what the nth screen command printed through Screen. Progress lasts across runs in the data
 * folder given to Run.Example; Seed prefills it with a PlayerSettingsDAO so a run starts from a
 * chosen score, coin count or tutorial state. The last four tests work in process: PlayerSettings
 * rank and like rules, a MainMenuLayer built under a changed ConfigBase, and the reward button
 * answering plugin calls.
 */
using System.IO;
using ProtoModels;
using UnityEngine;
using Xunit;

public class MenuTests
{
	static string NewDir() => Directory.CreateTempSubdirectory("menu").FullName;

	// What the nth "screen" command printed (1-based).
	static string Screen(string o, int n)
	{
		// Element 0 is everything before the first screen command, so element n follows the nth
		// one.
		string s = o.Split("> screen\n")[n];
		// The next echoed command starts with a newline and "> ", which ends the slice. Without
		// one, the rest of the output is kept.
		int end = s.IndexOf("\n> ");
		return end < 0 ? s : s.Substring(0, end);
	}

	/// <summary>
	/// Splitting yields one piece more than there are matches, so "a.b.c" split on "." gives 3
	/// pieces, which is 2 matches.
	/// </summary>
	static int Count(string s, string part) => s.Split(part).Length - 1;

	static void Seed(string dir, PlayerSettingsDAO model)
	{
		// Points ProtoIO at dir, the same folder the run then gets through --data.
		Application.persistentDataPath = dir;
		ProtoIO.SaveToFile(PlayerSettings.Filename, model);
	}

	[Fact]
	public void MainMenuShowsItsButtonsAndTheHandOnFirstLaunchOnly()
	{
		string dir = NewDir();
		// A fresh folder is a first launch, so the hand hint shows. The second run on the same
		// folder has no hint.
		string o = Run.Example("screen\nquit\n", dir);
		string first = Screen(o, 1);
		foreach(string b in new[] { "arcade-button", "league-button", "tournament-button", "like-button", "rate-button", "giftiz_logo_self", "promo-game" })
			Assert.Contains("button \"" + b + ".png\"", first);
		Assert.Contains("text \"Level 1 Novice\"", first);
		Assert.Contains("text \"Score: 0\"", first);
		Assert.Contains("sprite \"free-coins.png\"", first);
		Assert.Contains("sprite \"hand.png\"", first);
		Assert.DoesNotContain("exclamation-badge", first);
		o = Run.Example("screen\nquit\n", dir);
		Assert.Contains("arcade-button.png", o);
		Assert.DoesNotContain("hand.png", o);
		Directory.Delete(dir, true);
	}

	[Fact]
	public void ProgressIsKeptAcrossRunsAndCoinsShowTheTournamentBadge()
	{
		string dir = NewDir();
		// The seed leaves the tutorial flag unset, so the first run still shows the hand. The
		// second run shows level 3, the score and the tournament badge that the 100 coins bring.
		Seed(dir, new PlayerSettingsDAO { score = 800, coins = 100 });
		string o = Run.Example("screen\nquit\n", dir);
		Assert.Contains("sprite \"hand.png\"", o);
		o = Run.Example("screen\nquit\n", dir);
		string s = Screen(o, 1);
		Assert.Contains("text \"Score: 800\"", s);
		Assert.Contains("text \"Level 3 Archer\"", s);
		Assert.Equal(2, Count(s, "small-star.png"));
		Assert.Equal(1, Count(s, "exclamation-badge.png"));
		Assert.DoesNotContain("hand.png", s);
		Directory.Delete(dir, true);
	}

	[Fact]
	public void ArcadePathLoadsTheMatchWithTheChosenDifficultyAndFlags()
	{
		// China is picked first and Japan second, and the match shows both flags.
		string o = Run.Example("tap arcade-button\nwait 0.5\nscreen\ntap expert-difficulty\nwait 0.5\nscreen\ntap china-flag\nwait 0.5\nscreen\ntap japan-flag\nwait 0.5\nscreen\nquit\n");
		Assert.Contains("novice-difficulty.png", Screen(o, 1));
		Assert.Contains("select-country-label.png", Screen(o, 2));
		Assert.Contains("select-opponent-label.png", Screen(o, 3));
		Assert.Contains("Flurry: event Screen.Game {difficulty=HardModeItem}", o);
		string match = Screen(o, 4);
		Assert.Contains("sprite \"china-flag.png\"", match);
		Assert.Contains("sprite \"japan-flag.png\"", match);
		Assert.Contains("text \"Round 1\"", match);
	}

	[Fact]
	public void RateLayerRatesOrLaterAndComesBackOnResumeUntilRated()
	{
		string dir = NewDir();
		// The tutorials are marked shown so no hint covers the menu. Pause and resume bring up the
		// rate layer only when the network is reported connected.
		Seed(dir, new PlayerSettingsDAO { shownMainMenuTutorial = true, shownTutorial = true });
		// Later closes the layer with success False. The menu's rate button reopens it, and rate
		// inside it opens the store page with success True.
		string o = Run.Example("pause\nresume\nwait 0.5\nscreen\ntap later-button\nwait 0.5\ntap rate-button\nwait 0.5\nscreen\ntap later-button\nwait 0.5\ntap rate-button\nwait 0.5\ntap rate-button\nwait 0.5\nscreen\nquit\n", dir);
		bool net = o.Contains("Support: network connected");
		Assert.Equal(net, Screen(o, 1).Contains("later-button.png"));
		Assert.Contains("later-button.png", Screen(o, 2));
		Assert.Contains("Flurry: event Rate.DialogClosed {success=False}", o);
		Assert.Contains("Support: rate page opened (provider GooglePlay)", o);
		Assert.Contains("Flurry: event Rate.DialogClosed {success=True}", o);
		Assert.Contains("arcade-button.png", Screen(o, 3));
		// After rating, a resume no longer brings up the layer.
		o = Run.Example("pause\nresume\nwait 0.5\nscreen\nquit\n", dir);
		Assert.Contains("arcade-button.png", Screen(o, 1));
		Assert.DoesNotContain("later-button.png", o);
		Directory.Delete(dir, true);
	}

	[Fact]
	public void LikeDialogGivesTheCoinsOnceAndHidesTheRewardMarker()
	{
		string dir = NewDir();
		const string like = "tap like-button\nwait 0.5\nscreen\ntap ok-button\nwait 0.5\nscreen\ntap tournament-button\nwait 0.5\nscreen\nquit\n";
		// Two runs share one folder. The coin count stays at 100 instead of 200, so the like
		// reward comes only once, and only with the network connected.
		for(int run = 0; run < 2; run++)
		{
			string o = Run.Example(like, dir);
			bool net = o.Contains("Support: network connected");
			Assert.Contains("Like Our Facebook page", Screen(o, 1));
			Assert.Contains("Support: facebook like page opened", o);
			Assert.Equal(!net, Screen(o, 2).Contains("free-coins.png"));
			// The coin count on the tournament screen (futura-19 text).
			Assert.Matches("text \"" + (net ? 100 : 0) + "\" \\d+ \\d+ \\d+ 19", Screen(o, 3));
		}
		Directory.Delete(dir, true);
	}

	[Fact]
	public void PromoAndRewardButtonsReachTheirServices()
	{
		string o = Run.Example("tap promo-game\ntap giftiz_logo_self\nnotify hello\nquit\n");
		Assert.Contains("Support: store page of com.example.promogame (provider GooglePlay)", o);
		Assert.Contains("Giftiz: button clicked", o);
		Assert.Contains("GGUIGiftizButton messsage hello", o);
	}

	[Fact]
	public void BackAndExit()
	{
		// Escape steps back from the difficulty screen to the menu, then to the exit dialog.
		// Cancel keeps the app running, while ok ends the session and quits, so the fifth screen
		// never prints.
		string o = Run.Example("tap arcade-button\nwait 0.5\ntap novice-difficulty\nwait 0.5\nkey Escape\nwait 0.5\nscreen\nkey Escape\nwait 0.5\nscreen\nkey Escape\nwait 0.5\nscreen\ntap cancel-button\nwait 0.5\nscreen\nkey Escape\nwait 0.5\ntap ok-button\nwait 0.5\nscreen\n");
		Assert.Contains("novice-difficulty.png", Screen(o, 1));
		Assert.Contains("arcade-button.png", Screen(o, 2));
		Assert.Contains("text \"Exit App?\"", Screen(o, 3));
		Assert.Contains("arcade-button.png", Screen(o, 4));
		Assert.Contains("> tap ok-button\nFlurry: session ended\n", o);
		Assert.Contains("\nQuit\n", o);
		Assert.Equal(4, Count(o, "> screen"));
	}

	[Fact]
	public void PromotedUserGetsTheDialogOnFirstLaunchOnly()
	{
		string dir = NewDir();
		// With --promoted-user, the first launch shows a thank-you dialog that has only an ok
		// button, and ok does not quit.
		string o = Run.Example("wait 0.5\nscreen\ntap ok-button\nwait 0.5\nscreen\nquit\n", dir, "--promoted-user");
		Assert.Contains("text \"Thanks for joining us! Enjoy the game.\"", Screen(o, 1));
		Assert.DoesNotContain("cancel-button", Screen(o, 1));
		Assert.Contains("arcade-button.png", Screen(o, 2));
		Assert.DoesNotContain("Quit", o);
		o = Run.Example("wait 0.5\nscreen\nquit\n", dir, "--promoted-user");
		Assert.DoesNotContain("Thanks for joining", o);
		Directory.Delete(dir, true);
	}

	[Fact]
	public void AnalyticsSessionsAndEvents()
	{
		// Pause ends a session and resume starts one. Together with launch and quit this makes two
		// of each. Only RateSuccess produces a rating event.
		string o = Run.Example("pause\nresume\nwait 0.5\nscreen\nnotify RateSuccess\nnotify other\nquit\n");
		Assert.Contains("Flurry: event Screen.Main", o);
		Assert.DoesNotContain("later-button", o); // no rate layer before the first match
		Assert.Matches("> pause\\nFlurry: session ended\\n> resume\\n(.*\\n)?Flurry: session started", o);
		Assert.Equal(2, Count(o, "Flurry: session started"));
		Assert.Equal(2, Count(o, "Flurry: session ended"));
		Assert.Equal(1, Count(o, "Flurry: event Rate.Success"));
	}

	[Fact]
	public void RanksAndLikeRewardRules()
	{
		// A fresh folder, so the like reward saves there and not into a folder from another test.
		Application.persistentDataPath = NewDir();
		PlayerSettings p = PlayerSettings.instance;
		p.Model = new PlayerSettingsDAO { score = 299 };
		// A score of 299 is rank 0 with progress nearly 1, just short of the 300 needed for rank
		// 1.
		Assert.Equal(0, p.Rank());
		Assert.InRange(p.RankProgress(), 0.99f, 1f);
		p.Model.score = 300;
		Assert.Equal((1, "Apprentice", 0f), (p.Rank(), p.NameForRank(1), p.RankProgress()));
		// Past the top rank the progress stays at 1.
		p.Model.score = 100000;
		Assert.Equal(1f, p.RankProgress());
		Assert.Equal("Master", p.NameForRank(p.Rank()));
		// The second like adds no coins, and the settings file is written.
		p.LikedFacebookPage();
		p.LikedFacebookPage();
		Assert.Equal(PlayerSettings.LikeRewardCoins, p.Model.coins);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, PlayerSettings.Filename)));
	}

	[Fact]
	public void WithoutTheRewardButtonLikeSitsBottomRightAndPromosSideBySide()
	{
		Application.persistentDataPath = NewDir();
		ConfigBase config = ConfigBase.instance;
		var promos = config.promoItems;
		config.useGiftiz = false;
		// Turns off the reward button and sets two promos. The config is restored right after
		// Init, and the positions checked were already set during Init.
		config.promoItems = new() { new() { iconName = "promo-a.png" }, new() { iconName = "promo-b.png" } };
		UIToolkit toolkit = new GameObject("UIToolkit-Layout").AddComponent<UIToolkit>();
		MainMenuLayer layer = new MainMenuLayer();
		layer.Init(toolkit, toolkit, toolkit);
		config.useGiftiz = true;
		config.promoItems = promos;
		UIListItem like = UI.ListVisible().Find(i => i.name == "like-button.png");
		UIListItem a = UI.ListVisible().Find(i => i.name == "promo-a.png"), b = UI.ListVisible().Find(i => i.name == "promo-b.png");
		// The layer is hidden and the toolkit destroyed before the assertions, so later tests
		// start without them even when an assertion fails.
		layer.hidden = true;
		Object.Destroy(toolkit.gameObject);
		Assert.Equal((886f, 566f), (like.x, like.y));
		// Promo b sits fully to the left of promo a.
		Assert.True(b.x + b.width <= a.x);
	}

	[Fact]
	public void RewardButtonReloadsWhenTheServiceStatusChanges()
	{
		// Registers GGGiftizJavaPlugin under the Java class name so that lookups through
		// AndroidJavaClass find it.
		AndroidJavaClass.Register("com.oblador.unityutil.GGGiftizPlugin", new GGGiftizJavaPlugin());
		UIToolkit toolkit = new GameObject("UIToolkit-Test").AddComponent<UIToolkit>();
		GGUIGiftizButton giftiz = new GameObject("GiftizButton").AddComponent<GGUIGiftizButton>();
		giftiz.GetButton(toolkit);
		// Mission complete swaps in the badge logo and a click swaps the plain logo back. Mission
		// complete from the Android instance reaches the button too.
		GGGiftizPlugin.instance.MissionComplete();
		Assert.Contains(UI.ListVisible(), i => i.name == "giftiz_logo_badge_self.png");
		GGGiftizPlugin.instance.ButtonClicked();
		Assert.Contains(UI.ListVisible(), i => i.name == "giftiz_logo_self.png");
		Assert.DoesNotContain(UI.ListVisible(), i => i.name == "giftiz_logo_badge_self.png");
		GGGiftizPluginAndroid.instance.MissionComplete();
		Assert.Contains(UI.ListVisible(), i => i.name == "giftiz_logo_badge_self.png");
		Object.Destroy(giftiz.gameObject);
		Object.Destroy(toolkit.gameObject);
	}
}
