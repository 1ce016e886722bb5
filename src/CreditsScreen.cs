/*
 * Switches to screen -1 through the UI system when back or Escape is pressed, and adds nothing
 * else.
 */
using UnityEngine;

public class CreditsScreen : UIScreen
{
    protected override void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackBtn();
        }
    }

    public void OnBackBtn()
    {
        UISystem.Instance.SwitchToScreen(-1, false);
    }
}
