/*
 * Pauses a round. Refresh pauses the game and eases time to zero after a short delay, and continue
 * or Escape resumes it and eases time back to 1. Retry and quit take the challenge path when
 * Player.LevelOrChallenge is false and the level path otherwise, and both reset time scale to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PauseScreen : UIScreen
{
    [HideInInspector]
    public float timeScale = 1;

    public override void Refresh()
    {
        base.Refresh();        
        GameManager.Instance.Pause();        
        DOTween.To(() => Time.timeScale, x => Time.timeScale = x, 0, 0.25f).
        SetEase(Ease.OutCubic).SetUpdate(true).SetDelay(0.25f).SetId("FREEZE");
    }
    
    protected override void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnContinueBtn();
        }
    }

    public void OnContinueBtn()
    {
        GameManager.Instance.Resume();

        // Stops a freeze tween that is still running, which would otherwise fight the tween back
        // to 1 over Time.timeScale.
        DOTween.Kill("FREEZE");
        DOTween.To(() => Time.timeScale, x => Time.timeScale = x, 1, 0.25f).
            SetEase(Ease.InCubic).SetUpdate(true);

        UISystem.Instance.SwitchToScreen(0, false);
    }

    public void OnRetryBtn()
    {
        if (!Player.Instance.LevelOrChallenge)
        {
            GameManager.Instance.LoadChallenge(-1, 1);
        }
        else
        {
            GameManager.Instance.LoadLevel(-1, 1);
        }
        UISystem.Instance.SwitchToScene(Application.loadedLevelName, false);
        Time.timeScale = 1;
    }

    public void OnOptionsBtn()
    {
        UISystem.Instance.SwitchToScreen(2, false);
    }

    public void OnQuitBtn()
    {
        if (!Player.Instance.LevelOrChallenge)
        {
            GameManager.Instance.QuitChallenge(1);
            // Quitting passes a different screen to the main menu scene: 5 after a challenge, 3
            // after a level.
            UISystem.Instance.SwitchToScene("MainMenu", 5, false);
        }
        else
        {
            GameManager.Instance.QuitLevel(1);
            UISystem.Instance.SwitchToScene("MainMenu", 3, false);           
        }
        Time.timeScale = 1;        
    }
}
