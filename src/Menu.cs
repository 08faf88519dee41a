/*
 * Drives the main menu scene. Start finds three UIToolkit objects, and CreateMainMenuLayer builds
 * every layer once and wires their events into navigation and match setup. One layer is active at
 * a time: SetActiveLayer slides between layers and pushes the old one on history for forward
 * moves, and GoBack pops it, falling back to the main menu. A single DialogLayer serves the exit,
 * buy, no-money, like and promotion messages, and its tag tells the done handler what to do. Mode,
 * difficulty and flags collect in parameters until a country choice loads the game or tournament
 * scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Menu : MonoBehaviour
{
	private UIToolkit sprites;
	private UIToolkit sprites2;
	private UIToolkit fonts;
	
	private MainMenuLayer mainMenuLayer;		
	private SelectCountryLayer selectCountry;
	private SelectCountryLayer selectOpponent;
	private DifficultySelectLayer difficultyLayer;
	private RateAppLayer rateAppLayer;
	private LeagueLayer leagueLayer;		
	private LayerBase activeLayer;
	private DialogLayer dialogLayer;

	/// <summary>
	/// Layers left by forward navigation, with the most recent on top.
	/// </summary>
	private Stack<LayerBase> history = new Stack<LayerBase>(); 
	/// <summary>
	/// Set when an owned tournament is chosen and read when its country is picked.
	/// </summary>
	private int tournamentType;
	private TournamentSelectLayer tournamentSelectLayer;
		
	private MatchController.MatchParameters parameters;
	/// <summary>
	/// True while a slide runs; SetActiveLayer ignores requests meanwhile, so two transitions never
	/// overlap.
	/// </summary>
	private bool inAnimation;

	/// <summary>
	/// Loop condition for DoAnimateHand; clearing it ends the loop after the current
	/// back-and-forth.
	/// </summary>
	private bool animateHand = false;
			
	private static int ExitDialogTag = 1;
	private static int BuyDialogTag = 2;
	private static int NoMoneyDialogTag = 3;	
	private static int OkDialogTag = 4;
	/// <summary>
	/// Having no initializer, this is 0, which still differs from the other four tags.
	/// </summary>
	private static int LikeDialogTag;
	
	private UIText futura14;
	private UIText futura19;
        
  void Awake()
  {
		Time.timeScale = 1;
		PlayerSettings player = PlayerSettings.instance;
		Debug.Log("Creating android banner");
		Ads.instance.createBanner();
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
  }
  
	/// <summary>
	/// Showing hides nothing else; it reveals the hand and starts the coroutine. Hiding only clears
	/// the flag and lets the coroutine finish its cycle.
	/// </summary>
	void showTutorial(bool show)
	{
		mainMenuLayer.showTutorial(show);
		animateHand = show;
		if(show)
		{
			StartCoroutine("DoAnimateHand");
		}
	}
	
	void Start () 
  {		
		sprites = GameObject.Find("UIToolkit-Sprites").GetComponent<UIToolkit>();
		sprites2 = GameObject.Find("UIToolkit-Sprites2").GetComponent<UIToolkit>();
		fonts = GameObject.Find("UIToolkit-Fonts").GetComponent<UIToolkit>();
		
		futura14 = new UIText(fonts, "futura-14", "futura-14.png");
  	futura19 = new UIText(fonts, "futura-19", "futura-19.png");

		parameters = new MatchController.MatchParameters();
		CreateMainMenuLayer();	
		
		Analytics.instance.ReportScreen("Main");
		
		PlayerSettings playerSettings = PlayerSettings.instance;
		// Read before the flag is set, so the promoted-user dialog below appears only on the same
		// first run as the tutorial.
		bool shownMainMenuTutorial = playerSettings.Model.shownMainMenuTutorial;
		if(!playerSettings.Model.shownMainMenuTutorial)
		{
			// Saved before showing, so the tutorial is marked seen even if the app closes during
			// it.
			playerSettings.Model.shownMainMenuTutorial = true;
			playerSettings.Save();
			
			showTutorial(true);
		}		
		
		Debug.Log("FILE: " + Application.persistentDataPath);
		if(Ads.instance.isPromotedUser && !shownMainMenuTutorial)
		{
			Debug.Log("Show Promoted user dialog");
			ShowPromotedUserDialog();
		}
		
		Ads.instance.hideBanner(false);
	}
	/// <summary>
	/// Returns to the most recent history entry; with empty history it returns to the main menu,
	/// which SetActiveLayer ignores if already active.
	/// </summary>
	void GoBack()
	{				
		LayerBase targetLayer = mainMenuLayer;
		if(history.Count > 0)
		{
			targetLayer = history.Pop();			
			Debug.Log("Remove layer from queue "+history.Count);
		}
		SetActiveLayer(targetLayer, true);				
	}
	
	/// <summary>
	/// With no active layer yet, the layer is only unhidden: no slide and no history entry.
	/// Otherwise the old layer gets onExit, is pushed when moving forward, and starts sliding out.
	/// onEnter and activeLayer change at once, before the slide ends.
	/// </summary>
	void SetActiveLayer(LayerBase layer, bool isBack)
	{		
		if(layer == activeLayer || inAnimation)
		{
			return;
		}
		if(activeLayer != null)
		{
			activeLayer.onExit();
			if(!isBack)
			{
				Debug.Log("Add layer to queue "+history.Count);
				history.Push(activeLayer);			    
			}
			StartCoroutine(ChangeLayerAnim(activeLayer, layer, isBack));
		}
		else
		{		
			layer.hidden = false;
		}
		layer.onEnter();
		activeLayer = layer;
		
	}
	IEnumerator ChangeLayerAnim(LayerBase oldActiveLayer, LayerBase newActiveLayer, bool isBack)
	{
		inAnimation = true;
		yield return null;
		
		float duration = 0.25F;
		Vector3 newLayerStartPos = new Vector3(0, 0, newActiveLayer.localPosition.z);
		Vector3 newLayerEndPos = new Vector3(0, 0, newActiveLayer.localPosition.z);
		
		newActiveLayer.hidden = false;
		
		// Forward moves bring the new layer in from the right and push the old one off to the
		// left; back moves mirror this. On a 960-pixel screen, a forward move slides the new layer
		// from x = 960 to 0 and the old one to -960 over 0.25 s.
		if(isBack)
		{
			newLayerStartPos.x = -Screen.width;
		}
		else
		{
			newLayerStartPos.x = Screen.width;
		}
		
		newActiveLayer.fromTo(duration, UIAnimationProperty.Position, newLayerStartPos, newLayerEndPos, Easing.Linear.easeOut);
		oldActiveLayer.fromTo(duration, UIAnimationProperty.Position, oldActiveLayer.localPosition, new Vector3(-newLayerStartPos.x, 0, oldActiveLayer.localPosition.z), Easing.Linear.easeOut);
		yield return new WaitForSeconds(duration);
		// The old layer hides only after the slide; clearing inAnimation then lets SetActiveLayer
		// accept switches again.
		oldActiveLayer.hidden = true;
		inAnimation = false;
	}
	void CreateMainMenuLayer()
	{
		UISprite background = sprites2.addSprite("menu-background.png", 0, 0, 6);
		Vector3 scale = background.scale;
		// Stretches the background to cover the screen on each axis but never below scale 1.
		scale.x = Mathf.Max(Screen.width/background.width, 1);
		scale.y = Mathf.Max(Screen.height/background.height, 1);
		background.scale = scale;
		
		mainMenuLayer = new MainMenuLayer();
		mainMenuLayer.Init(sprites, sprites2, fonts);
		mainMenuLayer.hidden = true;
		
		selectCountry = new SelectCountryLayer();
		selectCountry.Init(sprites, sprites2, "select-country-label.png");
		selectCountry.hidden = true;
		
		selectOpponent = new SelectCountryLayer();
		selectOpponent.Init(sprites, sprites2, "select-opponent-label.png");
		selectOpponent.hidden = true;
		
		difficultyLayer = new DifficultySelectLayer();
		difficultyLayer.Init(sprites, sprites2);
		difficultyLayer.hidden = true;
		
		rateAppLayer = new RateAppLayer();
		rateAppLayer.Init(fonts, sprites);
		rateAppLayer.hidden = true;
		
		dialogLayer = new DialogLayer();
		dialogLayer.Init(fonts, sprites, null, DialogLayer.Style.YesNo);
		dialogLayer.SetText("Exit App?");
		dialogLayer.hidden = true;
		
		tournamentSelectLayer = new TournamentSelectLayer();
		tournamentSelectLayer.Init(fonts, sprites, sprites2, futura14, futura19);
		tournamentSelectLayer.hidden = true;
		
		tournamentSelectLayer.onBack += () => { GoBack(); };
		tournamentSelectLayer.onTournamentSelected += (int tournamentType) =>
		{
			// Owned tournaments go straight to the country picker; otherwise the buy or
			// not-enough-coins dialog appears.
			if(PlayerInventory.instance.isTournamentOwned(tournamentType))
			{
				this.tournamentType = tournamentType;
				parameters.gameMode = MatchController.GameMode.GameModeTournament;
				SetActiveLayer(selectCountry, false);
			}
			else
			{
				ShowTournamentDialog(tournamentType);
			}			
		};
		
		// The tag set by the Show methods picks the action for a confirmed dialog. A declined
		// dialog, and every confirmed one except exit, returns to the previous layer.
		dialogLayer.onDialogDone += (success) => 
		{
			
			if(success)
			{
				if(dialogLayer.tag == ExitDialogTag)
				{
					Debug.Log("Quit");
					Application.Quit();	
				}
				else if(dialogLayer.tag == LikeDialogTag)
				{
					Debug.Log("Like");
					GGSupportMenu.instance.showFacebookLike();
					// The reward is hidden and the like recorded only when a network connection is
					// reported.
					if(GGSupportMenu.instance.isNetworkConnected())
					{
						
						mainMenuLayer.hideLikeReward(true);
						PlayerSettings.instance.LikedFacebookPage();
					}
					GoBack();
				}
				else if(dialogLayer.tag == BuyDialogTag)
				{
					// dialogLayer.data holds the tournament type stored by ShowTournamentDialog.
					BuyTournament(dialogLayer.data);
					GoBack();
				}
				else
				{
					GoBack();
				}
			}
			else
			{
				GoBack();
			}
		};
		
		leagueLayer = new LeagueLayer();
		// Initialized only while a league runs; otherwise it is initialized once the player picks
		// a country for a new league.
		if(LeagueController.instance.isLeagueInProgress())
		{
			leagueLayer.Init(sprites, sprites2, fonts);
		}
		leagueLayer.hidden = true;
		
		rateAppLayer.onDialogDone += (bool res) =>
		{
			GoBack();
		};
		mainMenuLayer.onArcade += () =>
		{
			showTutorial(false);
			parameters.gameMode = MatchController.GameMode.GameModeArcade;
			SetActiveLayer(difficultyLayer, false);
		};
		mainMenuLayer.onLeague += () =>
		{
			parameters.gameMode = MatchController.GameMode.GameModeLeague;
			showTutorial(false);
			// With no league in progress, the player first picks a country to create one.
			if(!LeagueController.instance.isLeagueInProgress())
			{
				SetActiveLayer(selectCountry, false);
			}
			else
			{
				SetActiveLayer(leagueLayer, false);				
			}			
		};
		mainMenuLayer.onRate += () =>
		{
			if(!ConfigBase.instance.canUseRate)
			{
				return;
			}
			Debug.Log("On rate");
			rateAppLayer.SetText(rateAppLayer.RandomRateText());
			SetActiveLayer(rateAppLayer, false);
		};
		mainMenuLayer.onLike += ()=>
		{
			ShowLikeDialog();
		};
		mainMenuLayer.onTournament += ()=>
		{
			SetActiveLayer(tournamentSelectLayer, false);
		};
		
		difficultyLayer.onBack += () => 
		{
			GoBack();
		};
		difficultyLayer.onDifficultySelect += (item) =>
		{
			
			parameters.difficulty = item;
			SetActiveLayer(selectCountry, false);
		};
		
		selectCountry.onBack += () =>
		{
			Debug.Log("On back");
			GoBack();
		};
		selectCountry.onCountrySelected += (int tag)=>
		{
			// The tag means the tournament country, the arcade player 1 flag, or the flag for a
			// new league, depending on the mode chosen earlier.
			if(parameters.gameMode == MatchController.GameMode.GameModeTournament)
			{
				TournamentController.instance.CreateTournament(tournamentType, tag);
				Application.LoadLevel("TournamentScene");
			}
			else if(parameters.gameMode == MatchController.GameMode.GameModeArcade)
			{
				parameters.player1Flag = tag;
				SetActiveLayer(selectOpponent, false);
			}
			else
			{
				LeagueController.instance.CreateLeagueWithFlag(tag);
				leagueLayer.Init(sprites, sprites2, fonts);
				leagueLayer.hidden = true;
				SetActiveLayer(leagueLayer, false);
				// Removes selectCountry from history just pushed, so Back from the new league
				// returns past the country picker rather than to it. Nothing was pushed when the
				// switch was ignored mid-slide.
				if(activeLayer == leagueLayer)
				{
					history.Pop();
				}
			}
		};
		
		selectOpponent.onBack += () =>
		{
			GoBack();
		};
		// This completes the arcade parameters, which are handed to MatchController before the
		// game scene loads.
		selectOpponent.onCountrySelected += (int tag)=>
		{
			parameters.player2Flag = tag;			
			MatchController.InitParameters = parameters;
			GameConstants.Instance.LoadGameScene();
		};
		
		leagueLayer.onBack += () =>
		{
			GoBack();			
		};
		
		SetActiveLayer(mainMenuLayer, false);		
	}
	
	/// <summary>
	/// On resume, offers the rate prompt if online, not yet rated, past the tutorial and rating is
	/// enabled.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
		if(!paused
			 && GGSupportMenu.instance.isNetworkConnected()
				&& !PlayerSettings.instance.Model.playerRatedApp
				&& PlayerSettings.instance.Model.shownTutorial
				&& ConfigBase.instance.canUseRate)
		{
			SetActiveLayer(rateAppLayer, false);
		}
	}
	/// <summary>
	/// The league badge is only turned on here, while the tournament badge follows
	/// canPlayerBuyTournament every step. The layer's setters skip redundant writes.
	/// leagueLayer.Update is also driven from here.
	/// </summary>
	void FixedUpdate()
	{
		LeagueController lc = LeagueController.instance;
		if(mainMenuLayer != null)
		{
			if(lc.isNextMatchActive())
			{
				mainMenuLayer.showLeagueExclamationBadge(true);
			}
			
			mainMenuLayer.showTournamentExclamationBadge(PlayerInventory.instance.canPlayerBuyTournament());
		}
		if(leagueLayer != null)
		{
			leagueLayer.Update();
		}
	}
	/// <summary>
	/// Re-checks the price against current coins before buying. For example, 500 coins and a price
	/// of 300 leave 200, saved at once. With too few coins nothing changes.
	/// </summary>
	void BuyTournament(int tournamentType)
	{
		PlayerSettings playerSettings = PlayerSettings.instance;
		PlayerInventory playerInventory = PlayerInventory.instance;
		
		int coins = playerSettings.Model.coins;
		int tournamentPrice = playerInventory.priceForTournament(tournamentType);
		
		if(tournamentPrice <= coins)
		{
			playerInventory.buyTournament(tournamentType);
			playerSettings.Model.coins -= tournamentPrice;
			playerSettings.Save();
		}
	}
	void ShowTournamentDialog(int tournamentType)
	{
		PlayerSettings playerSettings = PlayerSettings.instance;
		PlayerInventory playerInventory = PlayerInventory.instance;
		
		int coins = playerSettings.Model.coins;
		int tournamentPrice = playerInventory.priceForTournament(tournamentType);
		
		if(tournamentPrice <= coins)
		{
			dialogLayer.tag = BuyDialogTag;
			// Lets the done handler buy the right tournament.
			dialogLayer.data = tournamentType;
			dialogLayer.SetText("Buy "+playerInventory.tournamentName(tournamentType)+" for "+tournamentPrice+" coins?");
			dialogLayer.SetStyle(DialogLayer.Style.YesNo);
		}
		else
		{
			dialogLayer.tag = NoMoneyDialogTag;
			dialogLayer.SetText("Not enough coins! Play more matches to earn coins. You can also like our facebook page.");
			dialogLayer.SetStyle(DialogLayer.Style.Ok);
		}
		
		SetActiveLayer(dialogLayer, false);		
	}
	void ShowPromotedUserDialog()
	{		
		dialogLayer.tag = ExitDialogTag;
		dialogLayer.SetText(ConfigBase.instance.promotionMessage);
		dialogLayer.SetStyle(DialogLayer.Style.Ok);
		
		SetActiveLayer(dialogLayer, false);
	}
	void ShowExitDialog()
	{		
		dialogLayer.tag = ExitDialogTag;
		dialogLayer.SetText("Exit App?");
		dialogLayer.SetStyle(DialogLayer.Style.YesNo);
		
		SetActiveLayer(dialogLayer, false);
	}
	void ShowLikeDialog()
	{
		dialogLayer.tag = LikeDialogTag;
		dialogLayer.SetText("Like Our Facebook page and win Free coins. We post all our Free games and updates there!");
		dialogLayer.SetStyle(DialogLayer.Style.YesNo);
		
		SetActiveLayer(dialogLayer, false);
	}
	/// <summary>
	/// Escape steps back through history, or asks to exit when history is empty.
	/// </summary>
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{			
			if(history.Count > 0)
			{
				GoBack();
			}
			else
			{
				ShowExitDialog();
			}
		}
	}
	
  IEnumerator DoAnimateHand()
	{		
		Vector3 handPos = mainMenuLayer.tutorialHand.localPosition;
		while(animateHand)
		{
			float duration = 1;
			float distance = 20f;
			// Moves the hand 20 units right and 20 down over one second, then back, in a loop.
			mainMenuLayer.tutorialHand.to(duration, UIAnimationProperty.Position, handPos+new Vector3(distance, -distance, 0), Easing.Linear.easeInOut);
			yield return new WaitForSeconds(duration);
			mainMenuLayer.tutorialHand.to(duration, UIAnimationProperty.Position, handPos, Easing.Linear.easeInOut);
			yield return new WaitForSeconds(duration);
		}
	}

	/// <summary>
	/// Uses the same file for the normal and highlighted states.
	/// </summary>
	private UIButton CreateScaleButton(string filename)
	{
		UIButton b = UIButton.create(sprites, filename, filename, 0,0);
		return b;
	}
}
