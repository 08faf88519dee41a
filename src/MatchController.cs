/*
 * Runs a match as a coroutine. Each round moves the target and both archers to that round's
 * position, then alternates six shots with the human first, and awards set points until a side
 * reaches six. The coroutine waits by polling the busy flag, which UI message callbacks clear
 * through Done and which arrow callbacks lead to clearing. Once the final score is dismissed, the
 * result feeds the player's settings, the league or tournament, and a rating prompt before the
 * scene is left.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Runs a match: rounds of alternating shots, set points, the end and its rewards.
// Side 0 is the human (player 1), side 1 the computer (player 2).
public class MatchController : MonoBehaviour
{
	public enum GameMode
	{
		GameModeArcade,
		GameModeLeague,
		GameModeTournament
	}

	public class MatchParameters
	{
		public GameMode gameMode = GameMode.GameModeArcade;
		public PlayerInventory.Item difficulty = PlayerInventory.Item.EasyModeItem;
		public int player1Flag = 0;
		public int player2Flag = 1;
		public string player2Name = "Opponent";

		public static MatchParameters CreateDefault()
		{
			return new MatchParameters();
		}
	}

	public const int ArrowsPerRound = 3;
	public const int PointsToWin = 6;
	public const int WinScore = 400;
	public const int LossScore = 100;
	public const int WinCoins = 20;
	public const int LossCoins = 0;
	const float FollowSpeed = 20f;

	/// <summary>
	/// This static field outlives the scene, so callers set it before loading. Awake supplies
	/// defaults only when it is null.
	/// </summary>
	public static MatchParameters InitParameters;

	public static MatchController instance
	{
		get {
			// The object is looked up by name on every access.
			return GameObject.Find("MatchController").GetComponent<MatchController>();
		}
	}

	// Set by the scene.
	public Target target;
	public ArcherController player;
	public AIController opponent;
	public PlayerPosition playerPosition;

	public ShootingPositions shootingPositions;
	public MatchUI ui;
	public int round;
	public bool isPaused;

	/// <summary>
	/// points holds the set points per side, and roundScores holds each side's arrow scores summed
	/// over the current round.
	/// </summary>
	public int[] points = new int[2];
	public int[] roundScores = new int[2];
	int[] arrowsShot = new int[2];
	int side;
	/// <summary>
	/// The coroutine waits while this is true. It is set before each step, and Done clears it.
	/// </summary>
	bool busy;
	ArrowController flyingArrow;
	Vector3 followOffset;
	Quaternion followRotation;
	List<ArrowController> arrows = new List<ArrowController>();
	CameraController cameraController;
	ScoreBoardLayer scoreBoard;

	public static int SideForTurn(int turn)
	{
		// Even turns belong to the human, e.g. turn 3 gives side 1.
		return turn % 2;
	}

	// The round's winner takes 2 set points, a tie gives 1 each.
	public static void AwardRound(int[] points, int humanScore, int opponentScore)
	{
		// With 25 against 25, each side gets 1. With 28 against 20, only the human gets 2.
		if (humanScore >= opponentScore)
			points[0] += humanScore > opponentScore ? 2 : 1;
		if (opponentScore >= humanScore)
			points[1] += opponentScore > humanScore ? 2 : 1;
	}

	public static bool IsMatchOver(int[] points)
	{
		return points[0] >= PointsToWin || points[1] >= PointsToWin;
	}

	// Both sides reaching the mark at once is not a win.
	public static bool HumanWon(int[] points)
	{
		// For example, 6 against 6 returns false, so that result counts as a loss.
		return points[0] >= PointsToWin && points[1] < PointsToWin;
	}

	void Awake()
	{
		// Time scale is global, so a 0 left over from a pause would otherwise freeze this scene.
		Time.timeScale = 1;
		if (InitParameters == null)
			InitParameters = MatchParameters.CreateDefault();
		shootingPositions = ShootingPositions.instance;
	}

	void Start()
	{
		MatchParameters p = InitParameters;
		ui = MatchUI.Create();
		ui.Init(p.player1Flag, p.player2Flag);
		ui.onPause += () => SetPaused(true);
		ui.onResume += () => SetPaused(false);
		ui.onFinalScoresDismissed += OnFinalScoresDismissed;
		ui.onRateComplete += LeaveMatch;

		opponent.SetDifficulty(p.difficulty);
		player.SetAvatarTexture(p.player1Flag, false);
		Texture t1 = GameConstants.Instance.PlayerTextureForFlag(p.player1Flag, false);
		Texture t2 = GameConstants.Instance.PlayerTextureForFlag(p.player2Flag, false);
		// The last argument is true when both flags' textures carry the same name.
		opponent.SetAvatarTexture(p.player2Flag, t1 != null && t2 != null && t1.name == t2.name);

		Analytics.instance.ReportMatchStart(p.difficulty.ToString());
		if (p.gameMode == GameMode.GameModeLeague)
			Analytics.instance.LeagueGameStart(LeagueController.instance);

		scoreBoard = new ScoreBoardLayer();
		scoreBoard.Init(ui.spritesToolkit, ui.sprites2Toolkit, p.player1Flag, p.player2Flag, new Color(0.2f, 0.6f, 1f), new Color(1f, 0.3f, 0.2f), PointsToWin);
		cameraController = CameraController.Find();
		StartCoroutine(RunMatch());
	}

	void Update()
	{
		if (flyingArrow != null)
			cameraController.SetTarget(flyingArrow.transform.position + followOffset, followRotation, FollowSpeed);
	}

	void SetPaused(bool paused)
	{
		isPaused = paused;
		Time.timeScale = paused ? 0 : 1;
	}

	void Done()
	{
		busy = false;
	}

	IEnumerator RunMatch()
	{
		// One frame first, so every part of the scene has run its Start.
		yield return null;
		while (!IsMatchOver(points))
		{
			StartRound();
			busy = true;
			// busy is set before the message so that Done, called when the message ends, releases
			// the wait.
			ui.showMessage("Round " + (round + 1), 1f, Done);
			while (busy) yield return null;

			for (int turn = 0; turn < 2 * ArrowsPerRound; turn++)
			{
				side = SideForTurn(turn);
				ShowSide(side);
				busy = true;
				ui.showMessage(side, side == 0 ? "Your turn!" : InitParameters.player2Name + "'s turn!", Done);
				while (busy || isPaused) yield return null;

				if (side == 0 && !PlayerSettings.instance.Model.shownTutorial)
					ui.ShowControllerTutorial();
				// Cleared once the arrow's flight is over and its score shown.
				busy = true;
				(side == 0 ? (PlayerBase)player : opponent).ShootArrow();
				while (busy) yield return null;
			}

			AwardRound(points, roundScores[0], roundScores[1]);
			for (int i = 0; i < 2; i++)
				scoreBoard.SetScores(i, points[i], IsMatchOver(points) ? points[i] : points[i] + 2);
			busy = true;
			ui.showMessage(roundScores[0] == roundScores[1] ? "Round tied" : roundScores[0] > roundScores[1] ? "You win the round!" : "You lose the round", 1f, Done);
			while (busy) yield return null;
			// The incremented round selects the next shooting position in StartRound.
			round++;
		}

		ShowSide(0);
		busy = true;
		// HumanWon is false when both sides reach six, so that ending shows the loss label.
		ui.showMessage(HumanWon(points) ? ui.youWinLabel : ui.youLoseLabel, Done);
		while (busy) yield return null;
		ui.showFinalScore(points[0], points[1]);
	}

	void StartRound()
	{
		// Arrows from the previous round are removed before the new round starts.
		foreach (ArrowController a in arrows)
			Destroy(a.gameObject);
		arrows.Clear();

		ShootingPositions.GamePosition gp = shootingPositions.positionForRound(round);
		target.transform.position = gp.targetPos.position;
		playerPosition.transform.position = gp.archerPos.position;
		playerPosition.SetDistanceFromTarget(gp.distanceForPosition());
		Vector3 pos = playerPosition.transform.position;
		player.transform.position = pos;
		opponent.transform.position = pos;
		target.RotateToPlayer(pos);
		player.RotateToTarget(target.target.transform);
		opponent.RotateToTarget(target.transform);
		playerPosition.SetIdlePositionForCamera(cameraController);
		ShowSide(0);

		for (int i = 0; i < 2; i++)
		{
			// Per-round scores and shot counts restart, while the set points carry over.
			roundScores[i] = arrowsShot[i] = 0;
			scoreBoard.SetBallsCount(i, ArrowsPerRound);
			scoreBoard.SetScores(i, points[i], points[i] + 2);
		}
		ui.showScore(0, 0);
	}

	// The side not shooting is hidden.
	void ShowSide(int s)
	{
		player.Hide(s != 0);
		opponent.Hide(s != 1);
	}

	public void OnArrowLaunched(ArrowController arrow)
	{
		flyingArrow = arrow;
		arrows.Add(arrow);
		// The camera's offset and rotation at launch are kept so the flight is followed with the
		// same framing.
		followOffset = cameraController.transform.position - arrow.transform.position;
		followRotation = cameraController.transform.rotation;
	}

	public void OnArrowFlightFinished(ArrowController arrow, GameObject hitObject)
	{
		// Reports from any arrow other than the one in flight are ignored. This includes a repeat
		// report from the same arrow once flyingArrow is cleared, so no shot scores twice.
		if (arrow != flyingArrow)
			return;
		flyingArrow = null;

		int score = arrow.ArrowScore();
		roundScores[side] += score;
		arrowsShot[side]++;
		ui.showScore(roundScores[0], roundScores[1]);
		scoreBoard.SetBallsCount(side, ArrowsPerRound - arrowsShot[side]);
		// Done, called when this message ends, clears busy and lets RunMatch move to the next
		// turn.
		ui.showMessage(score > 0 ? "+" + score : "Miss!", 1f, Done);
	}

	void OnFinalScoresDismissed()
	{
		bool won = HumanWon(points);
		int score = won ? WinScore : LossScore;
		int coins = won ? WinCoins : LossCoins;

		PlayerSettings settings = PlayerSettings.instance;
		// Rank and progress are read before the score is added, so the dialog can show the change.
		int rank = settings.Rank();
		float progress = settings.RankProgress();
		settings.Model.score += score;
		settings.Model.coins += coins;
		settings.Model.gamesPlayed++;
		settings.Model.shownTutorial = true;
		settings.Save();
		int newRank = settings.Rank();
		if (newRank > rank)
			Analytics.instance.PlayerReachedNewRank();

		if (InitParameters.gameMode == GameMode.GameModeLeague)
			LeagueController.instance.ReportHumanMatchResult(won, points[0], points[1]);
		else if (InitParameters.gameMode == GameMode.GameModeTournament)
			TournamentController.instance.ReportHumanMatchResult(won, points[0], points[1]);
		if (won)
			GGGiftizPlugin.instance.MissionComplete();

		string text = (won ? "You won!" : "You lost!") + (newRank > rank ? " New level: " : " ") + "Level " + (newRank + 1) + " " + settings.NameForRank(newRank);
		// When the rank has gone up, the progress ends at 1 rather than at the new rank's
		// fraction.
		ui.ShowSuccessDialog(text, score, coins, progress, newRank > rank ? 1f : settings.RankProgress(), OnSuccessDialogDone);
	}

	void OnSuccessDialogDone()
	{
		// The rate layer leaves through onRateComplete (at once when rating is off).
		if (!PlayerSettings.instance.Model.playerRatedApp)
			ui.showRateLayer();
		else
			LeaveMatch();
	}

	void LeaveMatch()
	{
		// Tournament matches return to the tournament scene, and every other mode returns to the
		// menu.
		Application.LoadLevel(InitParameters.gameMode == GameMode.GameModeTournament ? "TournamentScene" : "MenuScene");
	}
}
