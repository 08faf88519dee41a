/*
 * Keeps the list of bought tournaments in a protobuf file, loaded once by the lazily created
 * singleton and rewritten on each purchase. Tournament 0 counts as owned without being stored.
 * Prices and names are looked up by tournament index.
 */
using System.Collections.Generic;
using ProtoBuf;
using ProtoModels;

namespace ProtoModels {
	[ProtoContract]
	public class PlayerInventoryDAO {
		[ProtoMember(1)] public List<int> ownedTournaments = new List<int>();
	}
}

public class PlayerInventory {
	public enum Item {
		EasyModeItem = 1,
		MediumModeItem = 2,
		HardModeItem = 3
	}

	public const string Filename = "playerInventory.bytes";

	// Indexed by the int value of TournamentController.Tournaments; the first is owned free.
	static int[] prices = { 0, 100, 250 };
	static string[] names = { "Novice Tournament", "Intermediate Tournament", "Expert Tournament" };

	private static PlayerInventory instance_;

	public static PlayerInventory instance {
		get {
			if (instance_ == null)
				instance_ = new PlayerInventory();
			return instance_;
		}
	}

	PlayerInventoryDAO model;

	PlayerInventory() {
		if (!ProtoIO.LoadFromFile<PlayerInventoryDAO>(Filename, out model) || model == null)
			model = new PlayerInventoryDAO();
	}

	public bool isTournamentOwned(int tournament) {
		// Index 0 is owned even with an empty list.
		return tournament == 0 || model.ownedTournaments.Contains(tournament);
	}

	public int priceForTournament(int tournament) {
		return prices[tournament];
	}

	public string tournamentName(int tournament) {
		return names[tournament];
	}

	public void buyTournament(int tournament) {
		model.ownedTournaments.Add(tournament);
		ProtoIO.SaveToFile(Filename, model);
	}

	public bool canPlayerBuyTournament() {
		for (int i = 0; i < prices.Length; i++)
			if (!isTournamentOwned(i) && prices[i] <= PlayerSettings.instance.Model.coins)
				return true;
		return false;
	}
}
