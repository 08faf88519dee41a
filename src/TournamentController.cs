using System.Collections.Generic;
using ProtoBuf;
using ProtoModels;
using UnityEngine;

namespace ProtoModels {
	[ProtoContract]
	public class ScoreDAO {
		[ProtoMember(1)] public int gold;
		[ProtoMember(2)] public int silver;
		[ProtoMember(3)] public int bronze;
	}

	[ProtoContract]
	public class TournamentDAO {
		[ProtoMember(1)] public int type;
		[ProtoMember(2)] public List<LeagueMemberDAO> members = new List<LeagueMemberDAO>();	// bracket order
		[ProtoMember(3)] public int round;	// rounds started
		[ProtoMember(4)] public List<ScoreDAO> scores = new List<ScoreDAO>();	// medals by tournament type
	}
}

// Eight members; round 0 quarter finals, 1 semi finals, 2 final and third-place playoff. A member's
// prevRank is the round of its first loss.
public class TournamentController {
	public enum Tournaments {
		Novice,
		Intermediate,
		Expert
	}

	public const string Filename = "tournament.bytes";
	// prevRank of a member that has not lost.
	const int Unbeaten = 3;

	static string[] tokenFilenames = { "token-novice.png", "token-intermediate.png", "token-expert.png" };

	private static TournamentController instance_;

	public static TournamentController instance {
		get {
			if (instance_ == null)
				instance_ = new TournamentController();
			return instance_;
		}
	}

	TournamentDAO model;

	TournamentController() {
		if (!ProtoIO.LoadFromFile<TournamentDAO>(Filename, out model) || model == null)
			model = new TournamentDAO();
		while (model.scores.Count < tokenFilenames.Length)
			model.scores.Add(new ScoreDAO());
	}

	void Save() {
		ProtoIO.SaveToFile(Filename, model);
	}

	public static string TokenFilenameForTournament(Tournaments tournament) {
		return tokenFilenames[(int)tournament];
	}

	public string TokenFilenameForCurrentTournament() {
		return tokenFilenames[model.type];
	}

	// The player and seven computer archers of the tournament's difficulty, in random bracket order.
	public void CreateTournament(int type, int flag) {
		model.type = type;
		model.round = 0;
		model.members.Clear();
		foreach (LeagueMemberDAO member in LeagueController.CreateMembers(flag, type + 1)) {
			member.prevRank = Unbeaten;
			model.members.Insert(Random.Range(0, model.members.Count + 1), member);
		}
		Save();
	}

	public bool IsTournamentCreated() {
		return model.members.Count > 0;
	}

	public bool isTournamentComplete() {
		return model.round > 2 || humanPlayer().prevRank == 0;
	}

	public int CurrentRound() {
		return model.round;
	}

	public LeagueMemberDAO humanPlayer() {
		return model.members.Find(m => m.isHuman);
	}

	public LeagueMemberDAO NextOpponent() {
		return OpponentInRound(model.round);
	}

	public ScoreDAO scoreForTournament(int type) {
		return model.scores[type];
	}

	// Members that reached the round, in bracket order. With roundTwoPair, the round-2 pair coming
	// from the round: 2 the final, 1 the third-place playoff (the semi-final losers). winnerFirst
	// puts a played pair's winner first.
	public List<LeagueMemberDAO> ParticipantsForRound(int round, bool roundTwoPair = false, bool winnerFirst = false) {
		List<LeagueMemberDAO> list = model.members.FindAll(m => roundTwoPair && round == 1 ? m.prevRank == 1 : m.wins >= round && m.prevRank >= round);
		if (winnerFirst && list.Count == 2 && list[1].wins > list[0].wins)
			list.Reverse();
		return list;
	}

	// The round's matches as consecutive pairs.
	List<LeagueMemberDAO> PairsInRound(int round) {
		List<LeagueMemberDAO> list = ParticipantsForRound(round);
		if (round == 2)
			list.AddRange(ParticipantsForRound(1, true));
		return list;
	}

	LeagueMemberDAO OpponentInRound(int round) {
		List<LeagueMemberDAO> list = PairsInRound(round);
		return list[list.FindIndex(m => m.isHuman) ^ 1];
	}

	// The medal of the player's placing, once round 2 is played.
	void CountMedal(int count) {
		LeagueMemberDAO human = humanPlayer();
		ScoreDAO score = model.scores[model.type];
		if (human.wins == 3)
			score.gold += count;
		else if (human.wins == 2 && human.prevRank == 2)
			score.silver += count;
		else if (human.wins == 2 && human.prevRank == 1)
			score.bronze += count;
	}

	// Plays the round: the player's match counts as lost until ReportHumanMatchResult, the
	// others are simulated.
	public void AdvanceToNextRound() {
		List<LeagueMemberDAO> list = PairsInRound(model.round);
		for (int i = 0; i < list.Count; i += 2) {
			LeagueMemberDAO a = list[i], b = list[i + 1];
			int[] points = LeagueController.SimulateMatch(a.difficulty, b.difficulty);
			bool aWon = !a.isHuman && (b.isHuman || points[0] > points[1]);
			LeagueMemberDAO loser = aWon ? b : a;
			(aWon ? a : b).wins++;
			loser.prevRank = Mathf.Min(loser.prevRank, model.round);
		}
		model.round++;
		if (model.round > 2)
			CountMedal(1);
		Save();
	}

	public void ReportHumanMatchResult(bool humanWon, int humanPoints, int opponentPoints) {
		if (!humanWon)
			return;
		int round = model.round - 1;
		LeagueMemberDAO human = humanPlayer(), opponent = OpponentInRound(round);
		if (round == 2)
			CountMedal(-1);
		human.wins++;
		opponent.wins--;
		if (human.prevRank == round)
			human.prevRank = Unbeaten;
		opponent.prevRank = Mathf.Min(opponent.prevRank, round);
		if (round == 2)
			CountMedal(1);
		Save();
	}
}
