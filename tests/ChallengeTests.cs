/*
 * Drives the game through typed commands using GameTest's Do, Shoot and Show, then checks the
 * printed text and the state of the Player, GooglePlayServicesWrapper and AdMob singletons. The
 * constructor in GameTest relaunches the game, so every test starts with no save and no sign-in.
 * Menus are walked by clicking named buttons and waiting. Scores are read from
 * Player.Instance.RoundScore rather than written as fixed numbers. ShootUntilOver spends the rest
 * of a challenge's arrows, and after AimAway it ends the round with no further hits.
 */
using UnityEngine;
using Xunit;

/// <summary>Challenges, sign-in, leaderboards, analytics and ads (jobs 21-26).</summary>
public class ChallengeTests : GameTest
{
    /// <summary>
    /// Shoots with short 0.6 s draws until the printed state shows ChallengeCompleteScreen. The
    /// loop stops after 12 shots, so a screen that never appears makes the caller's assertions fail
    /// instead of looping forever. Only the shots' own output is collected, plus one last show
    /// taken after a further second.
    /// </summary>
    static string ShootUntilOver()
    {
        string printed = "";
        for (int i = 0; i < 12 && !Show().Contains("ChallengeCompleteScreen"); i++) printed += Shoot(0.6f, 1.6f);
        return printed + Do("wait 1", "show");
    }

    [Fact]
    public void SignInAndOutFromTheIntroAndTheList()
    {
        Do("click ChallengesBtn", "wait 1");
        // The second click arrives while the first sign-in is still pending, so the test expects
        // the wait message and a refusal of the repeated call.
        string waiting = Do("click SignInBtn", "click SignInBtn", "show");
        Assert.Contains("StatusLabel: Please wait...", waiting);
        Assert.Contains("Ignoring repeated call", waiting);

        // A second later the pending sign-in has finished and the test expects the challenge list,
        // screen 5, with the button offering sign-out.
        string list = Do("wait 1", "show");
        Assert.True(GooglePlayServicesWrapper.Instance.Authenticated);
        Assert.Contains("screen 5 ChallengesScreen", list);
        Assert.Contains("SignInLabel: Sign out", list);
        // Signing out turns the label back and disables Leaderboard1. Signing in again shows "..."
        // while pending, and half a second later the leaderboard button is active again.
        Assert.Contains("SignInLabel: Sign in", Do("click SignInBtn", "show"));
        Assert.False(GooglePlayServicesWrapper.Instance.Authenticated);
        Assert.Contains("Leaderboard1(off)", Do("click Challenge1", "wait 1", "show"));
        Assert.Contains("SignInLabel: ...", Do("click SignInBtn", "show"));
        Assert.Contains("SignInLabel: Sign out", Do("wait 0.5", "show"));
        Assert.DoesNotContain("Leaderboard1(off)", Show());

        // Two Back clicks return to the intro. Its button text is "Sign-in", with a hyphen, unlike
        // the list's "Sign in".
        string intro = Do("click BackBtn", "wait 1", "click BackBtn", "wait 1", "show");
        Assert.Contains("screen 4 ChallengesIntro", intro);
        Assert.Contains("StatusLabel: You are signed-in", intro);
        Assert.Contains("SignInLabel: Sign-in", Do("click SignInBtn", "show"));
        // Signed in after Skip: the answer's switch to the list keeps the list shown.
        string skipped = Do("click SignInBtn", "click SkipBtn", "wait 1", "show");
        Assert.Contains("screen 5 ChallengesScreen", skipped);
        Assert.Contains("SignInLabel: Sign out", skipped);
    }

