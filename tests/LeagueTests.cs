/*
 * Checks the league mode in two ways. Some tests feed typed command scripts to the example program
 * through Run.Example and match the printed screens and analytics lines. Others build
 * LeagueController directly over a temporary data folder. The saved league file ties the two
 * together: Saved reads it through ProtoIO and can rewrite it, so a test can age the last match or
 * jump to the final round before the next run or Load. Tests that make a folder delete it before
 * their assertions, so a failed assertion still leaves no folder behind.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ProtoModels;
using UnityEngine;
using Xunit;

public class LeagueTests
{
	/// <summary>
	/// Enters the league from the main menu and picks Japan as the player's flag, waiting half a
	/// second after each tap.
	/// </summary>
	const string Start = "tap league-button\nwait 0.5\ntap japan-flag\nwait 0.5\n";

	// A new controller loading the league saved in data (the singleton loads once per process).
	static LeagueController Load(string data)
	{
		// This must be set before the controller is built, since the new object reads its file
		// from this folder.
		Application.persistentDataPath = data;
		// Passing true allows a non-public constructor, which gives a separate object from the
		// class's own instance, so the file is read again.
		return (LeagueController)Activator.CreateInstance(typeof(LeagueController), true);
	}

	/// <summary>
	/// Reads the saved league. When change is given, it applies change and writes the model back,
	/// then returns that changed model.
	/// </summary>
	static LeagueDAO Saved(string data, Action<LeagueDAO> change = null)
	{
		Application.persistentDataPath = data;
		ProtoIO.LoadFromFile(LeagueController.Filename, out LeagueDAO m);
		// Only a change triggers a write, so a plain read leaves the file as it was.
		if(change != null) { change(m); ProtoIO.SaveToFile(LeagueController.Filename, m); }
		return m;
	}

	/// <summary>
	/// Each call makes a new uniquely named folder under the system temp folder, which the caller
	/// must delete.
	/// </summary>
	static string Temp() => Directory.CreateTempSubdirectory("league").FullName;

	[Fact]
	public void LeagueStartShowsStandingsAndNextOpponent()
	{
		// No data folder is passed, so Run.Example creates and removes its own.
		string o = Run.Example(Start + "screen\nquit\n");
		Assert.Contains("button \"play-button.png\"", o);
		// After the versus sprite comes the player's Japan flag and name, then a second flag and a
		// capitalised name, which is the next opponent.
		Assert.Matches("vs-string.png.*\nsprite \"japan-flag.png\".*\ntext \"Japan\".*\nsprite \"[a-z-]+-flag.png\".*\ntext \"[A-Z]", o);
		Assert.Contains("text \"Matches Remaining: 7\"", o);
		Assert.Contains("text \"Wins\"", o);
		Assert.Equal(8, Regex.Matches(o, "separator-line.png").Count);
		Assert.Contains("text \"8.\"", o);
	}

	[Fact]
	public void LeagueMatchAgainstNextOpponentAndLeavingCountsAsLoss()
	{
		string data = Temp();
		string o = Run.Example(Start + "screen\ntap play-button\nwait 0.5\nscreen\ntap pause-button\nwait 0.5\ntap menu-button\nwait 0.5\ntap ok-button\nwait 0.5\nquit\n", data);
		// Group 1 is the opponent's flag file and group 2 is its name, taken from the lines just
		// after Japan in the header.
		Match next = Regex.Match(o, "text \"Japan\".*\nsprite \"([a-z-]+-flag.png)\".*\ntext \"([^\"]+)\"");
		string flag = next.Groups[1].Value;
		// Keeps only the output from the play tap onward, so the league screen printed earlier
		// can't satisfy the checks.
		string match = o.Substring(o.IndexOf("> tap play-button"));
		Assert.Contains("Flurry: event League.GameStart {game=1, Days=0}", match);
		Assert.Contains("sprite \"" + flag + "\"", match.Substring(match.IndexOf("> screen")));
		Assert.Contains("Flurry: event Screen.Main", match);
		// Leaving through pause, menu and ok has ended round 1. The human has 0 wins and the named
		// opponent has 1, so the exit counted as a loss.
		LeagueDAO m = Saved(data);
		Directory.Delete(data, true);
		Assert.Equal(1, m.round);
		// members[0] is taken as the human, as in the other tests here that save a league.
		Assert.Equal(0, m.members[0].wins);
		Assert.Equal(1, m.members.Single(x => x.name == next.Groups[2].Value).wins);
	}

	[Fact]
	public void NextMatchWaitsWithClockAndDialog()
	{
		string data = Temp();
		// The first run only starts the first match, which sets the time the next one waits from.
		Run.Example(Start + "tap play-button\nwait 0.5\nquit\n", data);
		string o = Run.Example("tap league-button\nwait 0.5\nscreen\ntap play-button\nwait 0.5\nscreen\nquit\n", data);
		// Moments after the first match began, the clock reads 01:59 and some seconds, so the wait
		// is just under two hours.
		Assert.Matches("text \"01:59:[0-5][0-9]\"", o);
		Assert.Contains("Next Match will be active in 1 hours 59 minutes", o);
		Assert.DoesNotContain("League.GameStart", o);
		// Moving lastMatchTicks back 120 minutes makes the last match look two hours old, so the
		// next run finds the match open.
		Saved(data, m => m.lastMatchTicks -= TimeSpan.FromMinutes(120).Ticks);
		o = Run.Example("tap league-button\nwait 0.5\ntap play-button\nwait 0.5\nquit\n", data);
		Directory.Delete(data, true);
		// game=2 shows that the round count has moved on.
		Assert.Contains("Flurry: event League.GameStart {game=2", o);
	}

	[Fact]
	public void LeagueEndShowsRankAndRestartsFromTheMenu()
	{
		string data = Temp();
		// This run only creates the league file by choosing a flag.
		Run.Example(Start + "quit\n", data);
		// With the round at Rounds and the human on 7 wins, the league is over with the human on
		// top, which shows as rank 1.
		Saved(data, m => { m.round = LeagueController.Rounds; m.members[0].wins = 7; });
		string o = Run.Example("tap league-button\nwait 0.5\nscreen\ntap restart-button\nwait 0.5\ntap league-button\nwait 0.5\nscreen\nquit\n", data);
		Directory.Delete(data, true);
		Assert.Contains("text \"League complete\"", o);
		Assert.Contains("text \"Rank: 1 place\"", o);
		Assert.Contains("Flurry: event League.Finished {rank=1,", o);
		// Restart followed by the league button reaches flag selection again, which means a new
		// league.
		Assert.Contains("select-country-label.png", o.Substring(o.IndexOf("League.Finished")));
	}

	[Fact]
	public void MenuBadgeShowsWhenLeagueMatchIsOpen()
	{
		// The first screen is printed before any league exists. After a league is started and the
		// back arrow is tapped, the badge shows.
		string o = Run.Example("screen\n" + Start + "tap back-arrow\nwait 0.5\nscreen\nquit\n");
		int league = o.IndexOf("> tap league-button");
		Assert.DoesNotContain("exclamation-badge.png", o.Substring(0, league));
		Assert.Contains("sprite \"exclamation-badge.png\"", o.Substring(league));
	}

	[Fact]
	public void StandingsRankByWinsThenPoints()
	{
		string data = Temp();
		Application.persistentDataPath = data;
		LeagueDAO m = new LeagueDAO();
		// Wins and points per flag are 0: 1/20, 1: 2/4, 2: 1/22 and 3: 0/30.
		int[,] wp = { { 1, 20 }, { 2, 4 }, { 1, 22 }, { 0, 30 } };
		for(int i = 0; i < 4; i++) m.members.Add(new LeagueMemberDAO { flag = i, isHuman = i == 0, wins = wp[i, 0], points = wp[i, 1] });
		ProtoIO.SaveToFile(LeagueController.Filename, m);
		// Load comes after the save, so the fresh controller reads exactly these four members.
		LeagueController league = Load(data);
		Directory.Delete(data, true);
		// Wins decide first: flag 1 with 2 wins leads. Points then split flag 2 (22) from flag 0
		// (20). Flag 3's 30 points can't lift it over any 1-win member.
		Assert.Equal(new[] { 1, 2, 0, 3 }, league.CreateListSortedByRank().Select(x => x.flag));
		// The human sits third in the sorted list and RankForMember returns 2, so the rank counts
		// from zero.
		Assert.Equal(2, league.RankForMember(league.HumanPlayer()));
	}

	[Fact]
	public void ProvisionalLossIsReplacedByTheRealResult()
	{
		string data = Temp();
		LeagueController league = Load(data);
		league.CreateLeagueWithFlag(4);
		LeagueMemberDAO me = league.HumanPlayer(), opponent = league.NextOpponent();
		// The round is advanced before the human has played. The human's match is recorded as a
		// win for the opponent, and every pairing gets one winner, which is also saved to the
		// file.
		league.AdvanceToNextRound();
		Assert.Equal(new[] { 0, 1 }, new[] { me.wins, opponent.wins });
		Assert.Equal(LeagueController.Members / 2, Saved(data).members.Sum(x => x.wins));
		Assert.Equal(6, league.MatchesRemaining());
		// Reporting a 6 to 2 win takes the opponent's provisional win away. The human ends with 1
		// win and 6 points, the opponent with 0 wins and 2 points.
		league.ReportHumanMatchResult(true, 6, 2);
		LeagueDAO m = Saved(data);
		Directory.Delete(data, true);
		// The opponent is found by flag because the members in the saved copy are different
		// objects from those in memory.
		LeagueMemberDAO saved = m.members.Single(x => x.flag == opponent.flag);
		Assert.Equal(new[] { 1, 6, 0, 2 }, new[] { m.members[0].wins, m.members[0].points, saved.wins, saved.points });
	}

	[Fact]
	public void NextMatchOpensAfterTheWait()
	{
		string data = Temp();
		LeagueController league = Load(data);
		league.CreateLeagueWithFlag(0);
		Assert.True(league.isNextMatchActive());
		league.AdvanceToNextRound();
		Assert.False(league.isNextMatchActive());
		// Right after advancing, the wait left is between 119.9 and 120 minutes.
		Assert.InRange(league.TimeTillNextMatchActive().TotalMinutes, 119.9, 120);
		Saved(data, m => m.lastMatchTicks -= TimeSpan.FromMinutes(120).Ticks);
		// Only the file is aged, so a fresh Load is needed to see the match open.
		Assert.True(Load(data).isNextMatchActive());
		// At the last round the league is over, and no match opens even though the wait has
		// passed.
		Saved(data, m => m.round = LeagueController.Rounds);
		league = Load(data);
		Directory.Delete(data, true);
		Assert.True(league.isLeagueOver());
		Assert.False(league.isNextMatchActive());
	}
}
