/*
 * Tests a single archery match. Most tests script the example program in "ArcherySceen3", or reach
 * a match through the menus, and then index, in order, the output of each screen or objects
 * command as returned by Screens. Each shot presses the pad, moves to x 480 at the given y, holds
 * for 1.2 seconds and lets go. Match spaces its nine shots so that the first waits 4.5 seconds,
 * the first shot of each later round waits 15 and the rest wait 12. Some tests instead build a
 * scene in process with EngineHost and step single frames, and SetPointsDecideTheMatch calls
 * MatchController's static rules directly.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MatchTests
{
	// One turn of the player: wait for the pad, hold it aimed at (480, y) past the draw, let go.
	static string Shot(string wait, int y) => "wait " + wait + "\npress controller\nmove 480 " + y + "\nwait 1.2\nrelease\n";

	// Nine shots, three a round, each round with its own aim (the rounds stand at 8, 12 and 16 m).
	static string Match(params int[] aims) => string.Concat(Enumerable.Range(0, 9).Select(i => Shot(i == 0 ? "4.5" : i % 3 == 0 ? "15" : "12", aims[i / 3])));

	// What each `screen` (or `objects`) command printed.
	static string[] Screens(string o) => o.Split("\n> ").Where(b => b.StartsWith("screen") || b.StartsWith("objects")).ToArray();

	/// <summary>
	/// Counts regex hits, here mostly how many copies of a sprite one dump shows at given
	/// coordinates.
	/// </summary>
	static int Count(string s, string pattern) => Regex.Matches(s, pattern).Count;

	// After the last shot: the win/lose label, the final score, the success dialog, then the rate layer or the menu.
	const string End = "wait 10\nscreen\nwait 1\nscreen\nwait 1\nscreen\nwait 4\nscreen\ntap 480 320\nwait 2\nscreen\nwait 4\nscreen\n";

	[Fact]
	public void ArcadeMatchWonSavesRewards()
	{
		// A folder of its own, kept between the two runs so the second one sees the saved
		// progress.
		string data = Directory.CreateTempSubdirectory("archery").FullName;
		// Each round gets its own aim: y 500, 507 and 514.
		string o = Run.Example(Match(500, 507, 514) + End + "tap later-button\nwait 0.5\nscreen\nquit\n", data, "ArcherySceen3");
		string[] s = Screens(o);
		// The win label only has to show in one of the first three dumps.
		Assert.Contains(s.Take(3), b => b.Contains("you-win.png"));
		Assert.DoesNotContain("you-lose.png", o);
		// The final set score is 6 to 0, and 6 ends the match in SetPointsDecideTheMatch.
		Assert.Matches("\"You won!\".*\ntext \"6\".*\ntext \"0\".*\ntext \"Touch to continue...\"", s[3]);
		// The success dialog shows the new level, 400 points, 20 coins and the reward mission.
		Assert.Contains("You won! New level: Level 2 Apprentice", s[4]);
		Assert.Contains("Score: +400", s[4]);
		Assert.Contains("Coins: +20", s[4]);
		// The player hasn't rated yet, so the rate layer comes next. Tapping later leads to the
		// menu in the following dump.
		Assert.Contains("later-button.png", s[5]);
		Assert.Contains("Giftiz: mission complete", o);
		Assert.Contains("menu-background.png", s[6]);
		// Saved: a new match shows no pad hint, and the menu the new score.
		o = Run.Example("wait 4.5\nscreen\nkey Escape\ntap menu-button\nwait 0.5\nscreen\nquit\n", data, "ArcherySceen3");
		// The folder is removed before the assertions, so it goes even when one of them fails.
		Directory.Delete(data, true);
		s = Screens(o);
		Assert.Contains("controller.png", s[0]);
		// The pad shows without the hand hint, so the tutorial flag was saved by the first run.
		Assert.DoesNotContain("hand.png", s[0]);
		Assert.Contains("Score: 400", s[1]);
	}

	[Fact]
	public void ArcadeMatchLostFromTheMenu()
	{
		// Rated from the menu first, so no rate layer at the end; the expert computer never misses the target.
		string o = Run.Example("tap rate-button\nwait 0.5\ntap rate-button\nwait 0.5\ntap arcade-button\nwait 0.5\ntap expert-difficulty\nwait 0.5\ntap japan-flag\nwait 0.5\ntap germany-flag\n" + Match(0, 0, 0) + End + "quit\n");
		// Expert difficulty shows up as HardModeItem in the analytics event.
		string[] s = Screens(o);
		Assert.Contains("Screen.Game {difficulty=HardModeItem}", o);
		Assert.Contains(s.Take(3), b => b.Contains("you-lose.png"));
		Assert.DoesNotContain("you-win.png", o);
		// The computer wins 6 to 0, the reverse of the won match.
		Assert.Matches("\"You lost!\".*\ntext \"0\".*\ntext \"6\"", s[3]);
		Assert.Contains("You lost! Level 1 Novice", s[4]);
		// A loss still gives 100 points but no coins, and the level stays at 1.
		Assert.Contains("Score: +100", s[4]);
		Assert.Contains("Coins: +0", s[4]);
		// With the rating already given, the dump after the dialog is the menu, which already
		// shows a score of 100.
		Assert.DoesNotContain("later-button.png", s[5]);
		Assert.Contains("Score: 100", s[5]);
	}

	[Fact]
	public void RoundsAlternateTurnsHidingTheIdleArcher()
	{
		// Timeline: the round label, then "Your turn!", an object list, one shot, the opponent's
		// turn, its object list, and the player's turn again.
		string o = Run.Example("wait 0.5\nscreen\nwait 2.5\nscreen\nobjects\n" + Shot("1.5", 500) + "wait 3\nscreen\nobjects\nwait 5.8\nscreen\nobjects\nquit\n", null, "ArcherySceen3");
		string[] s = Screens(o);
		Assert.Contains("\"Round 1\"", s[0]);
		Assert.Contains("\"Your turn!\"", s[1]);
		// The object lists show only the archer whose turn it is.
		Assert.Contains("\"Archer\"", s[2]);
		Assert.DoesNotContain("\"Opponent\"", s[2]);
		Assert.Contains("\"Opponent's turn!\"", s[3]);
		Assert.Contains("\"Opponent\"", s[4]);
		Assert.DoesNotContain("\"Archer\"", s[4]);
		Assert.Contains("\"Your turn!\"", s[5]);
		Assert.Contains("\"Archer\"", s[6]);
	}

	[Fact]
	public void ComputerShotLandsInTheTarget()
	{
		// Whatever its random aim (off by at most half the radius here), the computer's arrow sticks in the target and scores.
		string o = Run.Example(Shot("4.5", 0) + "wait 9.5\nscreen\nobjects\nquit\n", null, "ArcherySceen3");
		string[] s = Screens(o);
		// The computer's running total is printed at an x of 900 to 999 and y 98. Any value from 1
		// to 10 means its arrow scored.
		int score = int.Parse(Regex.Match(s[0], "text \"(\\d+)\" 9\\d\\d 98").Groups[1].Value);
		Assert.InRange(score, 1, 10);
		// Two arrows-left markers remain on the computer's side, so it has shot once.
		Assert.Equal(2, Count(s[0], "ball-bck.png\" [89]\\d\\d "));
		// The second arrow object is the computer's. A depth between -1.2 and 0 keeps it at the
		// target rather than past it.
		float z = float.Parse(Regex.Matches(s[1], "\"Arrow\\(Clone\\)\" \\S+ \\S+ (\\S+)")[1].Groups[1].Value, CultureInfo.InvariantCulture);
		Assert.InRange(z, -1.2f, 0f);
	}

	[Fact]
	public void AimingShowsTimerAndAimAndTheHintUntilPressed()
	{
		// Timeline: before pressing, while pressing, after an early release, and after holding for
		// 15.5 seconds.
		string o = Run.Example("wait 4.5\nscreen\npress controller\nwait 0.5\nscreen\nrelease\nwait 0.5\nscreen\npress controller\nmove 480 500\nwait 15.5\nscreen\nquit\n", null, "ArcherySceen3");
		string[] s = Screens(o);
		Assert.Contains("controller.png", s[0]);
		Assert.Contains("hand.png", s[0]);
		// While pressed, the countdown and the aim sprite appear and the hand hint goes away.
		Assert.Contains("\"14.5\"", s[1]);
		Assert.Contains("target.png", s[1]);
		Assert.DoesNotContain("hand.png", s[1]);
		// Let go before the bow is drawn: nothing flies, the pad stays.
		Assert.Contains("controller.png", s[2]);
		Assert.DoesNotContain("target.png", s[2]);
		// Three arrows-left markers still show, so no arrow was used.
		Assert.Equal(3, Count(s[2], "ball-bck.png\" [0-9]\\d? "));
		// Held until the timer runs out: the arrow goes by itself.
		Assert.Contains("\"+10\"", s[3]);
	}

	[Fact]
	public void HitScoresFromWhereItStruck()
	{
		// Aiming at y 500 scores 10 and aiming at y 440 scores 3, so the player's total at x 32
		// reads 13.
		string o = Run.Example(Shot("4.5", 500) + "wait 1\nscreen\n" + Shot("11", 440) + "wait 1\nscreen\nquit\n", null, "ArcherySceen3");
		string[] s = Screens(o);
		Assert.Contains("\"+10\"", s[0]);
		Assert.Contains("\"+3\"", s[1]);
		Assert.Contains("text \"13\" 32 98", s[1]);
	}

	[Fact]
	public void MissesIntoTheGroundAndOutOfBounds()
	{
		// Aiming at y 0 ends in the ground, while y 640 flies over the target.
		string o = Run.Example(Shot("4.5", 0) + "wait 1\nscreen\nobjects\n" + Shot("11", 640) + "wait 1\nscreen\nobjects\nquit\n", null, "ArcherySceen3");
		string[] s = Screens(o);
		Assert.Contains("\"Miss!\"", s[0]);
		Assert.Matches("\"Arrow\\(Clone\\)\" -?0 -?0 -\\d", s[1]);
		Assert.Contains("\"Miss!\"", s[2]);
		// The third arrow object is the player's second arrow, coming after the computer's. Its
		// depth past 5 lies beyond the target.
		float z = float.Parse(Regex.Matches(s[3], "\"Arrow\\(Clone\\)\" \\S+ \\S+ (\\S+)")[2].Groups[1].Value, CultureInfo.InvariantCulture);
		Assert.True(z > 5, "beyond the target: " + z);
		// The player's total stays 0 after two misses.
		Assert.Contains("text \"0\" 32 98", s[2]);
		// Both misses log that the arrow went out of bounds.
		Assert.Equal(2, Count(o, "Arrow out of bounds"));
	}

	[Fact]
	public void ScoreboardShowsArrowsLeftAndSetPoints()
	{
		// Dumps are taken at the start, after one shot, and after the third shot plus 9 seconds,
		// by which time round 2 has begun.
		string o = Run.Example("screen\n" + Shot("4.5", 500) + "wait 0.5\nscreen\n" + Shot("11", 500) + Shot("12", 500) + "wait 9\nscreen\nquit\n", null, "ArcherySceen3");
		string[] s = Screens(o);
		// Two set points in play each, shown half lit.
		Assert.Equal(2, Count(s[0], "point-light.png\" 26 \\d+ 32 32"));
		Assert.Equal(2, Count(s[0], "point-light.png\" 902 \\d+ 32 32"));
		// There are three arrows left at the start and two after one shot.
		Assert.Equal(3, Count(s[0], "ball-bck.png\" [0-9]\\d? "));
		Assert.Equal(2, Count(s[1], "ball-bck.png\" [0-9]\\d? "));
		// Round 1 won 30 to at most 27: two points lit for the player, two more in play; none for the computer.
		Assert.Contains("\"Round 2\"", s[2]);
		Assert.Equal(8, Count(s[2], "point-light.png\" 10 \\d+ 64 64"));
		Assert.Equal(2, Count(s[2], "point-light.png\" 26 \\d+ 32 32"));
		Assert.Equal(6, Count(s[2], "point-light.png\" 886 \\d+ 64 64"));
		Assert.Equal(2, Count(s[2], "point-light.png\" 902 \\d+ 32 32"));
		// The arrows are refilled to three for round 2.
		Assert.Equal(3, Count(s[2], "ball-bck.png\" [0-9]\\d? "));
	}

	[Fact]
	public void PauseMenuResumesRestartsAndLeavesAnArcadeMatch()
	{
		// Timeline: pause, resume with play, pause again with Escape, restart, then Escape and
		// menu back to the arcade menu.
		string o = Run.Example("wait 0.5\ntap pause-button\nwait 3\nscreen\ntap play-button\nwait 3\nscreen\nkey Escape\nscreen\ntap restart-button\nwait 0.5\nscreen\nkey Escape\ntap menu-button\nwait 0.5\nscreen\nquit\n", null, "ArcherySceen3");
		string[] s = Screens(o);
		Assert.Contains("restart-button.png", s[0]);
		Assert.Contains("menu-button.png", s[0]);
		Assert.Contains("\"Round 1\"", s[0]);
		Assert.DoesNotContain("play-button.png", s[1]);
		Assert.Contains("\"Your turn!\"", s[1]);
		Assert.Contains("play-button.png", s[2]);
		Assert.Contains("\"Round 1\"", s[3]);
		// Two game-screen events are logged: one at the start and one for the restart.
		Assert.Equal(2, Count(o, "Screen.Game"));
		Assert.Contains("arcade-button.png", s[4]);
	}

	[Fact]
	public void LeavingALeagueMatchWarnsAndCountsALoss()
	{
		// Starts a league match, pauses, picks menu, confirms, and then reopens the league.
		string o = Run.Example("tap league-button\nwait 0.5\ntap japan-flag\nwait 0.5\ntap play-button\nwait 1\ntap pause-button\nwait 0.2\nscreen\ntap menu-button\nwait 0.2\nscreen\ntap ok-button\nwait 0.5\ntap league-button\nwait 0.5\nscreen\nquit\n");
		string[] s = Screens(o);
		// The league pause menu has no restart button.
		Assert.DoesNotContain("restart-button.png", s[0]);
		Assert.Contains("If you leave now this game will count as a lose", s[1]);
		// One match fewer remains, so leaving was recorded as a played match.
		Assert.Contains("Matches Remaining: 6", s[2]);
	}

	[Fact]
	public void FpsLabelTogglesWithF1()
	{
		// The 1.1-second wait lets the label show a reading, expected in the sixties.
		string[] s = Screens(Run.Example("wait 1.1\nscreen\nkey F1\nscreen\nkey F1\nscreen\nquit\n", null, "ArcherySceen3"));
		Assert.Matches("label \"FPS : 6\\d\\.00\"", s[0]);
		Assert.DoesNotContain("FPS", s[1]);
		Assert.Contains("FPS", s[2]);
	}

	[Fact]
	public void BillboardTurnsToTheCameraAndHidesBehindIt()
	{
		// Both objects are captured from the scene builder so the test can inspect them after
		// loading.
		GameObject cam = null, board = null;
		EngineHost.RegisterScene("BillboardTest", () =>
		{
			cam = new GameObject("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			cam.transform.position = new Vector3(0, 1, -10);
			board = new GameObject("Billboard");
			board.transform.position = new Vector3(6, 3, 4);
			board.AddComponent<Renderer>();
			board.AddComponent<BillboardLaub>();
		});
		EngineHost.LoadScene("BillboardTest");
		EngineHost.Frame();
		// From the board at (6, 3, 4) to the camera at (0, 1, -10) is (-6, -2, -14). The expected
		// facing drops the height part, giving (-6, 0, -14), so the board turns only about the
		// vertical axis.
		Vector3 f = board.transform.TransformDirection(new Vector3(0, 0, 1)), want = new Vector3(-6, 0, -14).normalized;
		Assert.True((f - want).magnitude < 0.01f, "faces " + f);
		Assert.True(board.GetComponent<Renderer>().enabled);
		// Turning the camera 180 degrees puts the board behind it, which must hide the renderer.
		cam.transform.rotation = Quaternion.Euler(0, 180, 0);
		EngineHost.Frame();
		Assert.False(board.GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void SetPointsDecideTheMatch()
	{
		// A round won 27 to 25 gives the winner 2 points. A 20 to 20 tie gives each side 1. Losing
		// 0 to 1 gives the computer 2, which makes 3 to 3.
		int[] p = new int[2];
		MatchController.AwardRound(p, 27, 25);
		Assert.Equal(new[] { 2, 0 }, p);
		MatchController.AwardRound(p, 20, 20);
		Assert.Equal(new[] { 3, 1 }, p);
		MatchController.AwardRound(p, 0, 1);
		Assert.Equal(new[] { 3, 3 }, p);
		// The match is over once either side reaches 6. At 6 to 6 the human is not the winner.
		Assert.False(MatchController.IsMatchOver(new[] { 5, 5 }));
		Assert.True(MatchController.IsMatchOver(new[] { 4, 6 }));
		Assert.True(MatchController.HumanWon(new[] { 6, 4 }));
		Assert.False(MatchController.HumanWon(new[] { 4, 6 }));
		Assert.True(MatchController.IsMatchOver(new[] { 6, 6 }));
		Assert.False(MatchController.HumanWon(new[] { 6, 6 }));
		// Turns alternate sides, starting with side 0.
		Assert.Equal(new[] { 0, 1, 0, 1, 0, 1 }, Enumerable.Range(0, 6).Select(MatchController.SideForTurn));
	}

	[Fact]
	public void TargetScoresTenAtTheCentreDownToOneAtTheRim()
	{
		TargetController t = null;
		EngineHost.RegisterScene("TargetTest", () =>
		{
			GameObject g = new GameObject("Sphere");
			g.transform.position = new Vector3(0, 1.2f, 0);
			Mesh mesh = new Mesh();
			mesh.bounds = new Bounds(Vector3.zero, new Vector3(2, 2, 0.1f));
			g.AddComponent<MeshFilter>().sharedMesh = mesh;
			t = g.AddComponent<TargetController>();
		});
		EngineHost.LoadScene("TargetTest");
		EngineHost.Frame();
		// The target's centre is at height 1.2. Impacts move along x at that height and sit 0.3 in
		// front of it. The expected scores drop by one for each 0.1 of distance and never go below
		// 1, even at 3 away.
		int[] got = new[] { 0, 0.04f, 0.12f, 0.42f, 0.91f, 3 }.Select(d => t.ScoreFromImpactPoint(new Vector3(d, 1.2f, 0.3f))).ToArray();
		Assert.Equal(new[] { 10, 10, 9, 6, 1, 1 }, got);
		// An offset of (0.15, 0.2) is 0.25 from the centre, and the expected score is 8.
		Assert.Equal(8, t.ScoreFromImpactPoint(new Vector3(0.15f, 1.4f, 0)));
	}
}