    [Fact]
    public void ChallengeCardExpandsToPlayAndLeaderboard()
    {
        // Skip opens the list without signing in.
        Do("click ChallengesBtn", "wait 1", "click SkipBtn", "wait 1");
        // Play2 belongs to the expanded card, so it cannot be clicked before the card is opened.
        Assert.Contains("Play2 does not respond", Do("click Play2"));
        // The card's place in the list is recorded so that, after Back, the card can be checked to
        // have returned to the same spot.
        Vector3 slot = GameObject.Find("Challenge2").transform.position;
        string card = Do("click Challenge2", "wait 1", "click Challenge2", "wait 1", "show");
        Assert.Contains("Play2", card);
        Assert.DoesNotContain("Challenge1", card);
        Assert.Contains("Challenge1 does not respond", Do("click Challenge1"));
        string list = Do("click BackBtn", "wait 1", "show");
        Assert.Contains("Challenge1", list);
        Assert.DoesNotContain("Play2", list);
        Assert.Equal(slot, GameObject.Find("Challenge2").transform.position);

        // Challenge 2 loads scene C01, because scene ids are 0-based. LevelNumber -1 and
        // LevelOrChallenge false are what the test expects during a challenge round.
        string playing = Do("click Challenge2", "wait 1", "click Play2", "wait 2", "show");
        Assert.Contains("Scene C01", playing);
        Assert.Contains("LevelLabel: Challenge 2", playing);
        Assert.Contains("TutorialText", playing);
        Assert.Equal(-1, Player.Instance.LevelNumber);
        Assert.False(Player.Instance.LevelOrChallenge);
    }

    [Fact]
    public void ChallengeCountsHitsAndScoreAndEndsWithTheArrows()
    {
        // Signs in first so that the finished challenge's score reaches the leaderboard checked
        // below.
        Do("click ChallengesBtn", "wait 1", "click SignInBtn", "wait 1.5", "click Challenge1", "wait 1", "click Play1", "wait 2", "click ContinueBtn", "wait 1");
        Assert.Contains("HitsLabel: Hits: 0", Show());
        // A full 2 s draw from the starting aim scores one hit.
        Shoot(2f, 1f);
        string hit = Show();
        Assert.Contains("HitsLabel: Hits: 1", hit);
        int score = Player.Instance.RoundScore;
        Assert.Contains("ScoreLabel: " + score, hit);

        // The view is turned away so every remaining arrow misses, leaving Hits at 1 and the score
        // unchanged.
        AimAway();
        string over = ShootUntilOver();
        Assert.Contains("screen 3 ChallengeCompleteScreen", over);
        Assert.Contains("HitsLabel: Hits: <color=orange>1</color>", over);
        Assert.Contains("ScoreLabel: <color=orange>" + score + "</color>", over);
        // Carriage returns are stripped so the "\n" in the expected text also matches output with
        // Windows line endings.
        Assert.Contains("Leaderboard challenge_1:\n  1. Player " + score, Do("click LeaderboardsBtn").Replace("\r", ""));

        Assert.Contains("Scene C00, screen 0", Do("click RetryBtn", "wait 2", "show"));
        // Escape opens the pause screen, and Quit returns to the main menu on the challenge list
        // (screen 5) rather than the map.
        Assert.Contains("Scene MainMenu, screen 5 ChallengesScreen", Do("key Escape", "wait 1", "click QuitBtn", "wait 2", "show"));
    }

    [Fact]
    public void RetryOnTheChallengeScreenStartsItAgainWithFullAmmo()
    {
        // Loads the challenge straight through GameManager, skipping the menus.
        Enter("C01");
        // A 0.6 s draw is enough to loose an arrow. The shot's output and a fresh show are joined
        // so the ammo label is read after the shot.
        Assert.Contains("Ammo1Label: 4/5", Shoot(0.6f) + Show());
        string again = Do("click RetryBtn", "wait 2", "show");
        Assert.Contains("Analytics: Start Challenge C01", again);
        Assert.Contains("Scene C01, screen 0 ChallengeGameScreen", again);
        Assert.Contains("Ammo1Label: 5/5", again);
    }

    [Fact]
    public void TheChallengeScreensVolumeBarSetsTheSoundVolume()
    {
        Enter("C00");
        // The slider value is printed with two decimals, and AudioListener.volume is compared to
        // three decimal places.
        Assert.Contains("volume 0.30", Do("set VolumeBar 0.3", "show"));
        Assert.Equal(0.3f, AudioListener.volume, 3);
    }

