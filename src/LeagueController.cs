using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ProtoModels;
using UnityEngine;

namespace ProtoModels {
	[ProtoContract]
	public class LeagueMemberDAO {
		[ProtoMember(1)] public int flag;
		[ProtoMember(2)] public string name;
		[ProtoMember(3)] public int difficulty;
		[ProtoMember(4)] public bool isHuman;
		[ProtoMember(5)] public int prevRank;
		[ProtoMember(6)] public int wins;
		[ProtoMember(7)] public int points;
	}

	[ProtoContract]
	public class LeagueDAO {
		[ProtoMember(1)] public List<LeagueMemberDAO> members = new List<LeagueMemberDAO>();	// the player first
		[ProtoMember(2)] public int round;	// rounds started
		[ProtoMember(3)] public long startTicks;	// UTC
		[ProtoMember(4)] public long lastMatchTicks;	// UTC start of the player's last match
	}
}

public class LeagueController {
	public const string Filename = "league.bytes";
	public const int Members = 8;
	public const int Rounds = Members - 1;
	// The next match opens this long after the last one was started.
	public const int MatchWaitMinutes = 120;

	// Indexed by flag, as GameConstants.FlagsFilenames.
	static string[] countryNames = { "Czech Republic", "China", "Germany", "Great Britain", "Japan", "Romania", "Russia",
		"South Korea", "Sweden", "United States", "France", "Italy", "Poland", "Spain" };

	private static LeagueController instance_;

	public static LeagueController instance {
		get {
			if (instance_ == null)
				instance_ = new LeagueController();
			return instance_;
		}
	}

	LeagueDAO model;

	LeagueController() {
		if (!ProtoIO.LoadFromFile<LeagueDAO>(Filename, out model) || model == null)
			model = new LeagueDAO();
	}

	void Save() {
		ProtoIO.SaveToFile(Filename, model);
	}

	// The player first, then seven computer archers with distinct random flags, all of the given
	// difficulty; 0 gives the computers a mix of 1 to 3 (and the player 0).
	internal static List<LeagueMemberDAO> CreateMembers(int humanFlag, int level) {
		List<int> flags = new List<int>();
		for (int i = 0; i < countryNames.Length; i++)
			if (i != humanFlag)
				flags.Insert(Random.Range(0, flags.Count + 1), i);
		List<LeagueMemberDAO> members = new List<LeagueMemberDAO>();
		for (int i = 0; i < Members; i++) {
			int flag = i == 0 ? humanFlag : flags[i - 1];
			members.Add(new LeagueMemberDAO { flag = flag, name = countryNames[flag], isHuman = i == 0, prevRank = i,
				difficulty = i == 0 || level > 0 ? level : 1 + i % 3 });
		}
		return members;
	}

	// Set points of a computer match, awarded as in a played one, until one side has won and has
	// more than the other. A higher difficulty shoots better.
	internal static int[] SimulateMatch(int difficulty1, int difficulty2) {
		int[] points = new int[2];
		while (!MatchController.IsMatchOver(points) || points[0] == points[1]) {
			int s1 = Random.Range(0, 10) + 2 * difficulty1, s2 = Random.Range(0, 10) + 2 * difficulty2;
			MatchController.AwardRound(points, s1, s2);
		}
		return points;
	}

	// Round robin by the circle method: member 0 stays, the others turn one place a round; the
	// pairs are (order[i], order[7 - i]).
	static int[] RoundOrder(int round) {
		int[] order = new int[Members];
		for (int k = 1; k < Members; k++)
			order[k] = 1 + (k - 1 + round) % Rounds;
		return order;
	}

	LeagueMemberDAO OpponentInRound(int round) {
		return model.members[RoundOrder(round)[Members - 1]];
	}

	public void CreateLeagueWithFlag(int flag) {
		model = new LeagueDAO();
		model.members = CreateMembers(flag, 0);
		model.startTicks = System.DateTime.UtcNow.Ticks;
		Save();
	}

	public bool isLeagueInProgress() {
		return model.members.Count > 0;
	}

	public bool isLeagueOver() {
		return isLeagueInProgress() && model.round >= Rounds;
	}

	public void ResetLeague() {
		if (isLeagueOver())
			Analytics.instance.ReportLeagueFinish(RankForMember(HumanPlayer()) + 1, this);
		model = new LeagueDAO();
		Save();
	}

	public LeagueMemberDAO HumanPlayer() {
		return model.members.Find(m => m.isHuman);
	}

	public LeagueMemberDAO NextOpponent() {
		return OpponentInRound(model.round);
	}

	// Number of the player's matches started: during a match, the one being played (from 1).
	public int CurrentMatch() {
		return model.round;
	}

	public int MatchesRemaining() {
		return Rounds - model.round;
	}

	public List<LeagueMemberDAO> CreateListSortedByRank() {
		return model.members.OrderByDescending(m => m.wins).ThenByDescending(m => m.points).ToList();
	}

	public int RankForMember(LeagueMemberDAO member) {
		return CreateListSortedByRank().IndexOf(member);
	}

	public bool isNextMatchActive() {
		return isLeagueInProgress() && !isLeagueOver() && TimeTillNextMatchActive() <= System.TimeSpan.Zero;
	}

	public System.TimeSpan TimeTillNextMatchActive() {
		System.TimeSpan left = new System.DateTime(model.lastMatchTicks).AddMinutes(MatchWaitMinutes) - System.DateTime.UtcNow;
		return left > System.TimeSpan.Zero ? left : System.TimeSpan.Zero;
	}

	public int DaysSinceLeagueStart() {
		return (int)(System.DateTime.UtcNow - new System.DateTime(model.startTicks)).TotalDays;
	}

	// Plays the round: the player's match counts as lost until ReportHumanMatchResult, the
	// others are simulated. prevRank keeps the standings from before the round.
	public void AdvanceToNextRound() {
		List<LeagueMemberDAO> sorted = CreateListSortedByRank();
		foreach (LeagueMemberDAO member in model.members)
			member.prevRank = sorted.IndexOf(member);
		int[] order = RoundOrder(model.round);
		for (int i = 0; i < Members / 2; i++) {
			LeagueMemberDAO a = model.members[order[i]], b = model.members[order[Members - 1 - i]];
			if (a.isHuman) {
				b.wins++;
				continue;
			}
			int[] points = SimulateMatch(a.difficulty, b.difficulty);
			(points[0] > points[1] ? a : b).wins++;
			a.points += points[0];
			b.points += points[1];
		}
		model.round++;
		model.lastMatchTicks = System.DateTime.UtcNow.Ticks;
		Save();
	}

	public void ReportHumanMatchResult(bool humanWon, int humanPoints, int opponentPoints) {
		LeagueMemberDAO human = HumanPlayer(), opponent = OpponentInRound(model.round - 1);
		if (humanWon) {
			opponent.wins--;
			human.wins++;
		}
		human.points += humanPoints;
		opponent.points += opponentPoints;
		Save();
	}
}
