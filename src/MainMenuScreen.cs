/*
 * Maps each menu button to a UI screen index: play 3, challenges 4, shop 6, options 1, credits 2.
 * Quit and Escape close the application.
 */
using UnityEngine;
using DG.Tweening;

public class MainMenuScreen : UIScreen
{    
    protected override void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnQuitBtn();
        }
    }

    public void OnPlayBtn()
    {        
        UISystem.Instance.SwitchToScreen(3, false);
    }    

    public void OnChallengesBtn()
    {
        UISystem.Instance.SwitchToScreen(4, false);
    }

    public void OnShopBtn()
    {
        UISystem.Instance.SwitchToScreen(6, false);
    }

    public void OnOptionsBtn()
    {
        UISystem.Instance.SwitchToScreen(1, false);
    }

    public void OnCreditsBtn()
    {
        UISystem.Instance.SwitchToScreen(2, false);
    }

    public void OnQuitBtn()
    {
        // Application.Quit has no effect in the Unity editor.
        Application.Quit();
    }
}
