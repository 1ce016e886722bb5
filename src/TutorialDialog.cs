using UnityEngine;
using DG.Tweening;

public class TutorialDialog : UIDialog
{
    [HideInInspector] public float timeScale = 1;

    public override void Refresh()
    {
        base.Refresh();

        GameManager.Instance.Pause();

        //Stop the time!!
        Time.timeScale = 0;
    }

    /// <summary>
    /// Replaces the base Update entirely; Escape closes the dialog like the continue button.
    /// </summary>
    protected override void Update()
    {
        if (isShown && Input.GetKeyDown(KeyCode.Escape))
        {
            Hide(false);
        }
    }

    public void OnTweenerUpdate()
    {
        Time.timeScale = timeScale;
    }

    public void OnContinueBtn()
    {
        // Once hidden, a press during the fade-out closes nothing more.
        if (isShown) Hide(false);
    }

    public override void OnHide()
    {
        GameManager.Instance.Resume();

        //Smoothly bring the time scale back to normal
        DOTween.To(()=> Time.timeScale, x=> Time.timeScale = x, 1, 0.25f).SetEase(Ease.InCubic).SetUpdate(true);
    }
}
