/*
 * Builds and drives the in-match HUD: a score board with flag icons, a countdown timer, a
 * full-screen aim sprite, an on-screen controller with a bouncing hand hint, a pause menu, a rate
 * prompt, a success dialog and slide-in message banners. Create adds the component to a new
 * GameObject, and Init must run before any other member because it creates every sprite, text and
 * layer the other methods use. Update polls input each frame: it handles a one-shot mouse-down
 * callback, opens the pause menu on Escape, moves the hand hint, dismisses the final score after a
 * short delay, and steps the success dialog's progress bar. Timed animations run as coroutines and
 * report back through OnCompleteDelegate or OnFinishDelegate callbacks. Pause, resume and rate
 * completion are reported through events that callers subscribe to.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MatchUI : MonoBehaviour 
{
	/// <summary>
	/// Callback type used by the events and by the message and success-dialog coroutines when they
	/// finish.
	/// </summary>
	public delegate void OnCompleteDelegate();
	/// <summary>
	/// Same shape as OnCompleteDelegate; used by AnimateSpriteInOut and the mouse-down wait in
	/// Update.
	/// </summary>
	public delegate void OnFinishDelegate();

	public UIToolkit spritesToolkit;
	public UIToolkit sprites2Toolkit;
	public UIToolkit fontsToolkit;
	public UIText font;

	/// <summary>
	/// Set by showFinalScore; while true, Update waits for a click that dismisses the final score
	/// layer.
	/// </summary>
	bool waitForTouch = false;
	/// <summary>
	/// Countdown in seconds; a click only counts once this reaches 0, so for the first
	/// waitForTouchInActiveDelay seconds clicks are ignored.
	/// </summary>
	float waitForTouchInActiveTimeout = 0;
	float waitForTouchInActiveDelay  = 0.5f;

	UISprite aim;

	UISprite hand;
	/// <summary>
	/// Runs back and forth between 0 and 1, and handAnimTimeSign gives the direction; Update uses
	/// it to lerp the hand between its rest point and rest point plus handAnimDisplace.
	/// </summary>
	float handAnimTime;
	float handAnimTimeSign = 1;
	Vector3 handAnimDisplace;
	Vector3 handPositionOnControllerCenter;

	public UISprite controller;
	/// <summary>
	/// Holds the controller scale that Init computes once the sprite is sized.
	/// </summary>
	Vector3 controllerScale;

	List<UISprite> flags = new List<UISprite>();

	/// <summary>
	/// When true, the next left mouse press calls onWaitForMouseDown once; then Update clears both
	/// fields.
	/// </summary>
	bool waitForMouseDown;
	OnFinishDelegate onWaitForMouseDown;

	// ---------------------------------------------------------------------
	// Final score
	//
	public DialogLayer dialog;

	// ---------------------------------------------------------------------
	// Messages
	//
	UISprite dialogSprite;
	UISprite windSprite;
	UISprite stars;
	UITextInstance scoreText;	
	UIText bigFont;
	UIText futura19;

	LayerBase pauseMenu;
	RateAppLayer rateLayer;
	ScoreLayer scoreLayer;
	SuccessDialog successDialog;

	UITextInstance newLevelReached;

	public event OnCompleteDelegate onFinalScoresDismissed;

	public event OnCompleteDelegate onPause;
	public event OnCompleteDelegate onResume;
	public event OnCompleteDelegate onRateComplete;

	// ---------------------------------------------------------------------
	// Messages
	//
	public UISprite youLoseLabel;
	public UISprite youWinLabel;
	UISprite lineBackground;
	UITextInstance bigText;

	// interpolation for progress bar
	private float progressTime, progressDuration, progressStartVal, progressEndVal;
	/// <summary>
	/// Together with the fields above, this drives the success dialog's progress bar:
	/// animateProgress sets the values and Update does the interpolation.
	/// </summary>
	private bool inProgressAnimation;

	UITextInstance player1ScoreLabel;
	UITextInstance player2ScoreLabel;

	UITextInstance timer;

	/// <summary>
	/// Only adds the component to a new GameObject. Init still has to be called with the two flag
	/// indices before the UI can be used.
	/// </summary>
	public static MatchUI Create()
	{
		GameObject go = new GameObject("MatchUI");
		return go.AddComponent<MatchUI>();
	}

	/// <summary>
	/// Sets hidden at once, then tweens alpha toward 1 or 0 over 0.1 s.
	/// </summary>
	public void AimVisible(bool visible)
	{
		aim.hidden = !visible;
		float targetAlpha = visible? 1f : 0f;
		aim.alphaTo(0.1f, targetAlpha, Easing.Linear.easeIn);
	}

	/// <summary>
	/// Resets the clock, so calling this again mid-run restarts the bar from the new start value.
	/// </summary>
	void animateProgress(float duration, float start, float end)
	{
		progressTime = 0;
		progressDuration = duration;
		progressStartVal = start;
		progressEndVal = end;
		inProgressAnimation = true;
	}

	/// <summary>
	/// Looks up the three toolkits by GameObject name in the scene. The order matters: font must
	/// exist before CreateScoreBoard adds labels to it, and the controller must be placed before
	/// the hand, whose position is taken from it.
	/// </summary>
	public void Init(int flag1, int flag2)
	{
		fontsToolkit = GameObject.Find("UIToolkit-Fonts").GetComponent<UIToolkit>();
		spritesToolkit = GameObject.Find("UIToolkit-Sprites").GetComponent<UIToolkit>();
		sprites2Toolkit = GameObject.Find("UIToolkit-Sprites2").GetComponent<UIToolkit>();
		font = new UIText(fontsToolkit, "futura-19", "futura-19.png");
		scoreLayer = new ScoreLayer();
		scoreLayer.init(spritesToolkit, sprites2Toolkit, fontsToolkit, font, flag1, flag2);
		scoreLayer.hidden = true;

		timer = font.addTextInstance("", 0, 0);
		timer.hidden = true;

		lineBackground = spritesToolkit.addSprite("line-background.png", 0, 0);
		lineBackground.setSize(Screen.width, lineBackground.height); 
		lineBackground.hidden = true;

		CreateScoreBoard(flag1, flag2);
		showScore(0, 0);


		aim = sprites2Toolkit.addSprite("target.png", 0, 0);
		Vector3 scale = aim.localScale;
		// Scales the aim uniformly so its shorter side matches the longer screen side. For
		// example, a 1920x1080 screen and a 256x128 sprite give a scale of 1920/128 = 15.
		scale.x = scale.y = Mathf.Max(Screen.width, Screen.height) / Mathf.Min(aim.width, aim.height);
		aim.localScale = scale;
		// Dividing by UI.scaleFactor turns screen pixels into the toolkit's units; this centres
		// the sprite using its reported size.
		aim.pixelsFromTopLeft((int)((Screen.height - aim.height) * 0.5f / UI.scaleFactor), (int)((Screen.width - aim.width) * 0.5f / UI.scaleFactor));
		aim.hidden = true;

		controller = sprites2Toolkit.addSprite("controller.png", 0, 0);
		scale = controller.localScale;
		// Makes the controller a quarter of the screen width. For example, a 1280-wide screen and
		// a 256-wide sprite give a scale of 1.25.
		scale.x = scale.y = Screen.width * 0.25f / controller.width;
		controller.localScale = scale;
		// Uses 90% of the free vertical space above the sprite, which places it near the bottom,
		// centred horizontally.
		controller.pixelsFromTopLeft((int)((Screen.height - controller.height) * 0.9f / UI.scaleFactor), (int)((Screen.width - controller.width) * 0.5f / UI.scaleFactor));

		controllerScale = controller.localScale;

		controller.hidden = true;

		hand = spritesToolkit.addSprite("hand.png", 0, 0);
		// Puts the hand at the controller's centre; the controller's y position is negated here to
		// get a distance from the top.
		hand.pixelsFromTopLeft((int)((-controller.localPosition.y + controller.height * 0.5f) / UI.scaleFactor), (int)((controller.localPosition.x + controller.width * 0.5f) / UI.scaleFactor));
		hand.hidden = true;

		// The rest point and an offset of 20 units right and down; Update moves the hand between
		// them.
		handPositionOnControllerCenter = hand.localPosition;
		handAnimDisplace = new Vector3(20 * UI.scaleFactor, -20 * UI.scaleFactor, 0);

		// Index 0 is player 1's flag and index 1 is player 2's; showMessage(playerIndex, ...)
		// indexes this list directly.
		flags.Add(spritesToolkit.addSprite(GameConstants.Instance.FlagFilename(flag1), 0, 0));
		flags.Add(spritesToolkit.addSprite(GameConstants.Instance.FlagFilename(flag2), 0, 0));
		foreach (UISprite sprite in flags)
		{
			sprite.hidden = true;
		}

		futura19 = new UIText(fontsToolkit, "futura-19", "futura-19.png");
		bigText = futura19.addTextInstance("", 0, 0);
		Color color = new Color(49.0f / 255.0f, 51.0f / 255.0f, 55.0f / 255.0f);
		bigText.color = color;
		bigText.hidden = true;

		youWinLabel = spritesToolkit.addSprite("you-win.png", 0, 0);
		youWinLabel.hidden = true;

		youLoseLabel = spritesToolkit.addSprite("you-lose.png", 0, 0);
		youLoseLabel.hidden = true;

		// Confirmation dialog for leaving a non-arcade match. Whatever the answer, it hides the
		// pause menu, which fires onResume; only a yes loads MenuScene.
		dialog = new DialogLayer();
		dialog.Init(fontsToolkit, spritesToolkit, null, DialogLayer.Style.YesNo);
		dialog.hidden = true;
		dialog.onDialogDone += delegate(bool success) {
				dialog.hidden = true;
				hidePauseMenu();
				if (success == true)
				{
					Application.LoadLevel("MenuScene");
				}
		};

		// ------------
		// Pause menu
		//
		int delta = 10;
		pauseMenu = new LayerBase();

		UIButton resumeGame =  UIZoomButton.create(sprites2Toolkit, "play-button.png", "play-button.png", 0, 0);
		resumeGame.positionCenter();
		resumeGame.onTouchUpInside += delegate(UIButton obj) { hidePauseMenu(); };

		// Only arcade mode gets a restart button, placed to the left of the centred resume button
		// at half their combined width plus the gap.
		if ((MatchController.InitParameters.gameMode == MatchController.GameMode.GameModeArcade)) {
			UIButton restartGame = UIZoomButton.create(sprites2Toolkit, "restart-button.png", "restart-button.png", 0, 0);
			restartGame.pixelsFromCenter(0, -(int)((restartGame.width + resumeGame.width) / UI.scaleFactor * 0.5 + delta), UIyAnchor.Center, UIxAnchor.Center);
			restartGame.onTouchUpInside += obj => GameConstants.Instance.LoadGameScene();
			pauseMenu.addChild(new UISprite[]{restartGame});
		}

		UIButton leaveGame = UIZoomButton.create(sprites2Toolkit, "menu-button.png", "menu-button.png", 0, 0);
		// Placed to the right of the resume button at half its width plus the gap.
		leaveGame.pixelsFromCenter(0, (int)(resumeGame.width / UI.scaleFactor * 0.5 + delta), UIyAnchor.Center, UIxAnchor.Left);
		leaveGame.onTouchUpInside += delegate(UIButton obj) 
		{
			// Arcade mode leaves at once; other modes hide the menu and hand the decision to the
			// yes/no dialog set up above.
			if ((MatchController.InitParameters.gameMode == MatchController.GameMode.GameModeArcade)) 
			{
				Application.LoadLevel("MenuScene");
			}
			else
			{
				pauseMenu.hidden = true;
				dialog.ShowYesNoWithText("If you leave now this game will count as a lose and you will lose all points and progress! Leave?");
			}
		};

		pauseMenu.addChild(new UISprite[]{resumeGame, leaveGame});
		pauseMenu.hidden = true;

		// -------------------------------------
		// Pause button in the game field
		//
		UIButton pauseButton = UIZoomButton.create(sprites2Toolkit, "pause-button.png", "pause-button.png", 0, 0);
		LayerBase pauseLayer = new LayerBase();

		pauseButton.pixelsFromBottomRight(0, 0);
		pauseButton.onTouchUpInside += delegate(UIButton obj) 
		{ 
			Debug.Log("On pause");
			if (pauseMenu.hidden == true) 
			{
				showPauseMenu();
			} 
			else 
			{
				hidePauseMenu();
			}
		};
		pauseLayer.addChild(new UISprite[]{pauseButton});

		rateLayer = new RateAppLayer();
		rateLayer.Init(fontsToolkit, spritesToolkit);
		// Whatever the answer, this resumes, hides the layer and fires onRateComplete.
		rateLayer.onDialogDone += delegate(bool success) 
		{
			onResume();
			rateLayer.hidden = true;
			onRateComplete();
		};
		rateLayer.hidden = true;

		successDialog = new SuccessDialog();
		successDialog.Init(spritesToolkit, sprites2Toolkit, fontsToolkit);
		successDialog.hidden = true;

		bigFont = new UIText(fontsToolkit, "futura-75", "futura-75.png");

		dialogSprite = spritesToolkit.addSprite("dialog.png", 0, 0);
		dialogSprite.centerize();
		dialogSprite.positionCenter();
		dialogSprite.hidden = true;

		stars = spritesToolkit.addSprite("dialog-stars.png", 0, 0);
		stars.centerize();
		// Moves the stars up by 20% of the dialog height from the centre.
		stars.pixelsFromCenter((int)(-dialogSprite.height * 0.2f / UI.scaleFactor), 0);
		stars.hidden = true;

		// Created with placeholder text "100" in a red tint, centred and hidden.
		scoreText = bigFont.addTextInstance("100", 0, 0, 1f, 0, new Color(255.0f / 255.0f, 70.0f / 255.0f, 54.0f / 255.0f));
		scoreText.alignMode = UITextAlignMode.Center;
		scoreText.positionCenter();
		scoreText.hidden = true;

		windSprite = sprites2Toolkit.addSprite("wind-arrow.png", 0, 0);
		windSprite.hidden = true;
	}
	
	/// <summary>
	/// Shows the scores and arms the delayed click dismissal that Update handles.
	/// </summary>
	public void showFinalScore(int player1Score, int player2Score) {
		scoreLayer.hidden = false;
		scoreLayer.setScore(player1Score, player2Score);

		waitForTouch = true;
		waitForTouchInActiveTimeout = waitForTouchInActiveDelay;
	}

	public void hideFinalScore() {
		scoreLayer.hidden = true;
	}

	public void showWindArrow()
	{
		windSprite.hidden = false;
	}

	public void hideWindArrow()
	{
		windSprite.hidden = true;
	}

	/// <summary>
	/// Meant to be called repeatedly; it rewrites the text, recolours and re-centres each time,
	/// because the width changes with the text. For example, 12.34 shows as "12.3".
	/// </summary>
	public void ShowTimer(float timeInSec)
	{
		float top = 60 * UI.scaleFactor;
		timer.hidden = false;
		timer.text = timeInSec.ToString("00.0");
		Color timerColor = Color.white;

		// Thresholds are checked from lowest up: below 5 red, below 7.5 yellow, below 10 green,
		// otherwise white. For example, 6.0 is yellow.
		if (timeInSec < 5.0f)
		{
			timerColor = Color.red;
		}
		else if (timeInSec < 7.5f)
		{
			timerColor = Color.yellow;
		}
		else if (timeInSec < 10.0f)
		{
			timerColor = Color.green;
		}

		timer.color = timerColor;
		// Horizontally centred, with its top 60 scaled units plus its own height below the top
		// edge.
		timer.pixelsFromTopLeft((int)((top + timer.height) / UI.scaleFactor), (int)((Screen.width - timer.width) * 0.5f / UI.scaleFactor));
	}

	public void HideTimer()
	{
		timer.hidden = true;
	}

	/// <summary>
	/// Returns the controller centre with y measured from the bottom of the screen (Screen.height
	/// minus the distance from the top), the same orientation as Input.mousePosition.
	/// </summary>
	public Vector2 ControllerCenter()
	{
		return new Vector2(controller.localPosition.x + controller.width / 2, Screen.height - (-controller.localPosition.y + controller.height / 2));
	}

	public void ShowControllerTutorial()
	{
		hand.hidden = false;
	}

	public void HideControllerTutorial()
	{
		hand.hidden = true;
	}

	public void ShowController()
	{
		controller.hidden = false;

		// Fades in from alpha 0 to 1 over 0.5 s each time it is shown.
		controller.alphaFromTo(0.5f, 0, 1, Easing.Linear.easeOut);
	}

	public void HideController()
	{
		controller.hidden = true;

		// Hiding the controller also hides the hand hint that belongs to it.
		HideControllerTutorial();
	}

	/// <summary>
	/// Each score label uses its flag icon as its anchor parent, so it follows the icon. The icons
	/// are set at half scale, 55 units from the top and 5 units from the left or right edge. The
	/// flag arguments index GameConstants.Instance.FlagsFilenames.
	/// </summary>
	void CreateScoreBoard(int player1Flag, int player2Flag)
	{
		player1ScoreLabel = font.addTextInstance("0", 0, 0);
		player2ScoreLabel = font.addTextInstance("0", 0, 0);
		player2ScoreLabel.alignMode = UITextAlignMode.Right;

		int delta = 5;
		float top = delta + 50;
		float scale = 0.5f;

		UISprite player1Icon = spritesToolkit.addSprite(GameConstants.Instance.FlagsFilenames[player1Flag], 0, 0);
		player1Icon.pixelsFromTopLeft((int)top, delta);
		player1Icon.centerize();
		player1Icon.scale = new Vector3(scale, scale, player1Icon.localScale.z);

		var anchorInfo = player1ScoreLabel.anchorInfo;
		anchorInfo.ParentUIObject = player1Icon;
		player1ScoreLabel.anchorInfo = anchorInfo;
		player1ScoreLabel.pixelsFromBottomLeft(delta, (int)(player1Icon.width * 0.5f / UI.scaleFactor), UIyAnchor.Top, UIxAnchor.Center);

		UISprite player2Icon = spritesToolkit.addSprite(GameConstants.Instance.FlagsFilenames[player2Flag], 0, 0);
		player2Icon.pixelsFromTopRight((int)top, delta);
		player2Icon.centerize();
		player2Icon.scale = new Vector3(scale, scale, player2Icon.localScale.z);

		anchorInfo = player2ScoreLabel.anchorInfo;
		anchorInfo.ParentUIObject = player2Icon;
		player2ScoreLabel.anchorInfo = anchorInfo;
		player2ScoreLabel.pixelsFromBottomLeft(delta, (int)(player1Icon.width * 0.5f / UI.scaleFactor), UIyAnchor.Top, UIxAnchor.Center);
	}

	/// <summary>
	/// Only updates the label text; position stays anchored to the flag icons.
	/// </summary>
	public void showScore(int player1Score, int player2Score)
	{
		player1ScoreLabel.text = player1Score.ToString();
		player2ScoreLabel.text = player2Score.ToString();
	}

	/// <summary>
	/// If rating is disabled in the config, it reports completion at once and returns without
	/// pausing; otherwise it pauses the match and shows a random prompt, and the layer's done
	/// handler later resumes.
	/// </summary>
	public void showRateLayer()
	{
		if (!ConfigBase.instance.canUseRate) 
		{
			onRateComplete.Invoke();
			return;
		}

		pauseMenu.hidden = true;

		onPause.Invoke();

		rateLayer.SetText(rateLayer.RandomRateText());
		rateLayer.hidden = false;
	}

	void Update()
	{
		// The callback runs before the fields are cleared, so a callback that sets up a new wait
		// here has that wait wiped out in the same frame.
		if (waitForMouseDown && Input.GetMouseButtonDown(0))
		{
			if (onWaitForMouseDown != null)
			{
				onWaitForMouseDown();
			}

			waitForMouseDown = false;
			onWaitForMouseDown = null;
		}

		// Escape always calls showPauseMenu, so onPause fires again even if the menu is already
		// open.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			showPauseMenu();
		}

		// Takes one second in each direction: past 1 the time is clamped and the direction flips
		// to -1, below 0 it flips back to +1.
		handAnimTime += Time.deltaTime * handAnimTimeSign;

		if (handAnimTime > 1)
		{
			handAnimTimeSign = -1;
			handAnimTime = 1;
		}
		else if (handAnimTime < 0)
		{
			handAnimTimeSign = 1;
			handAnimTime = 0;
		}

		// Guards against Update running before Init has created the hand.
		if (hand != null)
		{
			hand.localPosition = Vector3.Lerp(handPositionOnControllerCenter, handPositionOnControllerCenter + handAnimDisplace, handAnimTime);
		}

		if (waitForTouch)
		{
			// The countdown is clamped at 0. With the 0.5 s delay at 60 fps, clicks are ignored
			// for about 30 frames.
			waitForTouchInActiveTimeout = Mathf.Max(0, waitForTouchInActiveTimeout - Time.deltaTime);

			if (Input.GetMouseButtonDown(0) && waitForTouchInActiveTimeout == 0)
			{
				waitForTouch = false;

				if (onFinalScoresDismissed != null)
				{
					onFinalScoresDismissed();
				}

				hideFinalScore();
			}
		}

		if (inProgressAnimation)
		{
			progressTime += Time.deltaTime;
			// Clamped so the bar ends exactly on the end value. For example, with duration 1,
			// start 0.2 and end 0.8, at 0.5 s the value is 0.5.
			float t = Mathf.Clamp01(progressTime / progressDuration);
			successDialog.progress.value = Mathf.Lerp(progressStartVal, progressEndVal, t);
			if (progressTime >= progressDuration)
				inProgressAnimation = false;
		}

	}

	/// <summary>
	/// Fills in the dialog and sets the bar to its start value right away, then runs the timeline
	/// in a coroutine.
	/// </summary>
	public void ShowSuccessDialog(string mainText, int score, int coins, float startValue, float endValue, OnCompleteDelegate onComplete)
	{
		successDialog.SetMainText(mainText);
		successDialog.SetScore(score);
		successDialog.SetCoins(coins);
		successDialog.progress.value = startValue;
		StartCoroutine(doShowSuccessDialog(startValue, endValue, onComplete));
	}

	/// <summary>
	/// Timeline: slide up from one screen height below over 0.5 s, hold 1 s, animate the bar for 1
	/// s, wait 3 s in total (the bar finishes within the first second), slide out over 0.5 s, hide,
	/// then call onComplete. That is about 5.5 s after the first frame.
	/// </summary>
	IEnumerator doShowSuccessDialog(float startValue, float endValue, OnCompleteDelegate onComplete)
	{
		// Waiting one frame lets the values set in ShowSuccessDialog be applied before the dialog
		// is shown and slid in.
		yield return null;
		successDialog.hidden = false;
		float inDuration = 0.5f;
		float pause = 1f;
		float duration = 1f;
		successDialog.fromTo (inDuration, UIAnimationProperty.Position, successDialog.localPosition - new Vector3(0, Screen.height, 0), successDialog.localPosition, Easing.Exponential.easeOut);
		yield return new WaitForSeconds(inDuration + pause);
		animateProgress(duration, startValue, endValue);
		yield return new WaitForSeconds (duration + 2f*pause);
		successDialog.fromTo (inDuration, UIAnimationProperty.Position, successDialog.localPosition, successDialog.localPosition - new Vector3(0, Screen.height, 0), Easing.Back.easeIn);
		yield return new WaitForSeconds(inDuration);
		successDialog.hidden = true;
		if (onComplete != null)
			onComplete();
	}

	/// <summary>
	/// Fires onPause each time it is called, with no check whether the game is already paused.
	/// </summary>
	public void showPauseMenu()
	{
		pauseMenu.hidden = false;
		onPause();
	}

	/// <summary>
	/// Used by the resume button, the pause toggle and the leave dialog; each time it fires
	/// onResume.
	/// </summary>
	private void hidePauseMenu()
	{
		pauseMenu.hidden = true;
		onResume();
	}

	public void showMessage(UISprite sprite, OnCompleteDelegate onComplete)
	{
		StartCoroutine(showMessageAnim(sprite, onComplete));
	}

	/// <summary>
	/// Timeline: wait one frame and 1 s, then stretch the sprite's y scale from 0 to 1 over 0.2 s,
	/// hold 2.2 s, collapse over 0.2 s, hide, then call onComplete.
	/// </summary>
	IEnumerator showMessageAnim(UISprite sprite, OnCompleteDelegate onComplete)
	{
		yield return null;

		float inDuration = 0.2f;
		float showDuration = inDuration + 2f;
		float delay = 1f;

		yield return new WaitForSeconds(delay);
		sprite.hidden = false;
		sprite.centerize();
		// Offsets the sprite from the screen centre by a quarter of the screen vertically.
		sprite.positionFromCenter(-0.25f, 0);
		sprite.scaleFromTo(inDuration, new Vector3(1, 0, 1), new Vector3(1, 1, 1), Easing.Linear.easeOut);

		yield return new WaitForSeconds (showDuration);
		sprite.scaleTo(inDuration, new Vector3(1, 0, 1), Easing.Linear.easeIn);
		yield return new WaitForSeconds(inDuration);

		sprite.hidden = true;
		if (onComplete != null)
			onComplete();
	}

	public void AnimateSpriteInOut(UISprite sprite, float duration, OnFinishDelegate onFinish)
	{
		StartCoroutine(DoAnimateSpriteInOut(sprite, duration, onFinish));
	}

	/// <summary>
	/// Slides in from half a screen width to the left to a point 10 units from the left edge, holds
	/// for duration seconds, slides back out, hides the sprite and calls onFinish.
	/// </summary>
	IEnumerator DoAnimateSpriteInOut(UISprite sprite, float duration, OnFinishDelegate onFinish)
	{
		sprite.hidden = false;

		// The y value centres the sprite on the line a quarter of the screen height down from the
		// top.
		Vector3 finalPos = new Vector3(10 * UI.scaleFactor, -(Screen.height * 0.25f - sprite.height * 0.5f), sprite.localPosition.z);
		Vector3 width = new Vector3(Screen.width / 2, 0, 0);

		float inDuration = 0.25f;

		sprite.fromTo(inDuration, UIAnimationProperty.Position, finalPos - width, finalPos, Easing.Linear.easeIn);
		yield return new WaitForSeconds(inDuration + duration);

		sprite.fromTo(inDuration, UIAnimationProperty.Position, finalPos, finalPos - width, Easing.Linear.easeOut);
		yield return new WaitForSeconds(inDuration);

		sprite.hidden = true;
		if (onFinish != null)
		{
			onFinish();
		}
	}

	public void showMessage(int playerIndex, string text, OnCompleteDelegate onComplete)
	{
		StartCoroutine(showMessageAnim(playerIndex, text, onComplete));
	}
	
	/// <summary>
	/// Banner with a player's flag. The line slides in from the left while the text and flag come
	/// in from the right; on exit, the text and flag leave to the left and the line to the right.
	/// bigText and lineBackground are shared with the text-only overload, so two banners at once
	/// would move the same sprites.
	/// </summary>
	IEnumerator showMessageAnim(int playerIndex, string text, OnCompleteDelegate onComplete)
	{
		yield return null;
		
		float inDuration = 0.15f;
		float showDuration = inDuration + 2f;
		float delay = 0.5f;
		float y = 0;

		yield return new WaitForSeconds(delay);

		// playerIndex must be 0 or 1, to match the two flags added in Init.
		UISprite flag = flags[playerIndex];
		bigText.text = text;
		bigText.hidden = false;
		lineBackground.hidden = false;
		flag.hidden = false;

		Debug.Log("Flag hidden");

		lineBackground.positionFromCenter(y);
		Vector3 lbPosition = lineBackground.localPosition;
		lineBackground.fromTo(inDuration, UIAnimationProperty.Position, lineBackground.localPosition - new Vector3(Screen.width, 0, 0), lineBackground.localPosition, Easing.Linear.easeOut);
		
		bigText.pixelsFromTopLeft((int)((Screen.height - bigText.height) * 0.5f / UI.scaleFactor), (int)((Screen.width - bigText.width) * 0.5f / UI.scaleFactor));
		Vector3 textPosition = bigText.localPosition;
		bigText.fromTo(inDuration, UIAnimationProperty.Position, textPosition + new Vector3(Screen.width, 0, 0), textPosition, Easing.Linear.easeOut);

		// Puts the flag just left of the centred text, with its right edge at the text's x
		// position.
		flag.pixelsFromTopLeft((int)((Screen.height - flag.height) * 0.5f / UI.scaleFactor), (int)((textPosition.x - flag.width) / UI.scaleFactor));
		Vector3 flagPosition = flag.localPosition;
		flag.fromTo(inDuration, UIAnimationProperty.Position, flagPosition + new Vector3(Screen.width, 0, 0), flagPosition, Easing.Linear.easeOut);
		
		yield return new WaitForSeconds (showDuration);
		
		// Exit runs at half the entry time, for example 0.15 s becomes 0.075 s.
		inDuration = 0.5f*inDuration;
		bigText.fromTo(inDuration, UIAnimationProperty.Position, textPosition, textPosition - new Vector3(Screen.width, 0, 0), Easing.Linear.easeIn);
		flag.fromTo(inDuration, UIAnimationProperty.Position, flagPosition, flagPosition - new Vector3(Screen.width, 0, 0), Easing.Linear.easeIn);
		lineBackground.fromTo(inDuration, UIAnimationProperty.Position, lbPosition, lbPosition + new Vector3(Screen.width, 0, 0), Easing.Linear.easeIn);
		yield return new WaitForSeconds(inDuration);
		
		lineBackground.hidden = true;
		flag.hidden = true;
		bigText.hidden = true;
		if (onComplete != null)
			onComplete();
	}

	/// <summary>
	/// The text is set when the method is called; the coroutine never sets it again, so a later
	/// call that changes bigText also changes a banner that is still showing.
	/// </summary>
	public void showMessage(string text, float duration, OnCompleteDelegate onComplete)
	{
		bigText.text = text;
		StartCoroutine(showMessageAnim(text, duration, onComplete));
	}
	
	IEnumerator showMessageAnim(string text, float duration, OnCompleteDelegate onComplete)
	{
		yield return null;
		
		float inDuration = 0.15f;
		// The caller's duration is added to the 0.15 s entry time, so the banner is held for that
		// long after it arrives, and the exit then takes 0.075 s.
		float showDuration = inDuration + duration;
		float delay = 0f;
		float y = 0;
		
		yield return new WaitForSeconds(delay);
		bigText.hidden = false;
		lineBackground.hidden = false;
		lineBackground.positionFromCenter(y);
		Vector3 lbPosition = lineBackground.localPosition;
		lineBackground.fromTo(inDuration, UIAnimationProperty.Position, lineBackground.localPosition - new Vector3(Screen.width, 0, 0), lineBackground.localPosition, Easing.Linear.easeOut);
		
		bigText.pixelsFromTopLeft((int)((Screen.height - bigText.height) * 0.5f / UI.scaleFactor), (int)((Screen.width - bigText.width) * 0.5f / UI.scaleFactor));
		Vector3 textPosition = bigText.localPosition;

		bigText.fromTo(inDuration, UIAnimationProperty.Position, textPosition + new Vector3(Screen.width, 0, 0), textPosition, Easing.Linear.easeOut);
		yield return new WaitForSeconds(showDuration);
		
		inDuration = 0.5f*inDuration;
		bigText.fromTo(inDuration, UIAnimationProperty.Position, textPosition, textPosition - new Vector3(Screen.width, 0, 0), Easing.Linear.easeIn);
		lineBackground.fromTo(inDuration, UIAnimationProperty.Position, lbPosition, lbPosition + new Vector3(Screen.width, 0, 0), Easing.Linear.easeIn);
		yield return new WaitForSeconds(inDuration);
		
		bigText.hidden = true;
		lineBackground.hidden = true;
		if (onComplete != null)
			onComplete();
	}
}
