/*
 * Drives the game's top-level flow. It maps UI button names to screen changes, sounds and game
 * actions, and runs timed coroutines for startup, starting a stage, stage clear and game over. It
 * also keeps the background sprites in step with the current stage. A clear sets a pending flag,
 * and the stage is raised only at the next "main" button press. Time scale is 0 while paused and 1
 * after resuming, and data is saved whenever the app pauses, resumes or quits.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DMMainController : MonoBehaviour {
	public DMUIController UI;
	public DMStatusPanel statusPanel;
	public DMGameServices gameServices;

	/// <summary>
	/// Set by routineClear and cleared in PressedButton("main"), so each clear raises the stage
	/// once.
	/// </summary>
	bool willIncreaseStage = false;

	public SpriteRenderer[] backgroundImages;
	public SpriteRenderer[] middleImages;
	/// <summary>
	/// Null until the first background refresh, so the first call always loads sprites.
	/// </summary>
	int? currentStage = null;

	#region Event method
	void Start() {
		Application.targetFrameRate = 60;
		StartCoroutine("routineMain");
		
		RefreshBackgroundImage();

		NotificationCenter.defaultCenter.RegisterObserver(
			DMGameManager.StageDidChangeNotification,
			RefreshBackgroundImage);
	}

	/// <summary>
	/// A focus-loss pause also pauses a running stage, and the save runs for both pause and resume
	/// callbacks.
	/// </summary>
	void OnApplicationPause(bool paused) {
		if (paused) {
			PressedPauseButton();
		}

		DMGameManager.Instance.SaveData();
	}

	void OnApplicationQuit() {
		DMGameManager.Instance.SaveData();
	}

	void Update() {
		if (Application.platform == RuntimePlatform.Android) {
			if (Input.GetKeyDown(KeyCode.Escape)) {
				PressedBackButton();
			}
		}
	}
	#endregion
	
	#region Observer method
	void OnEnable() {
		NotificationCenter.defaultCenter.RegisterObserver(
			DMStage.DMStageDidClearNotification, didClear);
			
		NotificationCenter.defaultCenter.RegisterObserver(
			DMStage.DMStageDidGameOverNotification, didGameOver);
	}


	void OnDisable() {
		NotificationCenter.defaultCenter.RemoveObserver(
			DMStage.DMStageDidClearNotification, didClear);

		NotificationCenter.defaultCenter.RemoveObserver(
			DMStage.DMStageDidGameOverNotification, didGameOver);
	}

	void didClear(Notification notification) {
		StartCoroutine(routineClear());
	}

	void didGameOver(Notification notification) {
		StartCoroutine(routineGameOver());
	}
	#endregion

	#region Interface method
	/// <summary>
	/// Names that match no case still play the click sound below.
	/// </summary>
	public void PressedButton(string buttonName) {
		switch (buttonName) {
		case "ranking": PressedRankingItem(); break;
		case "main": case "heroes": case "upgrade": case "store": case "settings":
		case "languages": case "credit": case "prologue":
			UI.GoStateWithTransition(buttonName);
			break;
		case "facebook": PressedFacebookItem(); break;
		case "pause": PressedPauseButton(); break;
		case "resume": resumeGame(); UI.GoState("play"); break;
		// Normal time is restored first because the pause screen left timeScale at 0; then the
		// stage ends and the main screen returns.
		case "quit":
			resumeGame();
			DMStage.Instance.EndGame();
			UI.GoStateWithTransition("main");
			DMSoundManager.PlayMusic("Audio/bg-main");
			break;
		case "back": UI.GoBack(); break;
		case "start": StartCoroutine(routinePlay()); break;
		case "sound": PressedEffectItem(); break;
		case "music": PressedMusicItem(); break;
		case "rate": PressedRateItem(); break;
		}

		if (buttonName.Equals("start")) {
			DMSoundManager.PlayEffect("Audio/levelup");
		}
		else {		
			DMSoundManager.PlayEffect("Audio/click");
		}

		// Going to main also advances the timer, shows an ad, restarts the main music and applies
		// any pending stage increase.
		if (buttonName.Equals("main")) {
			DMTimer.Instance.GoNext();
			DMAd.Instance.ShowNormal();
			DMSoundManager.PlayMusic("Audio/bg-main");
			
			if (willIncreaseStage) {
				willIncreaseStage = false;
				DMGameManager.Instance.IncreaseStage();
			}
		}
	}

	public void PressedPauseButton() {
		if (! DMStage.Instance.IsPlaying) {
			return;
		}

		pauseGame();
		UI.GoState("pause");
	}

	public void PressedFacebookItem() {
		Application.OpenURL("https://m.facebook.com/examplegame");
	}

	public void PressedRankingItem() {
		gameServices.ShowHighestStage();
	}

	public void PressedLanguageItem(string language) {
		DMLocalization.SetLanguage(language);
		DMSoundManager.PlayEffect("Audio/click");
		UI.UpdateTitle();
		UI.GoBack();
	}

	public void PressedEffectItem() {
		// Each press lowers the index by one and wraps from below the minimum to the maximum; with
		// a minimum of 0 and a maximum of 3, presses go 1, 0, 3.
		int index = DMSoundManager.EffectVolumeIndex;
		index--;
		if (index < DMSoundManager.MinVolumeIndex) index = DMSoundManager.MaxVolumeIndex;
		DMSoundManager.EffectVolumeIndex = index;
		UI.RefreshIcons();
	}

	public void PressedMusicItem() {
		int index = DMSoundManager.MusicVolumeIndex;
		index--;
		if (index < DMSoundManager.MinVolumeIndex) index = DMSoundManager.MaxVolumeIndex;
		DMSoundManager.MusicVolumeIndex = index;
		UI.RefreshIcons();
	}

	public void PressedRateItem() {
		Application.OpenURL("market://details?id=com.example.game");
	}

	/// <summary>
	/// Android back key: it quits from main, pauses during play, resumes from pause, goes to main
	/// from heroes, upgrade or settings, and goes back one level from store, languages or credit.
	/// Other states ignore it.
	/// </summary>
	public void PressedBackButton() {
		switch (UI.State) {
		case "main": Application.Quit(); break;
		case "play": PressedButton("pause"); break;
		case "pause": PressedButton("resume"); break;
		case "heroes": case "upgrade": case "settings":
			PressedButton("main");
			break;
		case "store": case "languages": case "credit":
			PressedButton("back");
			break;
		}
	}
	#endregion

	#region Private method
	void pauseGame() {
		Time.timeScale = 0.0f;
	}

	void resumeGame() {
		Time.timeScale = 1.0f;
	}

	IEnumerator routineMain() {
		DMSoundManager.PlayMusic("Audio/bg-main");

		UI.GoState("transition");

		yield return new WaitForSeconds(0.5f);

		// Tables are prepared after the half-second transition wait and before the main screen
		// shows.
		DMTableManager.Instance.Prepare();

		UI.GoState("main");
	}

	IEnumerator routinePlay() {
		statusPanel.Reset();
		
		if (DMStage.Instance.IsBoss) {
			DMSoundManager.PlayMusicForCurrentStage();
		}

		UI.GoState("loading");

		// Generator preparation waits a second on the loading screen, and BeginGame runs one
		// second after the play transition starts.
		yield return new WaitForSeconds(1.0f);

		DMGenerator.Instance.Prepare();
		UI.GoStateWithTransition("play");

		yield return new WaitForSeconds(1.0f);

		DMStage.Instance.BeginGame();

	}

	IEnumerator routineClear() {
		// The flag is set before any waiting, so a main press during the delay still applies the
		// increase.
		willIncreaseStage = true;

		DMGameManager.Instance.HandleClearStage();

		gameServices.ReportHighestStage();

		yield return new WaitForSeconds(1.0f);

		DMSoundManager.PauseBackgroundMusic();
		DMSoundManager.PlayEffect("Audio/stageclear");

		UI.GoState("clear");
	}

	IEnumerator routineGameOver() {
		yield return new WaitForSeconds(1.0f);

		DMSoundManager.PauseBackgroundMusic();
		DMSoundManager.PlayEffect("Audio/gameover");

		UI.GoState("gameover");
	}

	#region Background
	public static string backgroundImageName {
		get {
			var key = DMGameManager.Instance.Stage;
			return DMTableManager.Instance.StageTable.ValueForKey(key, "bg_image");
		}
	}

	public void RefreshBackgroundImage(Notification notification = null) {
		// Sprites are reloaded only when the stage differs from the last one shown.
		if (currentStage != DMGameManager.Instance.Stage || currentStage == null) {
			currentStage = DMGameManager.Instance.Stage;

			swapBackgroundImages();
		}
	}

	/// <summary>
	/// Each sprite is applied only if it loads, so a missing file leaves the previous image in
	/// place.
	/// </summary>
	void swapBackgroundImages() {
		string backgroundFileName = string.Format("Backgrounds/{0}-background", backgroundImageName);

		Sprite backgroundSprite = Resources.Load<Sprite>(backgroundFileName);

		if (backgroundSprite) {
			foreach (var bg in backgroundImages) {
				bg.sprite = backgroundSprite;
			}
		}

		string middleFileName = string.Format("Backgrounds/{0}-middle", backgroundImageName);

		var middleSprite = Resources.Load<Sprite>(middleFileName);

		if (middleSprite) {
			foreach (var middle in middleImages) {
				middle.sprite = middleSprite;
			}
		}
	}
	#endregion
	#endregion
}
