/*
 * Lists challenge areas next to a sign-in toggle whose label follows the authentication state. A
 * sign-out or the result of a sign-in refreshes the areas group. Back or Escape first leaves a
 * selected area and returns to screen 4 only when none is selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class ChallengesScreen : UIScreen {

    public ChallengesAreasGroup MyAreasGroup;
    public Text SignInButton;

    protected override void Awake()
    {
        base.Awake();
    }

    public override void Refresh()
    {
        base.Refresh();
        MyAreasGroup.Refresh();
        if(GooglePlayServicesWrapper.Instance.Authenticated)
        {
            SignInButton.text = "Sign out";
        }
        else
        {
            SignInButton.text = "Sign in";
        }
    }

    protected override void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackBtn();
        }
    }

    public void OnSighInBtn()
    {        
        if (GooglePlayServicesWrapper.Instance.Authenticated)
        {
            GooglePlayServicesWrapper.Instance.SignOut();
            SignInButton.text = "Sign in";
            MyAreasGroup.Refresh();
        }
        else
        {
            // Shows "..." until SignInCallback replaces it with Sign out or Retry.
            SignInButton.text = "...";
            GooglePlayServicesWrapper.Instance.SignIn(SignInCallback);
        }        
    }

    public void SignInCallback(bool value)
    {
        if(value)
        {
            SignInButton.text = "Sign out";
        }
        else
        {
            SignInButton.text = "Retry";
        }
        MyAreasGroup.Refresh();
    }

    public void OnBackBtn()
    {
        if (MyAreasGroup.selectedArea == null)
        {
            UISystem.Instance.SwitchToScreen(4, false);
        }
        else
        {
            MyAreasGroup.Back();
        }
    }
}
