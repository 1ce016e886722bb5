/*
 * Fills in the won-level panel and routes its buttons. Refresh eases game time to a stop and draws
 * the title and two three-star rows: stars held before the round and stars earned in it. Each
 * button leaves through UISystem for the main menu or a level scene, then sets Time.timeScale back
 * to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RoundCompleteScreen : UIScreen {

	// Variables
	[HideInInspector]
	public float timeScale = 1;

	// UI
	public Text BestStarsCounter, StarsCounter;
	public Text TitleLabel;

	#region UIScreen
	public override void Refresh() {
		base.Refresh();

		// SetUpdate(true) runs this tween on unscaled time, otherwise it would slow itself as it
		// lowers timeScale; the FREEZE id lets UISystem kill it on scene exit.
		DOTween.To(()=>Time.timeScale, x=>Time.timeScale = x, 0, 0.25f).SetEase(Ease.OutQuad).SetDelay(0.25f).SetUpdate(true).SetId("FREEZE");

		// LevelNumber counts from 0, so LevelNumber 0 shows "Level 1 Complete".
		TitleLabel.text = "Level " + (Player.Instance.LevelNumber+1).ToString() + " Complete";

		int starsGot = Player.Instance.PreRoundStars;
		string starsText = string.Empty;
		// Always three glyphs: starsGot 2 gives orange, orange, grey; 0 or less gives all grey, 3
		// or more all orange.
		for (int i = 0; i < 3 ; i++) {
			if (i < starsGot) {
				starsText += "<color=orange>\uF005</color>"; // big star
			}
			else {
				starsText += "<color=grey>\uF005</color>"; // big star
			}
		}
		BestStarsCounter.text = starsText;

		starsGot = Player.Instance.RoundStars;
		starsText = string.Empty;
		for (int i = 0; i < 3 ; i++) {
			if (i < starsGot) {
				starsText += "<color=orange>\uF005</color>"; // big star
			}
			else {
				starsText += "<color=grey>\uF005</color>"; // big star
			}
		}
		StarsCounter.text = starsText;

	}

	#endregion

	#region Buttons
	public void OnContinueBtn() {
		// Goes to the menu at HighestLevelNumber or the last level of an area, e.g. levels 9 and
		// 19 if LEVELS_PER_AREA were 10.
		if (Player.Instance.LevelNumber == Player.Instance.HighestLevelNumber || Player.Instance.LevelNumber % Player.LEVELS_PER_AREA == Player.LEVELS_PER_AREA - 1) {
			UISystem.Instance.SwitchToScene("MainMenu", 3);
			Time.timeScale = 1;
		}
		else {
			// When ShowInterstitial returns true, loading is left to the callback it was given;
			// otherwise it runs now.
			if (AdMob.Instance != null && AdMob.Instance.ShowInterstitial(DelayedLoadLevel)) {
				// let's wait
			}
			else {
				DelayedLoadLevel();
			}
		}
	}

	void DelayedLoadLevel() {
		GameManager.Instance.LoadLevel(1, 2);
		// Read after LoadLevel runs; LevelNumber 7 gives scene L07.
		UISystem.Instance.SwitchToScene("L" + Player.Instance.LevelNumber.ToString("00"));
		Time.timeScale = 1;
	}

	public void OnRetryBtn() {
		if (AdMob.Instance != null && AdMob.Instance.ShowInterstitial(DelayedRetryLevel)) {
			// let's wait
		}
		else {
			DelayedRetryLevel();
		}
	}

	void DelayedRetryLevel() {
		GameManager.Instance.LoadLevel(-1, 2);
		UISystem.Instance.SwitchToScene(Application.loadedLevelName);
		Time.timeScale = 1;
	}

	public void OnQuitBtn() {
		GameManager.Instance.QuitLevel(2);
		UISystem.Instance.SwitchToScene("MainMenu", 3);
		Time.timeScale = 1;
	}

	#endregion
}
