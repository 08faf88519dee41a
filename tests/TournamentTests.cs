/*
 * Tests tournament brackets in process through TournamentController.instance, with screens checked
 * by running the example on the same data folder. xUnit makes a new class instance for each test,
 * so the field initializer points persistentDataPath at a fresh temp folder per test, and Dispose
 * deletes it. New starts a tournament of a given type with the human's flag, and Round plays one
 * round: it advances first, then reports a 6 to 2 win or a 2 to 6 loss. Saves made here are what
 * the example program reads with "TournamentScene".
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ProtoModels;
using UnityEngine;
using Xunit;

public class TournamentTests : System.IDisposable
{
	// Each test's data folder, where the controller in this process saves.
	string data = Application.persistentDataPath = Directory.CreateTempSubdirectory("tournament").FullName;

	public void Dispose()
	{
		Directory.Delete(data, true);
	}

	static TournamentController New(int type, int flag)
	{
		// The tests call New many times on the one instance to begin fresh brackets.
		TournamentController.instance.CreateTournament(type, flag);
		return TournamentController.instance;
	}

	static void Round(TournamentController t, bool won)
	{
		// Advancing comes first. As the last test shows, the human's result is only corrected
		// afterwards.
		t.AdvanceToNextRound();
		t.ReportHumanMatchResult(won, won ? 6 : 2, won ? 2 : 6);
	}

	static List<string> Flags(string o)
	{
		// Flag sprite file names, in the order printed.
		return Regex.Matches(o, "sprite \"([a-z-]+-flag\\.png)\"").Select(m => m.Groups[1].Value).ToList();
	}

	static IEnumerable<string> Names(List<LeagueMemberDAO> members)
	{
		// Turns members into the flag file names the screens print.
		return members.Select(m => GameConstants.Instance.FlagFilename(m.flag));
	}

	[Fact]
	public void OwnedTournamentChosenInTheMenuOpensItsBracket()
	{
		string o = Run.Example("tap tournament-button\nwait 0.5\ntap token-novice\nwait 0.5\ntap japan-flag\nwait 0.5\nscreen\nquit\n");
		string screen = o.Substring(o.IndexOf("> screen"));
		Assert.Contains("button \"play-button.png\"", screen);
		Assert.Contains("text \"Quarter Finals\"", screen);
		List<string> flags = Flags(screen);
		Assert.Equal("japan-flag.png", flags[0]);
		// The first two flags are the player and the opponent, and the eight that follow are the
		// bracket.
		Assert.Equal(8, flags.Skip(2).Distinct().Count());
		Assert.Equal(10, flags.Count);
		Assert.Equal(8, Regex.Matches(screen, "small-star.png").Count);
		int me = flags.IndexOf("japan-flag.png", 2) - 2;
		// XOR with 1 pairs index 0 with 1, 2 with 3, and so on. A player at index 5 meets the flag
		// at index 4, which must match the header's opponent.
		Assert.Equal(flags[1], flags[2 + (me ^ 1)]);
	}

	[Fact]
	public void BuyingTakesThePriceAndTooFewCoinsShowTheNoMoneyDialog()
	{
		// This goes into the test's folder, which is the one the run receives.
		ProtoIO.SaveToFile(PlayerSettings.Filename, new PlayerSettingsDAO { coins = 150 });
		string o = Run.Example("tap tournament-button\nwait 0.5\ntap token-intermediate\nwait 0.5\nscreen\ntap ok-button\nwait 0.5\nscreen\ntap token-expert\nwait 0.5\nscreen\nquit\n", data);
		string[] s = o.Split("> screen");
		// The intermediate tournament costs 100 of the 150 coins, leaving 50. Expert stays locked
		// and is too expensive.
		Assert.Contains("text \"Buy Intermediate Tournament for 100 coins?\"", s[1]);
		Assert.Contains("text \"50\"", s[2]);
		Assert.Single(Regex.Matches(s[2], "lock.png"));
		Assert.Contains("text \"Not enough coins!", s[3]);
		// The intermediate tournament is now owned, so tapping it goes straight to flag choice.
		o = Run.Example("tap tournament-button\nwait 0.5\ntap token-intermediate\nwait 0.5\ntap japan-flag\nwait 0.5\nscreen\nquit\n", data);
		Assert.Contains("sprite \"token-intermediate.png\"", o);
		Assert.Equal(16, Regex.Matches(o, "small-star.png").Count);
	}

	[Fact]
	public void PlayStartsATournamentMatchAgainstTheNextOpponent()
	{
		// Type 1 shows as MediumModeItem, and flag 3 as the Great Britain flag file.
		TournamentController t = New(1, 3);
		string opponent = GameConstants.Instance.FlagFilename(t.NextOpponent().flag);
		string o = Run.Example("tap play-button\nwait 1\nscreen\ntap pause-button\nwait 0.5\nscreen\nquit\n", data, "TournamentScene");
		string[] s = o.Split("> screen");
		Assert.Equal(new[] { "great-britan-flag.png", opponent }, Flags(s[1]).Take(2));
		Assert.Contains("Screen.Game {difficulty=MediumModeItem}", o);
		Assert.DoesNotContain("League.GameStart", o);
		Assert.Contains("button \"menu-button.png\"", s[2]);
		// The tournament pause menu has no restart button.
		Assert.DoesNotContain("restart-button", s[2]);
	}

	[Fact]
	public void BackAsksToForfeitWhileRunningAndLeavesAtOnceWhenComplete()
	{
		TournamentController t = New(0, 1);
		string o = Run.Example("tap back-arrow\nwait 0.5\nscreen\ntap cancel-button\nwait 0.5\nscreen\nkey Escape\nwait 0.5\nscreen\ntap ok-button\nwait 0.5\nscreen\nquit\n", data, "TournamentScene");
		string[] s = o.Split("> screen");
		Assert.Contains("text \"Forfit Tournament and go back?\"", s[1]);
		Assert.DoesNotContain("Forfit", s[2]);
		Assert.Contains("text \"Forfit Tournament and go back?\"", s[3]);
		Assert.Contains("tournament-button.png", s[4]);
		// Losing the quarter final completes the tournament, so both kinds of back leave at once.
		Round(t, false);
		foreach(string back in new[] { "tap back-arrow", "key Escape" })
		{
			o = Run.Example(back + "\nwait 0.5\nscreen\nquit\n", data, "TournamentScene");
			Assert.Contains("button \"tournament-button.png\"", o);
			Assert.DoesNotContain("Forfit", o);
		}
	}

	[Fact]
	public void BracketAfterEachRoundUpToThePlacing()
	{
		string[] labels = { "Semi Finals", "Finals", "1 Place Winner!" };
		TournamentController t = New(0, 5);
		for(int r = 0; r < 3; r++)
		{
			Round(t, true);
			string o = Run.Example("screen\nquit\n", data, "TournamentScene");
			bool done = t.isTournamentComplete();
			// The header pair shows only while play continues. After it come rounds 0 and 1, then
			// the final and third-place lists, both built with done.
			IEnumerable<string> expected = (done ? new string[0] : Names(new List<LeagueMemberDAO> { t.humanPlayer(), t.NextOpponent() }))
				.Concat(Names(t.ParticipantsForRound(0))).Concat(Names(t.ParticipantsForRound(1)))
				.Concat(Names(t.ParticipantsForRound(2, true, done))).Concat(Names(t.ParticipantsForRound(1, true, done)));
			Assert.Equal(expected, Flags(o));
			Assert.Contains("text \"" + labels[r] + "\"", o);
			Assert.Equal(!done, o.Contains("play-button"));
		}
		Assert.Equal(new[] { 4, 2, 2 }, new[] { t.ParticipantsForRound(1).Count, t.ParticipantsForRound(2, true).Count, t.ParticipantsForRound(1, true).Count });
		// Each list holds the results of the human's rounds and the placing they lead to.
		var placings = new Dictionary<string, bool[]> {
			{ "Eliminated in Quarter Finals", new[] { false } }, { "4 Place!", new[] { true, false, false } },
			{ "3 Place!", new[] { true, false, true } }, { "2 Place!", new[] { true, true, false } } };
		foreach(var p in placings)
		{
			t = New(0, 5);
			foreach(bool won in p.Value) Round(t, won);
			string o = Run.Example("screen\nquit\n", data, "TournamentScene");
			Assert.Contains("text \"" + p.Key + "\"", o);
			Assert.DoesNotContain("play-button", o);
		}
	}

	[Fact]
	public void MedalCountsShowOnTheSelectScreen()
	{
		// Two expert tournaments are won outright for gold. The third loses the semi and wins
		// third place for bronze.
		foreach(bool[] results in new[] { new[] { true, true, true }, new[] { true, true, true }, new[] { true, false, true } })
		{
			TournamentController t = New(2, 0);
			foreach(bool won in results) Round(t, won);
		}
		ScoreDAO score = TournamentController.instance.scoreForTournament(2);
		string o = Run.Example("tap tournament-button\nwait 0.5\nscreen\nquit\n", data);
		string expert = o.Substring(o.IndexOf("button \"token-expert.png\""));
		// Skips the first number after the expert token. The next three are read in the order
		// silver, gold, bronze.
		List<string> counts = Regex.Matches(expert, "text \"(\\d+)\"").Select(m => m.Groups[1].Value).Skip(1).Take(3).ToList();
		Assert.Equal(new[] { score.silver, score.gold, score.bronze }.Select(n => n.ToString()), counts);
		Assert.True(score.gold >= 2 && score.bronze >= 1);
	}

	[Fact]
	public void WinnersAdvanceInBracketPairsAndSemiLosersMeetForThird()
	{
		// several brackets, so each pair order is met
		for(int n = 0; n < 8; n++)
		{
			// Each pass makes a new bracket, so different pair orders get covered.
			TournamentController t = New(1, 7);
			LeagueMemberDAO me = t.humanPlayer();
			List<LeagueMemberDAO> all = t.ParticipantsForRound(0);
			Assert.Equal(8, all.Select(m => m.flag).Distinct().Count());
			Assert.All(all, m => Assert.Equal(2, m.difficulty));
			Assert.Equal(7, me.flag);
			// The opponent is the partner of the player's slot, index XOR 1.
			Assert.Same(all[all.IndexOf(me) ^ 1], t.NextOpponent());
			Round(t, true);
			List<LeagueMemberDAO> semis = t.ParticipantsForRound(1);
			// Each semi-finalist is the winner of its first-round pair, in pair order, and each
			// pair adds up to exactly one win.
			Assert.Equal(Enumerable.Range(0, 4).Select(k => all[2 * k].wins > all[2 * k + 1].wins ? all[2 * k] : all[2 * k + 1]), semis);
			Assert.All(Enumerable.Range(0, 4), k => Assert.Equal(1, all[2 * k].wins + all[2 * k + 1].wins));
			Assert.Same(semis[semis.IndexOf(me) ^ 1], t.NextOpponent());
			Round(t, false);
			List<LeagueMemberDAO> final = t.ParticipantsForRound(2, true), third = t.ParticipantsForRound(1, true);
			Assert.Equal(new[] { 0, 2 }.Select(k => semis[k].wins > semis[k + 1].wins ? semis[k] : semis[k + 1]), final);
			// The final holds the winners of semis 0 and 1 and of semis 2 and 3. The semi losers
			// meet for third place.
			Assert.Equal(semis.Except(final), third);
			Assert.Same(third[third.IndexOf(me) ^ 1], t.NextOpponent());
			Assert.False(t.isTournamentComplete());
			Round(t, true);
			Assert.True(t.isTournamentComplete());
			// The third-place winner comes first. The finalists stand at 3 and 2 wins.
			Assert.Same(me, t.ParticipantsForRound(1, true, true)[0]);
			Assert.Equal(new[] { 3, 2 }, t.ParticipantsForRound(2, true, true).Select(m => m.wins));
		}
	}

	[Fact]
	public void PlacingReadsTheFirstLossAndMedalsCountWhenTheTournamentEnds()
	{
		// results, then the player's wins and prevRank, and the gold, silver, bronze won
		var cases = new (bool[] results, int wins, int prevRank, int[] medals)[] {
			(new[] { false }, 0, 0, new[] { 0, 0, 0 }), (new[] { true, false, false }, 1, 1, new[] { 0, 0, 0 }),
			(new[] { true, false, true }, 2, 1, new[] { 0, 0, 1 }), (new[] { true, true, false }, 2, 2, new[] { 0, 1, 0 }),
			(new[] { true, true, true }, 3, 3, new[] { 1, 0, 0 }) };
		foreach(var c in cases)
		{
			TournamentController t = New(1, 4);
			ScoreDAO s = t.scoreForTournament(1);
			int[] before = { s.gold, s.silver, s.bronze };
			// Medals stay the same until the last round is played, so they count only when the
			// tournament ends.
			for(int i = 0; i < c.results.Length - 1; i++) Round(t, c.results[i]);
			Assert.Equal(before, new[] { s.gold, s.silver, s.bronze });
			Round(t, c.results[c.results.Length - 1]);
			Assert.True(t.isTournamentComplete());
			Assert.Equal((c.wins, c.prevRank), (t.humanPlayer().wins, t.humanPlayer().prevRank));
			Assert.Equal(c.medals, new[] { s.gold - before[0], s.silver - before[1], s.bronze - before[2] });
		}
		TournamentController f = New(1, 4);
		Round(f, true);
		Round(f, true);
		ScoreDAO m = f.scoreForTournament(1);
		int gold = m.gold, silver = m.silver;
		// Advancing a final before reporting already gives rank 2 and a silver. The reported win
		// turns it into rank 3 and a gold, and takes that silver back.
		f.AdvanceToNextRound();
		Assert.Equal((2, gold, silver + 1), (f.humanPlayer().prevRank, m.gold, m.silver));
		f.ReportHumanMatchResult(true, 6, 2);
		Assert.Equal((3, gold + 1, silver), (f.humanPlayer().prevRank, m.gold, m.silver));
	}
}
