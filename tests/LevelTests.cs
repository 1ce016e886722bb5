/*
 * Plays levels through GameTest's command helpers and checks the camera, crosshair, ammo labels,
 * saved PlayerPrefs and printed screen states. Most tests enter a level directly with Enter, which
 * skips the menus and the tutorial. They then drive touch drags, Shoot presses of set lengths and
 * waits, and read exact angles, fields of view and scores. The results tie numbers together: 320
 * px of drag turns the view 22.5 degrees at the default sensitivity, and a 1.5 s draw narrows the
 * field of view from 60 to 40.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Playing a level: the game screen, aiming, the bow, arrows, round end and pause (jobs 11-16, 18-20).</summary>
public class LevelTests : GameTest
{
    /// <summary>
    /// The main camera's transform, whose local rotation is the aim that the joystick and gyroscope
    /// tests read.
    /// </summary>
    static Transform View { get { return Camera.main.transform; } }

    [Fact]
    public void GameScreenShowsTheLevelAndItsTutorialOnce()
    {
        // On the first entry to a level the tutorial is shown, and a second later time is frozen
        // (time scale 0) until Continue.
        string level = Do("click PlayBtn", "wait 1", "click Area1", "wait 1", "click Level1", "wait 2", "show");
        Assert.Contains("LevelLabel: Level 1", level);
        Assert.Contains("Ammo1Label: 5/5", level);
        Assert.Contains("TutorialText", level);
        Assert.Contains("time scale 0.00", Do("wait 1", "show"));

        Assert.Contains("time scale 1.00", Do("click ContinueBtn", "wait 1", "show"));
        // A retry starts L00 again without the tutorial, which is shown only once.
        level = Do("click PauseBtn", "wait 1", "click RetryBtn", "wait 2", "show");
        Assert.Contains("Scene L00, screen 0 GameScreen, time scale 1.00", level);
        Assert.DoesNotContain("TutorialText", level);
    }

    [Fact]
    public void JoystickTurnsTheViewBySensitivityAndZoomNarrowsIt()
    {
        Enter("L00");
        // A 320 px drag right from the screen centre, held 0.3 s, turns the view 22.5 degrees. The
        // turn stays after the touch ends.
        Do("touch 640 360", "drag 320 0", "wait 0.3");
        Assert.Equal(22.5f, View.localEulerAngles.y, 1);
        Do("untouch", "wait 0.3");
        Assert.Equal(22.5f, View.localEulerAngles.y, 1);

        // Zoom narrows the view to 30 degrees, and drawing while zoomed narrows it to 20.
        // Releasing and waiting 2 s returns it to 30.
        Assert.Contains("field of view 30.0", Do("click ZoomBtn", "wait 1.5", "show"));
        Assert.Contains("field of view 20.0", Do("press ShootBtn", "wait 1.5", "show"));
        Assert.Contains("field of view 30.0", Do("release ShootBtn", "wait 2", "show"));

        // Sensitivity 1 doubles the turn, so the same 320 px drag now gives 45 degrees.
        Player.Instance.ChangeTouchSensitivity(1f);
        Enter("L00");
        Do("touch 640 360", "drag 320 0", "wait 0.3");
        Assert.Equal(45f, View.localEulerAngles.y, 1);
        Assert.Contains("Scene MainMenu", Do("call MainCamera Restart", "wait 1", "show"));
    }

    [Fact]
    public void GyroscopeAimsWhenChosenAndPresent()
    {
        // The hook runs before Boot, so the relaunched game sees a device with a gyroscope.
        Relaunch(() => SystemInfo.supportsGyroscope = true);
        Player.Instance.ChangeUseGyro(1);
        Enter("L00");
        Assert.Equal(Quaternion.identity, View.localRotation);
        // A gyro reading of 60 on x gives a 30 degree pitch. The joystick drag sent alongside
        // leaves yaw at 0, because the joystick look is disabled.
        Do("gyro 60 0 0", "touch 640 360", "drag 320 0", "wait 0.2");
        Assert.Equal(30f, View.localEulerAngles.x, 1);
        Assert.Equal(0f, View.localEulerAngles.y, 1);
        Assert.False(View.GetComponent<CameraJoystickLook>().enabled);
    }

    [Fact]
    public void HoldingShootDrawsAndReleasingShoots()
    {
        Enter("L00");
        Crosshair crosshair = Object.FindObjectOfType<Crosshair>();
        AnimationState narrowing = crosshair.GetComponent<Animation>()["Scale"];
        // At rest the crosshair is almost transparent. After a 1.5 s draw it is nearly opaque, the
        // field of view has narrowed from 60 to 40, and the scale animation is at 0.83 of its
        // length.
        Assert.Equal(0.025f, crosshair.color.a, 3);
        Do("press ShootBtn", "wait 1.5");
        Assert.Equal(40f, Camera.main.fieldOfView, 1);
        Assert.Equal(0.95f, crosshair.color.a, 2);
        Assert.Equal(0.83f, narrowing.normalizedTime, 2);

        string shot = Do("release ShootBtn", "wait 0.1", "show");
        Assert.Contains("Ammo1Label: 4/5", shot);
        Assert.Contains("arrow at", shot);
    }

    [Fact]
    public void EarlyReleaseOrCancelKeepsTheArrow()
    {
        Enter("L00");
        // A release after only 0.2 s looses no arrow.
        Assert.Contains("Ammo1Label: 5/5", Do("press ShootBtn", "wait 0.2", "release ShootBtn", "wait 1", "show"));

        Do("press ShootBtn", "wait 1");
        Assert.True(Find<UnityEngine.UI.Button>("CancelBtn").interactable);
        // Cancel ends the draw, so the later release shoots nothing and the field of view returns
        // to 60.
        string after = Do("click CancelBtn", "wait 0.5", "release ShootBtn", "wait 1.5", "show");
        Assert.Contains("Ammo1Label: 5/5", after);
        Assert.DoesNotContain("arrow at", after);
        Assert.Equal(60f, Camera.main.fieldOfView, 1);
    }

    [Fact]
    public void HoldingPastTheHoldTimeTiresTheDraw()
    {
        Enter("L00");
        Do("press ShootBtn", "wait 1.5");
        Assert.Equal(40f, Camera.main.fieldOfView, 1);
        // Holding for 10 s in all tires the draw, and the field of view widens back from 40 to 48.
        Do("wait 8.5");
        Assert.Equal(48f, Camera.main.fieldOfView, 1);
    }

    [Fact]
    public void WithNoArrowLeftShootDoesNotDrawAndTheAmmoLabelTurnsRedUntilRelease()
    {
        Enter("L00");
        Do("touch 640 360", "drag 0 240", "wait 0.3", "untouch");
        // Spends every arrow of the round (ROUND_AMMO, 5 by the label), each with a 0.6 s draw.
        for (int i = 0; i < Player.ROUND_AMMO; i++) Shoot(0.6f, 1.5f);
        var ammo = Find<UnityEngine.UI.Text>("Ammo1Label");
        Assert.Equal("0/5", ammo.text);
        Assert.Contains("arrow at", Show());

        // With 0/5, pressing Shoot only turns the ammo label red and does not narrow the view.
        // Releasing turns it white, and the failed screen follows 2 s later.
        Do("press ShootBtn", "wait 0.6");
        Assert.Equal(Color.red, ammo.color);
        Assert.Equal(60f, Camera.main.fieldOfView, 1);
        Do("release ShootBtn", "wait 0.6");
        Assert.Equal(Color.white, ammo.color);
        Assert.Equal("0/5", ammo.text);
        Assert.Contains("RoundFailedScreen", Do("wait 2", "show"));
    }

    [Fact]
    public void DragModeDrawsByTheSliderAndSpringsBack()
    {
        // Draw mode 1 replaces ShootBtn with ReleaseSlider.
        Player.Instance.ChangeBowDrawMode(1);
        Enter("L00");
        Assert.False(GameObject.Find("ShootBtn"));
        // At 0.1 the slider does not draw. Released at 0.2 it looses no arrow and springs back to
        // 0.
        Do("press ReleaseSlider", "set ReleaseSlider 0.1", "wait 1");
        Assert.Equal(60f, Camera.main.fieldOfView, 1);
        Assert.Contains("Ammo2Label: 5/5", Do("set ReleaseSlider 0.2", "wait 1", "release ReleaseSlider", "wait 1", "show"));
        Assert.Equal(0f, Find<UnityEngine.UI.Slider>("ReleaseSlider").value);

        // A full pull for 2 s narrows the view below 41. Six more seconds tire it to 48, and
        // releasing then spends an arrow.
        Do("wait 1", "press ReleaseSlider", "set ReleaseSlider 1", "wait 2");
        Assert.True(Camera.main.fieldOfView < 41f);
        Do("wait 6");
        Assert.Equal(48f, Camera.main.fieldOfView, 0);
        Assert.Contains("Ammo2Label: 4/5", Do("release ReleaseSlider", "wait 0.3", "show"));
        Assert.Equal(0f, Find<UnityEngine.UI.Slider>("ReleaseSlider").value);
    }

    [Fact]
    public void SecondArrowSwapsMidAnimationAndHomesOnTheAimTarget()
    {
        Enter("L00");
        // A tap on Shoot during the swap leaves it running.
        Do("click ChangeBtn", "wait 0.8", "press ShootBtn", "release ShootBtn");
        // At 0.8 s the plain arrow is still in hand. The Shoot tap did not interrupt the swap, and
        // 0.4 s later the homing arrow has replaced it.
        Assert.True(GameObject.Find("ArrowInHand"));
        Do("wait 0.4");
        Assert.True(GameObject.Find("HomingArrowInHand"));
        Assert.False(GameObject.Find("ArrowInHand"));

        Do("wait 1", "touch 640 360", "drag 0 40", "wait 0.3", "untouch");
        Shoot(1f, 1f);
        // The homing shot leaves the primary ammo count at 5/5.
        Assert.Contains("Ammo1Label: 5/5", Show());

        // Aimed at the target's lower edge, where a plain arrow would drop below it.
        Do("touch 640 360", "drag 0 -70", "wait 0.3", "untouch", "press ShootBtn", "wait 1");
        // While drawing, the trajectory has picked an aim target, and the homing arrow reaches it
        // for 500 points.
        Assert.NotNull(Object.FindObjectOfType<Trajectory>().AimTarget);
        Do("release ShootBtn", "wait 1");
        Assert.Equal(500, Player.Instance.RoundScore);
    }

    [Fact]
    public void ArrowsFallAlongTheirPathAndStickWhereTheyHit()
    {
        Enter("L00");
        Do("press ShootBtn", "wait 1.5", "release ShootBtn", "wait 0.2");
        Transform arrow = Object.FindObjectOfType<Projectile>().transform;
        // After 0.2 s of flight the arrow is about 10 units ahead and has already dropped below
        // the height it was fired from.
        Assert.InRange(arrow.position.z, 9.5f, 10.5f);
        Assert.InRange(arrow.position.y, -0.4f, -0.1f);

        Do("wait 1");
        // After landing, the arrow is parented under the Bullseye object and stops moving.
        Assert.StartsWith("Bullseye", arrow.parent.name);
        Vector3 stuck = arrow.position;
        Do("wait 1");
        Assert.Equal(stuck, arrow.position);
    }

    [Fact]
    public void CompletedLevelShowsStarsSavesAndGoesOn()
    {
        Enter("L00");
        Shoot(2f, 1f);
        // The complete screen is not shown at once. It appears within the next 1.5 s.
        Assert.Contains("screen 0 GameScreen", Show());
        string done = Do("wait 1.5", "show");
        Assert.Contains("screen 3 RoundCompleteScreen", done);
        Assert.Contains("TitleLabel: Level 1 Complete", done);
        Assert.Contains("BestStars: <color=grey>\uF005</color><color=grey>", done);
        Assert.Contains("Stars: <color=orange>\uF005</color><color=orange>\uF005</color><color=orange>", done);
        // Completing L00 saves Location1 as 1 and Stars0 as 3, which the three orange stars match.
        Assert.Equal(1, PlayerPrefs.GetInt("Location1"));
        Assert.Equal(3, PlayerPrefs.GetInt("Stars0"));

        Do("click RetryBtn", "wait 2");
        Shoot(2f, 3f);
        Assert.Contains("Scene L00, screen 3", Show());
        Assert.Contains("BestStars: <color=orange>\uF005</color><color=orange>\uF005</color><color=orange>", Show());
        // Continue from the complete screen loads the next level, L01.
        Assert.Contains("Scene L01, screen 0", Do("click ContinueBtn", "wait 2", "show"));

        Do("click ContinueBtn", "wait 1");
        Enter("L09");
        Shoot(2f, 3f);
        // L09 is the last level of area 1, since PlayLevel uses id / 10 + 1 for the area.
        // Continuing returns to the map, and Locations[10] stays 0.
        Assert.Contains("Scene MainMenu, screen 3 MapScreen", Do("click ContinueBtn", "wait 2", "show"));
        Assert.Equal(0, Player.Instance.Locations[10]);
    }

    [Fact]
    public void FailedLevelOffersRetrySkipAndQuit()
    {
        Enter("L00");
        MissEveryArrow();
        string failed = Do("wait 1", "show");
        Assert.Contains("screen 4 RoundFailedScreen", failed);
        Assert.Contains("TitleLabel: Level 1 Failed", failed);
        // At L00 Skip is disabled, because the next level is not unlocked.
        Assert.Contains("SkipBtn(off)", failed);
        Assert.Contains("Scene L00, screen 0", Do("click RetryBtn", "wait 2", "show"));

        Player.Instance.UnlockLevel(5);
        Enter("L03");
        MissEveryArrow();
        // After UnlockLevel(5), Skip from a failed L03 loads L04 and saves Location4 as 1.
        Assert.Contains("Scene L04, screen 0", Do("wait 1", "click SkipBtn", "wait 2", "show"));
        Assert.Equal(1, PlayerPrefs.GetInt("Location4"));

        Do("click ContinueBtn", "wait 1");
        MissEveryArrow();
        Assert.Contains("Scene MainMenu, screen 3 MapScreen", Do("wait 1", "click QuitBtn", "wait 2", "show"));
    }

    [Fact]
    public void PauseFreezesTimeAndOffersItsScreens()
    {
        Enter("L00");
        // Pausing freezes time at scale 0 and sets IsPaused. Continue restores scale 1, even when
        // clicked only 0.3 s after pausing.
        Assert.Contains("screen 1 PauseScreen, time scale 0.00", Do("click PauseBtn", "wait 1", "show"));
        Assert.True(GameManager.Instance.IsPaused);
        Assert.Contains("screen 0 GameScreen, time scale 1.00", Do("click ContinueBtn", "wait 1", "show"));
        Assert.Contains("screen 0 GameScreen, time scale 1.00", Do("click PauseBtn", "wait 0.3", "click ContinueBtn", "wait 1", "show"));
        Assert.Contains("screen 1 PauseScreen", Do("key Escape", "wait 0.3", "show"));

        // Options and Briefing keep time frozen, and Back from each returns to the pause screen.
        Assert.Contains("screen 2 OptionsScreen, time scale 0.00", Do("click OptionsBtn", "wait 1", "show"));
        Assert.Contains("screen 1 PauseScreen", Do("click BackBtn", "wait 1", "show"));
        Assert.Contains("screen 5 BriefingScreen, time scale 0.00", Do("click BriefingBtn", "wait 1", "show"));
        Assert.Contains("screen 1 PauseScreen", Do("click BackBtn", "wait 1", "show"));

        Assert.Contains("Scene L00, screen 0 GameScreen, time scale 1.00", Do("click RetryBtn", "wait 2", "show"));
        Assert.Contains("Scene MainMenu, screen 3 MapScreen, time scale 1.00", Do("key Escape", "wait 0.3", "click QuitBtn", "wait 2", "show"));
    }

    [Fact]
    public void RetryOnTheGameScreenStartsTheLevelAgainWithFullAmmo()
    {
        Enter("L00");
        // A 0.6 s draw spends an arrow, and a retry restores the full 5/5.
        Assert.Contains("Ammo1Label: 4/5", Shoot(0.6f) + Show());
        string again = Do("click RetryBtn", "wait 2", "show");
        Assert.Contains("Scene L00, screen 0 GameScreen", again);
        Assert.Contains("Ammo1Label: 5/5", again);
    }
}
