/*
 * Fills in the lost-level panel and routes Retry, Skip and Quit. It follows the won-level panel's
 * pattern but passes 3 where that one passes 2 to GameManager. Skip calls SkipLevel before loading
 * the level after it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RoundFailedScreen : UIScreen {

	// Variables
	[HideInInspector]
	public float timeScale = 1;

	// UI
	public Text TitleLabel;
	public Button SkipBtn;

	#region UIScreen
	public override void Refresh () {
		base.Refresh ();

		DOTween.To(()=>Time.timeScale, x=>Time.timeScale = x, 0, 0.25f).SetEase(Ease.OutQuad).SetDelay(0.25f).SetUpdate(true).SetId("FREEZE");

		TitleLabel.text = "Level " + (Player.Instance.LevelNumber+1).ToString() + " Failed";

		// Skip is disabled when LevelNumber equals HighestLevelNumber; OnSkipBtn still sends that
		// case to the main menu.
		if (Player.Instance.LevelNumber == Player.Instance.HighestLevelNumber) {
			SkipBtn.interactable = false;
		}
		else {
			SkipBtn.interactable = true;
		}
	}

	/// <summary>
	/// Copies the timeScale field into Time.timeScale when called; Refresh's FREEZE tween writes
	/// Time.timeScale directly instead.
	/// </summary>
	public void OnTweenerUpdate() {
		Time.timeScale = timeScale;
	}

	#endregion

	#region Buttons
	public void OnRetryBtn() {
		if (AdMob.Instance != null && AdMob.Instance.ShowInterstitial(DelayedRetryLevel)) {
			// let's wait
		}
		else {
			DelayedRetryLevel();
		}
	}

	void DelayedRetryLevel() {
		GameManager.Instance.LoadLevel(-1, 3);
		UISystem.Instance.SwitchToScene(Application.loadedLevelName);
		Time.timeScale = 1;
	}

	public void OnSkipBtn() {
		if (Player.Instance.LevelNumber == Player.Instance.HighestLevelNumber || Player.Instance.LevelNumber % Player.LEVELS_PER_AREA == Player.LEVELS_PER_AREA - 1) {
			UISystem.Instance.SwitchToScene("MainMenu", 3);
			Time.timeScale = 1;
		}
		else {
			if (AdMob.Instance != null && AdMob.Instance.ShowInterstitial(DelayedSkipLevel)) {
				// let's wait
			}
			else {
				DelayedSkipLevel();
			}
		}
	}

	void DelayedSkipLevel() {
		// SkipLevel runs before LoadLevel, and the scene name is read after both, so it reflects
		// the LevelNumber they leave.
		GameManager.Instance.SkipLevel();
		GameManager.Instance.LoadLevel(1, 3);
		UISystem.Instance.SwitchToScene("L" + Player.Instance.LevelNumber.ToString("00"));
		Time.timeScale = 1;
	}

	public void OnQuitBtn() {
		GameManager.Instance.QuitLevel(3);
		UISystem.Instance.SwitchToScene("MainMenu", 3);
		Time.timeScale = 1;
	}

	#endregion
}
