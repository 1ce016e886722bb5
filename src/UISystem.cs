/*
 * Runs one scene's panels and the fades between scenes. Start hides every panel, fades in from
 * black and instantly opens the starting panel. SwitchToScreen cross-fades panels; SwitchToScene
 * fades to black and loads a scene, passing its starting panel id through a static field. Two
 * flags drop requests made while a change of the same kind runs, and the cross-fade and overlay
 * tweens use unscaled time so they play while Time.timeScale is 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class UISystem : MonoBehaviour {

	#region UISystem Instance
	private static UISystem instance = null;
	public static UISystem Instance {
		// Each scene's UISystem overwrites instance in Awake, so it refers to the latest one; the
		// getter builds a bare one only when none is set.
		get {
			if (instance == null) {
				var go = new GameObject("UISystem");
				instance = go.AddComponent<UISystem>();
			}
			return instance;
		}
	}
	public void OnApplicationQuit() {
		instance = null;
	}
	#endregion
	/// <summary>
	/// Static so it survives Application.LoadLevel: SwitchToScene writes it and the new scene's
	/// SceneFadeIn reads it; -1 means that scene's startScreen.
	/// </summary>
	private static int nextSceneStartingScreenId = -1;

	// Variables
	public CanvasGroup TransitionSpriteBlack;
	private string nextSceneId;
	private string lastSceneId;
	public Image Background0, Background1;
	public int startScreen;
	public CanvasGroup[] screens;
	private CanvasGroup curScreen;
	private int curScreenId = -1, nextScreenId = -1, lastScreenId = -1;
	
	// STates
	private bool sceneChangeInProgress;
	private bool screenChangeInProgress;

	// MonoBehaviour
	void Awake () {
		instance = this;
		lastSceneId = Application.loadedLevelName;
	}

	// Use this for initialization
	void Start () 
	{
		foreach (CanvasGroup screen in screens) {
			screen.gameObject.SetActive(false);
		}
		StartCoroutine(SceneFadeIn());
	}

	#region Screen
	public void SwitchToScreen(int id, bool instant = false) 
	{
		if (screenChangeInProgress) return;
		screenChangeInProgress = true;

		nextScreenId = id;
		// -1 returns to lastScreenId, below -1 becomes 0, and ids past the end clamp: with 4
		// screens, 9 becomes 3.
		if (nextScreenId == -1) {
			nextScreenId = lastScreenId;
		}
		else if (nextScreenId <= -2) {
			nextScreenId = 0;
		}
		else if (nextScreenId > screens.Length - 1) {
			nextScreenId = screens.Length - 1;
		}
		if (!instant) {
			ChangeScreens();
		}
		else // instant
		{
			var nextScreen = screens[nextScreenId];
			var nextUIScreen = nextScreen.GetComponent<UIScreen>(); 
			if (curScreen) {
				var curUIScreen = curScreen.GetComponent<UIScreen>();
				curUIScreen.Hide(instant: true, nextScreen: nextUIScreen);
				curScreen.alpha = 0;
				curScreen.gameObject.SetActive(false);
			}
			lastScreenId = curScreenId;
			curScreenId = nextScreenId;
			if (curScreenId >= 0) {
				curScreen = nextScreen;
				curScreen.alpha = 1;
				curScreen.gameObject.SetActive(true);
				nextUIScreen.Refresh();
				nextUIScreen.Show(instant: true);

				// Background
				if (Background1 != null) {
					// Background1 fades in when entering a usesBacgkround panel from one without,
					// or on the first panel; it fades out in the reverse cases.
					if ((lastScreenId >= 0 && nextUIScreen.usesBacgkround && !screens[lastScreenId].GetComponent<UIScreen>().usesBacgkround) || (lastScreenId < 0 && nextUIScreen.usesBacgkround)) {
						Background1.DOFade(1, 0.25f).SetEase(Ease.OutCubic);
					}
					else if ((lastScreenId >= 0 && !nextUIScreen.usesBacgkround && screens[lastScreenId].GetComponent<UIScreen>().usesBacgkround) || (lastScreenId < 0 && !nextUIScreen.usesBacgkround)) {
						Background1.DOFade(0, 0.25f).SetEase(Ease.OutCubic);
					}
				}
			}
			screenChangeInProgress = false;
		}
	}

	void ChangeScreens()
	{
		if (nextScreenId < 0) {
			nextScreenId = 0;
		}
		else if (nextScreenId > screens.Length - 1) {
			nextScreenId = screens.Length - 1;
		}

		// Needs curScreen set, which the instant switch from SceneFadeIn provides.
		var curUIScreen = curScreen.GetComponent<UIScreen>();
		var nextScreen = screens[nextScreenId];
		var nextUIScreen = nextScreen.GetComponent<UIScreen>();
		curUIScreen.Hide(nextScreen: nextUIScreen);

		// The old panel fades out in 0.15s while the next fades in over 0.25s, so both show
		// briefly; ids are committed once the fade-out ends.
		DOTween.To(()=>curScreen.alpha, x=>curScreen.alpha = x, 0, 0.15f).SetEase(Ease.OutCubic).SetUpdate(true).OnComplete(OnScreenFadeOutComplete).SetId("UISYSTEM");
		if (Background1 != null && curUIScreen.usesBacgkround && !nextUIScreen.usesBacgkround) {
			if (Background0 != null) Background0.gameObject.SetActive(true);
			Background1.DOFade(0, 0.15f).SetEase(Ease.OutCubic).SetUpdate(true);
		}

		nextScreen.alpha = 0;
		nextScreen.gameObject.SetActive(true);
		nextUIScreen.Refresh();
		nextUIScreen.Show();
		DOTween.To(()=>nextScreen.alpha, x=>nextScreen.alpha = x, 1, 0.25f).SetEase(Ease.InCubic).SetUpdate(true);
		if (Background1 != null && nextUIScreen.usesBacgkround && !curUIScreen.usesBacgkround) {
			Background1.gameObject.SetActive(true);
			Background1.DOFade(1, 0.25f).SetEase(Ease.OutCubic).SetUpdate(true);
		}
	}

	/// <summary>
	/// Runs at 0.15s, before the incoming fade ends, so a new switch may start while that fade
	/// still plays.
	/// </summary>
	void OnScreenFadeOutComplete() {
		// A switch to the screen already shown faded it in again, so it stays on.
		if (curScreenId != nextScreenId) curScreen.gameObject.SetActive(false);
		lastScreenId = curScreenId;
		curScreenId = nextScreenId;
		if (curScreenId >= 0) {
			curScreen = screens[curScreenId];
		}

		screenChangeInProgress = false;
		// Turns off the background the new panel does not use: Background0 if it uses one, else
		// Background1.
		if (curScreen.GetComponent<UIScreen>().usesBacgkround) {
			if (Background0 != null) Background0.gameObject.SetActive(false);
		}
		else {
			if (Background1 != null) Background1.gameObject.SetActive(false);
		}
	}
	#endregion

	#region Scene
	public void SwitchToScene(string sceneId, bool instant = false)
	{
		if (sceneChangeInProgress) return;
		nextSceneId = sceneId;
		nextSceneStartingScreenId = -1;
		// Null scene name reloads lastSceneId, the scene this UISystem belongs to.
		if (nextSceneId == null) {
			nextSceneId = lastSceneId;
		}
		SceneFadeOut(instant);
	}

	/// <summary>
	/// Calls like SwitchToScene("MainMenu", 3) bind here, so 3 is the panel opened in the new
	/// scene, not the instant flag.
	/// </summary>
	public void SwitchToScene(string sceneId, int screenId, bool instant = false) {
		if (sceneChangeInProgress) return;
		nextSceneId = sceneId;
		nextSceneStartingScreenId = screenId;
		if (nextSceneId == null) {
			nextSceneId = lastSceneId;
		}
		SceneFadeOut(instant);
	}

	IEnumerator SceneFadeIn(bool instant = false)
	{
		sceneChangeInProgress = true;
		if (!instant) {
			TransitionSpriteBlack.gameObject.SetActive(true);
			TransitionSpriteBlack.alpha = 1;
			yield return new WaitForSeconds(0.1f);
			DOTween.To(()=>TransitionSpriteBlack.alpha, x=>TransitionSpriteBlack.alpha = x, 0, 0.5f).SetEase(Ease.InCubic).SetUpdate(true).OnComplete(OnSceneFadeInComplete).SetId("UISYSTEM");
		}
		else {
			yield return new WaitForSeconds(0.1f);
			TransitionSpriteBlack.alpha = 0;
			OnSceneFadeInComplete();
		}
		// Runs right after the fade tween starts, not when it ends, so the starting panel appears
		// under the fading overlay.
		if (screens.Length > 0) {
			SwitchToScreen(nextSceneStartingScreenId >= 0 ? nextSceneStartingScreenId : startScreen, true);
		}
	}

	void OnSceneFadeInComplete() {
		TransitionSpriteBlack.gameObject.SetActive(false);
		sceneChangeInProgress = false;
	}

	void SceneFadeOut(bool instant = false) {
		sceneChangeInProgress = true;
		// A result or pause screen left at once must not freeze time after the exit restored it.
		DOTween.Kill("FREEZE");
		if (curScreen) {
			// A null next screen makes Hide drop the ad banner.
			curScreen.GetComponent<UIScreen>().Hide(instant, nextScreen: null);
		}
		if (!instant) {
			TransitionSpriteBlack.gameObject.SetActive(true);
			DOTween.To(()=>TransitionSpriteBlack.alpha, x=>TransitionSpriteBlack.alpha = x, 1, 0.5f).SetEase(Ease.OutCubic).SetUpdate(true).OnComplete(OnSceneFadeOutComplete).SetId("UISYSTEM");
		}
		else {
			TransitionSpriteBlack.alpha = 1;
			OnSceneFadeOutComplete();
		}
	}

	void OnSceneFadeOutComplete() {
		Application.LoadLevel(nextSceneId);
		sceneChangeInProgress = false;
	}
	#endregion
	

	void OnDestroy() {
		// Kills the UISYSTEM-tagged tweens, the outgoing-panel and overlay fades, so their setters
		// and callbacks do not touch this object after destruction.
		DOTween.Kill("UISYSTEM");
	}
}
