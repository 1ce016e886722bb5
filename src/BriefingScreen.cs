/*
 * Pauses the game and sets time scale to zero on Refresh; back or Escape resumes it, eases time
 * back to 1 and switches to screen 1.
 */
using UnityEngine;
using DG.Tweening;

public class BriefingScreen : UIScreen
{
    [HideInInspector]
    public float timeScale = 1;

    public override void Refresh()
    {
        base.Refresh();        
        GameManager.Instance.Pause();
        Time.timeScale = 0;
    }

    protected override void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackBtn();
        }
    }

    public void OnBackBtn()
    {
        GameManager.Instance.Resume();

        // SetUpdate(true) runs this tween on unscaled time, because scaled time is zero here.
        DOTween.To(() => Time.timeScale, x => Time.timeScale = x, 1, 0.25f).
            SetEase(Ease.InCubic).SetUpdate(true);

        UISystem.Instance.SwitchToScreen(1, false);
    }
}