    [Fact]
    public void LeaderboardShowsOnlyWhenSignedIn()
    {
        Do("click ChallengesBtn", "wait 1", "click SkipBtn", "wait 1", "click Challenge1", "wait 1");
        // Signed out after Skip, so the leaderboard button ignores the click.
        Assert.Contains("Leaderboard1 does not respond", Do("click Leaderboard1"));
        Assert.Contains("Leaderboard challenge_1:\n  no scores yet", Do("click SignInBtn", "wait 0.5", "click Leaderboard1").Replace("\r", ""));

        // Scores posted straight to the wrapper. The challenge_2 score then shows under
        // Leaderboard2, so button N reads board challenge_N.
        GooglePlayServicesWrapper.Instance.PostToLeaderboard(500, "challenge_1");
        GooglePlayServicesWrapper.Instance.PostToLeaderboard(200, "challenge_2");
        Assert.Contains("Leaderboard challenge_2:\n  1. Player 200", Do("click BackBtn", "wait 1", "click Challenge2", "wait 1", "click Leaderboard2").Replace("\r", ""));
    }

    [Fact]
    public void ProgressionEventsMarkEveryRoundsStartAndEnd()
    {
        string events = Do("click PlayBtn", "wait 1", "click Area1", "wait 1", "click Level1", "wait 2", "click ContinueBtn");
        Assert.Contains("Analytics: Start Level L00", events);
        // A full draw held for 3 s after release completes L00, and the event carries score 3.
        Assert.Contains("Analytics: Complete Level L00 score 3", Shoot(2f, 3f));
        Assert.Contains("Analytics: Start Level L01", Do("click ContinueBtn", "wait 2", "click ContinueBtn", "wait 1"));

        // Unlocking the next level makes Skip usable on the failed screen.
        // FailedLevelOffersRetrySkipAndQuit shows it disabled at L00 without such an unlock.
        Player.Instance.UnlockLevel(2);
        Assert.Contains("Analytics: Fail Level L01", MissEveryArrow() + Do("wait 1"));
        // Skipping a failed level is reported as an Undefined progression event for that level.
        Assert.Contains("Analytics: Undefined Level L01", Do("click SkipBtn", "wait 2"));

        Do("click ContinueBtn", "wait 1");
        Assert.Contains("Analytics: Start Challenge C00", Do("key Escape", "wait 1", "click QuitBtn", "wait 2", "click BackBtn", "wait 1", "click ChallengesBtn", "wait 1", "click SkipBtn", "wait 1", "click Challenge1", "wait 1", "click Play1", "wait 2", "click ContinueBtn", "wait 1"));
        AimAway();
        string over = ShootUntilOver();
        // A challenge that ends because its arrows ran out is reported as a Fail with the round's
        // score.
        Assert.Contains("Analytics: Fail Challenge C00 score " + Player.Instance.RoundScore, over);
    }

    [Fact]
    public void NoInterstitialIsReadyAndBannersFollowTheirScreens()
    {
        // No banner shows on the main screen at launch. One appears on the screen that PlayBtn
        // opens, and Back hides it again.
        Assert.False(AdMob.Instance.BannerShown);
        Do("click PlayBtn", "wait 1");
        Assert.True(AdMob.Instance.BannerShown);
        Do("click BackBtn", "wait 1");
        Assert.False(AdMob.Instance.BannerShown);

        // Starting a level tries an interstitial first, finds none ready, and the level still
        // loads two seconds later with no banner.
        string loading = Do("click PlayBtn", "wait 1", "click Area1", "wait 1", "click Level1");
        Assert.Contains("Ads: no interstitial ready", loading);
        Assert.Contains("Scene L00", Do("wait 2", "show"));
        Assert.False(AdMob.Instance.BannerShown);
        Do("click ContinueBtn", "wait 1");
        Shoot(2f, 3f);
        // The banner returns on the round-complete screen, and leaving it with Continue hides the
        // banner again.
        Assert.True(AdMob.Instance.BannerShown);
        Assert.Contains("Ads: no interstitial ready", Do("click ContinueBtn", "wait 2"));
        Assert.False(AdMob.Instance.BannerShown);
    }
}
