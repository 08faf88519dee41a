/*
 * Keeps the player's score, coins, flags and game count in one protobuf model, loaded on first
 * access to the singleton. Callers change Model directly and then call Save. Rank, rank name and
 * progress are all derived from the score against a fixed threshold table.
 */
using ProtoBuf;
using ProtoModels;

namespace ProtoModels {
	[ProtoContract]
	public class PlayerSettingsDAO {
		[ProtoMember(1)] public int score;
		[ProtoMember(2)] public int coins;
		[ProtoMember(3)] public bool shownMainMenuTutorial;
		[ProtoMember(4)] public bool shownTutorial;
		[ProtoMember(5)] public bool playerRatedApp;
		[ProtoMember(6)] public bool playerLikedFacebookPage;
		[ProtoMember(7)] public int gamesPlayed;
	}
}

public class PlayerSettings {
	public const string Filename = "playerSettings.bytes";
	public const int LikeRewardCoins = 100;

	// Score needed for each rank, and the rank's name.
	static int[] rankScores = { 0, 300, 800, 1600, 3000, 5000 };
	static string[] rankNames = { "Novice", "Apprentice", "Archer", "Marksman", "Sharpshooter", "Master" };

	private static PlayerSettings instance_;

	public static PlayerSettings instance {
		get {
			if (instance_ == null)
				instance_ = new PlayerSettings();
			return instance_;
		}
	}

	public PlayerSettingsDAO Model;

	PlayerSettings() {
		if (!ProtoIO.LoadFromFile<PlayerSettingsDAO>(Filename, out Model) || Model == null)
			Model = new PlayerSettingsDAO();
	}

	public void Save() {
		ProtoIO.SaveToFile(Filename, Model);
	}

	public int Rank() {
		int rank = 0;
		// For example, a score of 900 passes 300 and 800 but stops at 1600, giving rank 2.
		while (rank + 1 < rankScores.Length && Model.score >= rankScores[rank + 1])
			rank++;
		return rank;
	}

	public string NameForRank(int rank) {
		return rankNames[rank];
	}

	public float RankProgress() {
		int rank = Rank();
		// The top rank always reports full progress.
		if (rank + 1 >= rankScores.Length)
			return 1f;
		// For example, a score of 900 gives (900 - 800) / (1600 - 800) = 0.125.
		return (float)(Model.score - rankScores[rank]) / (rankScores[rank + 1] - rankScores[rank]);
	}

	public int TotalGamesPlayed() {
		return Model.gamesPlayed;
	}

	public void LikedFacebookPage() {
		// The free coins come with the first like only.
		if (!Model.playerLikedFacebookPage)
			Model.coins += LikeRewardCoins;
		// Liking is recorded and saved on every call, but the coins are added only the first time.
		Model.playerLikedFacebookPage = true;
		Save();
	}
}
