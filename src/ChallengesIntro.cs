/*
 * Offers sign-in before the challenge list. Refresh and OnSignIn set the status text, the sign-in
 * label and its offset from the current authentication state. Sign-in is asynchronous, so OnSignIn
 * shows a waiting message and SignInCallback finishes the job, moving to screen 5 on success or
 * offering a retry. Skip goes to screen 5 without signing in, and back or Escape returns to screen
 * 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengesIntro : UIScreen
{
    public Text StatusLabel;
    public Text SignInLabel;

    public override void Refresh()
    {
        base.Refresh();
        
        if(GooglePlayServicesWrapper.Instance.Authenticated)
        {
            StatusLabel.text = "You are signed-in";
            StatusLabel.gameObject.SetActive(true);
            // The sign-in label moves 15 units down whenever the status line is visible and
            // returns to zero when it is hidden.
            SignInLabel.rectTransform.anchoredPosition = Vector2.zero + Vector2.down * 15;
            SignInLabel.text = "Sign-out";
        }
        else
        {            
            StatusLabel.gameObject.SetActive(false);
            SignInLabel.rectTransform.anchoredPosition = Vector2.zero;
            SignInLabel.text = "Sign-in";
        }
    }

    protected override void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackBtn();
        }
    }

    public void OnSkipBtn()
    {
        UISystem.Instance.SwitchToScreen(5, false);
    }

    public void OnSignIn()
    {        
        if (!GooglePlayServicesWrapper.Instance.Authenticated)
        {
            StatusLabel.text = "Please wait...";
            StatusLabel.gameObject.SetActive(true);
            SignInLabel.rectTransform.anchoredPosition = Vector2.zero + Vector2.down * 15;
            GooglePlayServicesWrapper.Instance.SignIn(SignInCallback);
        }
        else
        {
            GooglePlayServicesWrapper.Instance.SignOut();
            StatusLabel.gameObject.SetActive(false);
            SignInLabel.rectTransform.anchoredPosition = Vector2.zero;
            SignInLabel.text = "Sign-in";
        }        
    }

    public void SignInCallback(bool value)
    {        
        if (value)
        {
            StatusLabel.text = "You are signed-in";
            SignInLabel.text = "Sign-out";
            UISystem.Instance.SwitchToScreen(5, false);
        }
        else
        {
            // On failure the screen stays put with the status line shown, and since the state is
            // still signed out, pressing the label calls SignIn again.
            StatusLabel.text = "Signing-in failed";
            SignInLabel.text = "Retry";
        }
    }

    public void OnBackBtn()
    {
        UISystem.Instance.SwitchToScreen(0, false);
    }
}
