/*
 * Shows the result of a finished challenge round. Refresh fills the hit and score labels from the
 * player, posts the score to a leaderboard and eases time to a halt. Retry and quit hand the next
 * scene to the UI system and then restore normal time. Retry first tries an interstitial ad, which
 * then triggers the reload.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChallengeCompleteScreen : UIScreen
{
    [HideInInspector]
    public float timeScale = 1;

    public Text TargetHitsLabel;
    public Text ScoreLabel;
    public CanvasGroup LeaderboardsWidget;
    public Button LeaderboardsBtn;

    public override void Refresh()
    {
        base.Refresh();

        // The tween waits 0.25 s and runs on unscaled time, so easing time to zero does not slow
        // itself down; the FREEZE id lets DOTween.Kill("FREEZE") stop it, as the pause screen
        // does.
        DOTween.To(() => Time.timeScale, x => Time.timeScale = x, 0, 0.25f).
            SetEase(Ease.OutCubic).SetUpdate(true).SetDelay(0.25f).SetId("FREEZE");

        int kills = Player.Instance.RoundKills;
        TargetHitsLabel.text = "Hits: <color=orange>" + kills + "</color>";

        int score = Player.Instance.RoundScore;
        ScoreLabel.text = "<color=orange>" + score + "</color>";

        GooglePlayServicesWrapper.Instance.PostToLeaderboard(score,
            GooglePlayServicesWrapper.Instance.leaderboardId);

        // The leaderboard button works only while signed in.
        if (GooglePlayServicesWrapper.Instance.Authenticated)
        {
            LeaderboardsBtn.interactable = true;
        }
        else
        {
            LeaderboardsBtn.interactable = false;
        }
    }

    public void OnRetryBtn()
    {
        if(AdMob.Instance != null)
        {
            // When ShowInterstitial returns true, the retry is left to the callback passed to it;
            // on false, or with no ad instance, it runs at once.
            if(AdMob.Instance.ShowInterstitial(DelayedRetryLevel))
            {

            }
            else
            {
                DelayedRetryLevel();
            }
        }
        else
        {
            DelayedRetryLevel();
        }
    }

    void DelayedRetryLevel()
    {
        GameManager.Instance.LoadChallenge(-1, 2);
        UISystem.Instance.SwitchToScene(Application.loadedLevelName, false);
        Time.timeScale = 1;
    }

    public void OnLeaderboards()
    {        
        GooglePlayServicesWrapper.Instance.ShowLeaderboard();
    }

    public void OnQuitBtn()
    {
        GameManager.Instance.QuitChallenge(2);
        UISystem.Instance.SwitchToScene("MainMenu", 5, false);
        Time.timeScale = 1;
    }        
}
