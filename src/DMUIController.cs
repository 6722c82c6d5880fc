/*
 * Drives the game's screen-level UI as a string state machine. Assigning a new State calls
 * refresh, which fades, moves, enables or activates each button and panel depending on whether the
 * current state is one of the states it shows in. Changes go through GoState or
 * GoStateWithTransition. These run a coroutine that may pass through "transition" first and that
 * records the previous state for overlay screens, so GoBack can return to it. Start applies every
 * refresh with zero duration so the first frame shows the layout without animating, then registers
 * for the notification that flashes the white screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;

public class DMUIController : MonoBehaviour
{
	/// <summary>
	/// Posting this notification flashes the white screen through splash.
	/// </summary>
	public const string DMUIControllerWillSplashNotification = "DMUIControllerWillSplashNotification";

	public Image blackScreen;
	public Image whiteScreen;
	public RectTransform rankingButton;
	public RectTransform heroesButton;
	public RectTransform upgradeButton;
	public RectTransform settingsButton;
	public RectTransform pauseButton;
	public RectTransform homeButton;
	public RectTransform backButton;
	public RectTransform startButton;
	public RectTransform stagePanel;
	public RectTransform goldPanel;
	public RectTransform statsPanel;
	public RectTransform feverPanel;
	public RectTransform storeButton;
	public RectTransform statusPanel;
	public RectTransform pausePanel;
	public RectTransform clearPanel;
	public RectTransform gameOverPanel;
	public RectTransform heroesPanel;
	public RectTransform upgradePanel;
	public RectTransform storePanel;
	public RectTransform settingsPanel;
	public RectTransform languagesPanel;
	public RectTransform creditPanel;
	public RectTransform prologuePanel;
	public RectTransform loadingPanel;
	public RectTransform currentStageSpecialPanel;
	public GameObject MainTitle;
	public GameObject CursorTitle;
	public GameObject CursorFever;
	public Image EffectIcon;
	public Image MusicIcon;
	public Button AddGoldButton;
	public Button ResetButton;

    /// <summary>
    /// Starting in "transition" means the first layout built in Start hides almost every element
    /// until a GoState call arrives.
    /// </summary>
    private string _state = "transition";
	
	/// <summary>
	/// Set only when entering store, languages, credit or prologue, and cleared by GoBack, so each
	/// recorded state can be returned to once.
	/// </summary>
	private string previousState = null;

	private GameObject clearTitle;	
	private GameObject gameOverTitle;
	
	/// <summary>
	/// A new list is built on each access. Names that are not in it are ignored by
	/// routineGoStateWithTransition.
	/// </summary>
	public static List<string> AvailableStates
	{
		get
		{
			return new List<string>() {
                "white", "logo", "main", "loading", "transition", "play", "pause", "clear", "gameover", "heroes", "upgrade", "store", "settings", "languages",
                "credit", "prologue"
			};
		}
	}

	public string State
	{
		get
		{
			return _state;
		}
		set
		{
			string oldState = _state;			
			_state = value;
			// Refresh runs only on an actual change, so assigning the current state again animates
			// nothing.
			if (oldState != _state) {
				refresh();
			}
		}
	}
	
	void Start()
	{ 						
		UpdateTitle();
		refreshStageBlur(0);
		refreshTitleAndCursor(0);
		refreshRankingButton(0);
		refreshBottomLeftButtons(0);
		refreshSettingsButton(0);
		refreshPauseButton(0);
		refreshHomeButton(0);
		refreshBackButton(0);
		refreshStagePanel(0);
		refreshGoldPanel(0);
		refreshStatsPanel(0);
		refreshFeverPanel(0);
		refreshStoreButton(0);
		// The title objects are fetched here so they exist before any State change makes
		// refreshTitles toggle them.
		resetTitles();
		NotificationCenter.defaultCenter.RegisterObserver(DMUIControllerWillSplashNotification, splash);
	}

	void Update()
	{ 
		if (DMStage.Instance == null) {
			return;
		}
		
		// Checked every frame, so the fever cursor follows the stage's fever availability without
		// needing a state change.
		if (DMStage.Instance.CanFever) {
			CursorFever.SetActive(true);
		} else {
			CursorFever.SetActive(false);
		}
	} 	
	
	void refresh()
	{ 		
		refreshStageBlur();
		refreshTitleAndCursor();
		refreshRankingButton();
		refreshBottomLeftButtons();
		refreshSettingsButton();
		refreshPauseButton();
		refreshHomeButton();
		refreshBackButton();
		refreshStagePanel();
		refreshGoldPanel();
		refreshStatsPanel();
		refreshFeverPanel();
		// The store button always refreshes instantly, unlike the other elements, which animate
		// here.
		refreshStoreButton(0);
		refreshStatusPanel();
		refreshPausePanel();
		refreshTitles();
		refreshPanels();
		RefreshIcons();
	}
	
	/********************************************************************************/
	#region Update
	/********************************************************************************/
	public void UpdateTitle()
	{
		Texture texture = SmartLocalization.LanguageManager.Instance.GetTexture("Texture.Title");
		if (texture) {
			// The pivot sits at the sprite's centre. The texture is used only when it is a
			// Texture2D.
			Sprite sprite = Sprite.Create(texture as Texture2D, new Rect(0, 0, texture.width, texture.height), Vector2.one / 2f);
			if (sprite) {
				SpriteRenderer spriteRenderer = MainTitle.GetComponent<SpriteRenderer>();
				if (spriteRenderer) {
					spriteRenderer.sprite = sprite;
				}
			}
		}
	}
	#endregion

	/********************************************************************************/
	#region Refresh
	/********************************************************************************/
	void refreshStageBlur(float duration = 0.3f)
	{
		// The black screen stays active and is only faded. It is clear with no blur in main and
		// play, and dimmed with full blur in every other state.
		blackScreen.gameObject.SetActive(true);
		switch (State) {		
		case "main":	
		case "play":
			DMAnimation.BlurTo(Camera.main, 0, duration, this);
			blackScreen.CrossFadeAlpha(0, duration, true);				
			break;
		default:
			DMAnimation.BlurTo(Camera.main, 1, duration, this);
			blackScreen.CrossFadeAlpha(1, duration, true);			  
			break;
		}
	}
	
	void refreshTitleAndCursor(float duration = 1)
	{
		switch (State) {
		case "main":
			DMAnimation.ScaleTo(MainTitle, 1, duration);
			DMAnimation.ScaleTo(CursorTitle, 1, duration);
			startButton.gameObject.SetActive(true);
			break;					
		default:
			// Titles hide instantly but grow back in over the duration, which is one second by
			// default.
			DMAnimation.ScaleTo(MainTitle, 0, 0);
			DMAnimation.ScaleTo(CursorTitle, 0, 0);			
			startButton.gameObject.SetActive(false);
			break;
		}		
	}
	
	void refreshRankingButton(float duration = 0.5f)
	{			
		switch (State) {
		case "main":
		case "clear":
		case "gameover":
			FadeMoveYEnableTo(rankingButton, 1, 0, true, duration);
			break;
		default:
			FadeMoveYEnableTo(rankingButton, 0, -50, false, duration);
			break;    
		}		
	}
	
	void refreshBottomLeftButtons(float duration = 0.5f)
	{			
		// Both buttons sit at Y 10 in main and slide to -40 otherwise.
		FadeMoveYEnableToWithState(heroesButton, "main", 10, -40, duration);
		FadeMoveYEnableToWithState(upgradeButton, "main", 10, -40, duration);
	}
	
	void refreshSettingsButton(float duration = 0.5f)
	{
		FadeMoveYEnableToWithState(settingsButton, "main", 0, 50, duration);
	}

	void refreshPauseButton(float duration = 0.5f)
	{
		FadeMoveYEnableToWithState(pauseButton, "play", 0, 50, duration);
	}		

	void refreshHomeButton(float duration = 0.5f)
	{		
		List<string> states = new List<string>() {
			"clear", "gameover", "heroes", "upgrade", "settings"
		};
		FadeMoveYEnableToWithStates(homeButton, states, 0, -50, duration);
	}
	
	void refreshBackButton(float duration = 0.5f)
	{		
		List<string> states = new List<string>() {
			"store", "languages", "credit", "prologue"
		};
		FadeMoveYEnableToWithStates(backButton, states, 0, -50, duration);
	}
	
	void refreshStagePanel(float duration = 0.5f)
	{
		FadeMoveYEnableToWithState(stagePanel, "main", 83, 33, duration);
		DMStagePanel stagePanel_ = stagePanel.GetComponent<DMStagePanel>();
		if (stagePanel_) {
			stagePanel_.Reset();
		}
	}
	
	void refreshGoldPanel(float duration = 0.5f)
	{				
		List<string> states = new List<string>() {
			"main", "loading", "play", "pause", "clear", "gameover", "heroes", "upgrade", "store"
		};
		FadeMoveYEnableToWithStates(goldPanel, states, -20, 30, duration);
	}
	
	void refreshStatsPanel(float duration = 0.5f)
	{
		FadeMoveYEnableToWithState(statsPanel, "main", 0, 50, duration);
	}
	
	void refreshFeverPanel(float duration = 0.5f)
	{					
		List<string> states = new List<string>() {
			"play", "pause"
		};
		FadeMoveYEnableToWithStates(feverPanel, states, 38, -12, duration);
	}

	void refreshStoreButton(float duration)
	{				
		// Using the current Y for both positions means the button only fades and toggles, without
		// moving.
		float height = storeButton.anchoredPosition.y;		
		List<string> states = new List<string>() {
			"main", "clear", "gameover", "heroes", "upgrade"
		};		
		FadeMoveYEnableToWithStates(storeButton, states, height, height, duration);
	}
	
	void refreshStatusPanel(float duration = 0.5f)
	{	
		List<string> states = new List<string>() {
			"play", "pause", "clear", "gameover"
		};
		FadeMoveYEnableToWithStates(statusPanel, states, 25, -25, duration);
	}
	
	void refreshPausePanel()
	{
		// The panel's current Y is kept, so it only fades in pause.
		float positionY = pausePanel.anchoredPosition.y;
		FadeMoveYEnableToWithState(pausePanel, "pause", positionY, positionY, 0.5f);
	}
	
	void refreshTitles()
	{					
		ShowTitleAnimationWithStateOtherwiseHide(clearTitle, "clear");
		ShowTitleAnimationWithStateOtherwiseHide(gameOverTitle, "gameover");
	}

	void refreshPanels()
	{
		ActivateWithStateOtherwiseDeactivate(clearPanel, "clear", 0, 50, 0.5f);		
		ActivateWithStateOtherwiseDeactivate(gameOverPanel, "gameover", 0, 50, 0.5f);		
		ActivateWithStateOtherwiseDeactivate(heroesPanel, "heroes", 0, 50, 0.5f);		
		ActivateWithStateOtherwiseDeactivate(upgradePanel, "upgrade", 0, 50, 0.5f);		
		ActivateWithStateOtherwiseDeactivate(storePanel, "store", 0, 50, 0.5f);		
		ActivateWithStateOtherwiseDeactivate(settingsPanel, "settings", 0, 50, 0.5f);		
		ActivateWithStateOtherwiseDeactivate(languagesPanel, "languages", 0, 50, 0.5f);		
		ActivateWithStateOtherwiseDeactivate(creditPanel, "credit", 0, 50, 0.5f);		
		ActivateWithStateOtherwiseDeactivate(prologuePanel, "prologue", 0, 50, 0.5f);		
		ActivateWithStateOtherwiseDeactivate(loadingPanel, "loading", 0, 50, 0.5f);		
		// This panel uses its own small Y offsets, rather than the 0 and 50 used by the other
		// panels.
		ActivateWithStateOtherwiseDeactivate(currentStageSpecialPanel, "main", 2.04f, 1.84f, 0.5f);
	}

	public void RefreshIcons()
	{
		int index = DMSoundManager.EffectVolumeIndex;
		// The volume index is part of the sprite name. If no sprite is found for an index, the
		// icon is left as it was.
		Sprite sprite = Resources.Load<Sprite>("UI/Sprites/icon-sound-" + index);
		if (sprite) {
			EffectIcon.sprite = sprite;
		}
		index = DMSoundManager.MusicVolumeIndex;
		sprite = Resources.Load<Sprite>("UI/Sprites/icon-sound-" + index);
		if (sprite) {
			MusicIcon.sprite = sprite;
		}
	}
	#endregion	
	
	/********************************************************************************/
	#region Action
	/********************************************************************************/
	public void StopAll()
	{
		// This cancels any pending transition and any white flash. The white screen is hidden
		// directly because a stopped flash coroutine never reaches its own hide step.
		StopAllCoroutines();
		whiteScreen.gameObject.SetActive(false);
	}

	public void GoBack()
	{
		if (previousState != null) {
			GoStateWithTransition(previousState);
			previousState = null;
		}
	}

	public void GoState(string nextState)
	{ 
		StopAll();		
		// A zero delay skips the "transition" state and switches straight to the target.
		StartCoroutine(routineGoStateWithTransition(nextState, 0));
	}

	public void GoStateWithTransition(string nextState)
	{ 
		StopAll();			
		StartCoroutine(routineGoStateWithTransition(nextState, 0.5f));		
	}
	
	IEnumerator routineGoStateWithTransition(string nextState, float delay)
	{
		if (AvailableStates.Contains(nextState)) {
			switch (nextState) {
			case "store":
			case "languages":
			case "credit":
			case "prologue":
				// Overlay screens record where they were opened from so GoBack can return there.
				previousState = State;
				break;
			}
 
			if (nextState.Equals("main")) {
				// The stage is reset before main is shown, during the transition wait when there
				// is one.
				DMStage.Instance.Reset();
			}

			if (delay > 0) {
				State = "transition";
				yield return new WaitForSeconds(delay);
			}

			State = nextState;
		}
	}	
	
	public void DebugAddGold()
	{
		// Adds ulong.MaxValue, the largest possible amount.
		DMGameManager.Instance.AddGoldAmount(ulong.MaxValue);
	}
	
	public void DebugResetData()
	{
		DMGameManager.Instance.Reset();
	}
	#endregion	
	
	/********************************************************************************/
	#region ShowHide
	/********************************************************************************/
	public void FadeMoveYEnableTo(RectTransform rectTransform, float toAlpha, float toY, bool? enabled = null, float duration = 0.5f)
	{						
		DMAnimation.FadeTo(rectTransform, toAlpha, duration, this);
		DMAnimation.MoveToY(rectTransform, toY, duration, this, toAlpha == 1);
		// A null enabled leaves the element's enabled state as it is.
		if (enabled != null) {
			DMAnimation.EnableTo(rectTransform, enabled.Value);
		}		
	}
	
	public void FadeMoveYEnableToWithState(RectTransform rectTransform, string currentState, float enabledY = 0, float disabledY = 50, float duration = 0.5f)
	{		
		bool currentShow = State.Equals(currentState);
		FadeMoveYEnableTo(rectTransform, currentShow ? 1 : 0, currentShow ? enabledY : disabledY, currentShow, duration);
	}
	
	public void FadeMoveYEnableToWithStates(RectTransform rectTransform, List<string> states, float enabledY = 0, float disabledY = 50, float duration = 0.5f)
	{
		bool currentShow = false;
		foreach (string state in states) {
			// The comparison is exact and case-sensitive, and the first match ends the search.
			if (state.Equals(State)) {
				currentShow = true;
				break;
			}
		}
		FadeMoveYEnableTo(rectTransform, currentShow ? 1 : 0, currentShow ? enabledY : disabledY, currentShow, duration);
	}
	
	public void ActivateWithStateOtherwiseDeactivate(RectTransform rectTransform, string currentState, float enabledY = 0, float disabledY = 50, float duration = 0.5f)
	{
		bool currentShow = State.Equals(currentState);
		// A non-matching panel is deactivated at once, before its fade-out and move are started.
		rectTransform.gameObject.SetActive(currentShow);
		FadeMoveYEnableToWithState(rectTransform, currentState, enabledY, disabledY, duration);				
	}
	
	void resetTitles()
	{		
		clearTitle = DMResourceManager.Instance.FetchPath("Titles/Clear");
		gameOverTitle = DMResourceManager.Instance.FetchPath("Titles/GameOver");		
		clearTitle.SetActive(false);
		gameOverTitle.SetActive(false);		
	}
	
	public void ShowTitleAnimationWithStateOtherwiseHide(GameObject titleObject, string currentState)
	{
		bool currentShow = State.Equals(currentState); 
		if (currentShow) {
			titleObject.SetActive(true);
		} else {
			titleObject.SetActive(false);
		}
	}	
	#endregion	
	
	/********************************************************************************/
	#region Splash
	/********************************************************************************/
	void splash(Notification notification)
	{
		SplashWhiteScreen();
	}

	public void SplashWhiteScreen(float duration = 0.06f)
	{
		// Named StartCoroutine and StopCoroutine calls work as a pair, so a new splash cuts off a
		// running flash and restarts its timer.
		StopCoroutine("routineSplashWhiteScreen");
		StartCoroutine("routineSplashWhiteScreen", duration);
	}
	
	IEnumerator routineSplashWhiteScreen(float duration)
	{
		// The white screen shows for the duration, 0.06 seconds by default, and is then hidden.
		whiteScreen.gameObject.SetActive(true);
		yield return new WaitForSeconds(duration);
		whiteScreen.gameObject.SetActive(false);
	}
	#endregion
}
