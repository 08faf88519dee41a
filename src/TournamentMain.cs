/*
 * Runs the tournament scene. Awake makes sure a tournament exists and keeps the clock and screen
 * running. Start finds three UIToolkit objects by name, builds the fonts, a hidden yes/no forfeit
 * dialog and a full-screen background, then creates the TournamentLayer. The layer's back button
 * and the Escape key both call GoBack, which loads MenuScene at once when the tournament is
 * complete and otherwise shows the dialog.
 */
using UnityEngine;

public class TournamentMain : MonoBehaviour
{
	private UIToolkit sprites;
	private UIToolkit sprites2;
	private UIToolkit fonts;

	private UIText futura14;
	private UIText futura19;

	private MatchController.MatchParameters parameters;

	TournamentLayer tournamentLayer;
	DialogLayer dialog;

	void Awake()
	{
        // Sets timeScale back to 1 so this scene runs at normal speed whatever value it had before
        // loading.
        Time.timeScale = 1.0f;
		TournamentController tournament = TournamentController.instance;
		if(!tournament.IsTournamentCreated())
		{
			tournament.CreateTournament(0, 0);
		}

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

	void Start()
	{
		sprites = GameObject.Find("UIToolkit-Sprites").GetComponent<UIToolkit>();
		sprites2 = GameObject.Find("UIToolkit-Sprites2").GetComponent<UIToolkit>();
		fonts = GameObject.Find("UIToolkit-Fonts").GetComponent<UIToolkit>();

		futura14 = new UIText(fonts, "futura-14",  "futura-14.png");
		futura19 = new UIText(fonts, "futura-19",  "futura-19.png");

		parameters = new MatchController.MatchParameters();

        dialog = new DialogLayer();
        dialog.Init(fonts, sprites, null, DialogLayer.Style.YesNo);
        dialog.SetText("Forfit Tournament and go back?");
        dialog.hidden = true;

        UISprite background = sprites2.addSprite("menu-background.png", 0, 0, 10);
        Vector3 bgScale = background.scale;
        // Scales the background to cover the screen on each axis, never below its own size.
        bgScale.x = Mathf.Max(Screen.width / background.width, 1.0f);
        bgScale.y = Mathf.Max(Screen.height / background.height, 1.0f);
        background.scale = bgScale;

        // Either answer hides the dialog; only a yes returns to MenuScene.
        dialog.onDialogDone += delegate(bool success) {
            dialog.hidden = true;
            if (success)
            {
                Application.LoadLevel("MenuScene");
            }
        };

		tournamentLayer = new TournamentLayer();
		tournamentLayer.Init(sprites, sprites2, fonts, futura14, futura19);
		tournamentLayer.onBack += delegate() {
            GoBack();
		};

        Ads.instance.hideBanner(true);
	}

    void GoBack()
    {
        if (TournamentController.instance.isTournamentComplete())
        {
            Application.LoadLevel("MenuScene");
        }
        else
        {
            dialog.hidden = false;
        }
    }

	void Update()
	{
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GoBack();
        }
	}
}
