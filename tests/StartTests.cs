/*
 * Launches the game through GameTest, drives the main menu, options and shared widgets with text
 * commands, and checks both the printed state and engine statics such as AudioListener.volume,
 * QualitySettings and Screen.width. Settings changed in one launch are read back after Relaunch,
 * which can take a setup action such as gyroscope support or a screen width. One test feeds the
 * README example into Program.Main through redirected console streams, the way a user would type
 * it at the prompt.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The start, the main menu, options and the menu's widgets (jobs 1-4, 7-10, 27).</summary>
public class StartTests : GameTest
{
    [Fact]
    public void StartFadesInTheMenuAndAppliesTheSave()
    {
        // Gyroscope support is needed here so that ControlModeIncrease responds; Back then saves
        // every change made on the options screen.
        Relaunch(() => SystemInfo.supportsGyroscope = true);
        Do("click OptionsBtn", "wait 1", "set SoundVolumeSlider 0.5", "set MusicVolumeSlider 0.8", "click ControlModeIncrease", "click BackBtn", "wait 1");

        Relaunch();
        Assert.Contains("Scene MainMenu, screen 0 MainMenuScreen", Show());
        Assert.False(UISystem.Instance.TransitionSpriteBlack.gameObject.activeSelf);
        // MusicVolume is compared to 4 decimal places and reads 0.4, half the 0.8 slider value set
        // before the relaunch.
        Assert.Equal(0.4f, GameManager.Instance.MusicVolume, 4);
        Assert.Equal(0.5f, AudioListener.volume);
        Assert.Equal(30, Application.targetFrameRate);
        // This relaunch does not set supportsGyroscope, and UseGyro reads 0 although gyro control
        // was chosen in the previous launch.
        Assert.Equal(0, Player.Instance.UseGyro);
    }

    [Fact]
    public void TheReadmeExampleRunsFromTheStart()
    {
        string readme = System.IO.File.ReadAllText(System.IO.Path.Combine(RepoRoot, "README.md"));
        // Takes the README text from "For example", then from the first four-space indent up to
        // the next "## " heading; lines are trimmed, blanks dropped, and "quit" is appended so
        // Main returns.
        string example = readme.Substring(readme.IndexOf("For example"));
        example = example.Substring(example.IndexOf("    ")).Split("\n## ")[0];
        string input = string.Join("\n", example.Split('\n').Select(l => l.Trim()).Where(l => l != "")) + "\nquit\n";
        // Main runs in-process, so the engine host is reset first and console input and output are
        // swapped for strings.
        EngineHost.Reset();
        var output = new System.IO.StringWriter();
        System.Console.SetIn(new System.IO.StringReader(input));
        System.Console.SetOut(output);
        Program.Main(new[] { "--screen", "2048x1536" });

        string printed = output.ToString();
        Assert.Contains("> click Level1", printed);
        Assert.Contains("TitleLabel: Level 1 Complete", printed);
        Assert.Contains("The game has quit.", printed);
        // The "--screen 2048x1536" argument is what sets the screen width checked here.
        Assert.Equal(2048, UnityEngine.Screen.width);
    }

    [Fact]
    public void TheStartAnswersItsOwnErrorsButNotTheGames()
    {
        // Unknown objects and bad wait arguments are answered with "Cannot do that", but an
        // exception thrown by game code, here selecting dot 9 in a row of 4, reaches the caller.
        Assert.Contains("Cannot do that", Do("click NoSuchBtn"));
        Assert.Contains("Cannot do that", Do("wait soon"));
        Assert.Throws<System.IndexOutOfRangeException>(() => Do("call DotRow Init 4 1", "call DotRow Select 9"));
    }

    [Fact]
    public void MenuButtonsOpenTheirScreensAndBackReturns()
    {
        // Each menu button opens its numbered screen, and Back or Escape returns to screen 0;
        // Escape on the main menu quits the game.
        Assert.Contains("screen 3 MapScreen", Do("click PlayBtn", "wait 1", "show"));
        Assert.Contains("screen 0 MainMenuScreen", Do("key Escape", "wait 1", "show"));
        Assert.Contains("screen 4 ChallengesIntro", Do("click ChallengesBtn", "wait 1", "show"));
        Assert.Contains("screen 0 MainMenuScreen", Do("click BackBtn", "wait 1", "show"));
        Assert.Contains("screen 6 ShopScreen", Do("click ShopBtn", "wait 1", "show"));
        Assert.Contains("screen 0 MainMenuScreen", Do("click BackBtn", "wait 1", "show"));
        Assert.Contains("screen 1 OptionsScreen", Do("click OptionsBtn", "wait 1", "show"));
        Assert.Contains("screen 0 MainMenuScreen", Do("key Escape", "wait 1", "show"));
        Assert.Contains("screen 2 CreditsScreen", Do("click CreditsBtn", "wait 1", "show"));
        Assert.Contains("screen 0 MainMenuScreen", Do("key Escape", "wait 1", "show"));

        Assert.Contains("The game has quit.", Do("key Escape"));
    }

    [Fact]
    public void OptionsApplyAreSavedOnBackAndReset()
    {
        Do("click OptionsBtn", "wait 1", "set SoundVolumeSlider 0.5", "click QualityDecrease", "set SensitivitySlider 0.2",
           "click BowDrawModeIncrease", "click ButtonLayoutIncrease");
        // The changes take effect at once, before Back saves them.
        Assert.Equal(0.5f, AudioListener.volume);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal(1, Player.Instance.ButtonMode);
        Do("click BackBtn", "wait 1");

        Relaunch();
        string options = Do("click OptionsBtn", "wait 1", "show");
        Assert.Contains("SoundVolumeSlider: 0.50", options);
        // QualityDecrease gives quality level 2, shown as Medium; Drag and Left are the options
        // after one Increase.
        Assert.Contains("QualityLabel: Medium", options);
        Assert.Contains("SensitivitySlider: 0.20", options);
        Assert.Contains("BowDrawModeLabel: Drag", options);
        Assert.Contains("ButtonLayoutLabel: Left", options);
        Assert.Equal(2, QualitySettings.GetQualityLevel());

        // Reset restores the defaults without Back: volume 1.00, High quality and the Tap draw
        // mode, with AudioListener.volume set back to 1.
        options = Do("click ResetBtn", "show");
        Assert.Contains("SoundVolumeSlider: 1.00", options);
        Assert.Contains("QualityLabel: High", options);
        Assert.Contains("BowDrawModeLabel: Tap", options);
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void ControlModeNeedsAGyroscopeAndDimsTouchSensitivity()
    {
        // Without a gyroscope the increase button is disabled.
        Assert.Contains("ControlModeIncrease(off)", Do("click OptionsBtn", "wait 1", "show"));
        Do("key Escape", "wait 1");

        Relaunch(() => SystemInfo.supportsGyroscope = true);
        Assert.True(Input.gyro.enabled);
        Do("click OptionsBtn", "wait 1", "click ControlModeIncrease");
        Assert.Equal(1, Player.Instance.UseGyro);
        // Gyro control dims the sensitivity group to 0.25 and disables the slider, so the set to
        // 0.9 is refused and 0.50 remains.
        Assert.Equal(0.25f, Find<CanvasGroup>("SensitivityGroup").alpha);
        Assert.Contains("SensitivitySlider(off): 0.50", Show());
        Assert.Contains("SensitivitySlider does not respond", Do("set SensitivitySlider 0.9"));

        Do("click BackBtn", "wait 1", "click OptionsBtn", "wait 1", "click ControlModeDecrease");
        Assert.Equal(1f, Find<CanvasGroup>("SensitivityGroup").alpha);
        Assert.Contains("SensitivitySlider: 0.90", Do("set SensitivitySlider 0.9", "show"));
        // Reset returns control to Touch and sensitivity to 0.50 even while gyro mode is chosen.
        string reset = Do("click ControlModeIncrease", "click ResetBtn", "show");
        Assert.Contains("ControlModeLabel: Touch", reset);
        Assert.Contains("SensitivitySlider: 0.50", reset);
    }

    [Fact]
    public void OptionSelectorStopsAtItsEndsAndReportsTheIndex()
    {
        Do("click OptionsBtn", "wait 1");
        var layout = Find<OptionSelector>("ButtonLayout");
        Assert.Contains("ButtonLayoutDecrease(off)", Show());

        // The layout starts at index 0 with Decrease disabled; calling Decrease directly still
        // leaves 0, and a second Increase leaves index 1 with only Decrease enabled.
        Do("call ButtonLayout Decrease");
        Assert.Equal(0, Player.Instance.ButtonLayout);
        Assert.Equal("Right", layout.OptionLabel.text);

        Do("click ButtonLayoutIncrease", "call ButtonLayout Increase");
        Assert.Equal(1, Player.Instance.ButtonLayout);
        Assert.Equal("Left", layout.OptionLabel.text);
        Assert.False(layout.IncreaseBtn.interactable);
        Assert.True(layout.DecreaseBtn.interactable);
    }

    [Fact]
    public void StatsFpsAndGyroLabelsShowTheirValues()
    {
        PlayerPrefs.SetInt("Money", 120);
        PlayerPrefs.SetInt("Gems", 7);
        PlayerPrefs.SetInt("XP", 3400);
        PlayerPrefs.Save();
        Relaunch(() => SystemInfo.supportsGyroscope = true);

        string menu = Do("wait 1", "show");
        Assert.Contains("MoneyLabel: 120", menu);
        Assert.Contains("GemsLabel: 7", menu);
        Assert.Contains("XPLabel: 3400", menu);
        // The FPS label matches the target frame rate of 30.
        Assert.Contains("FPSLabel: 30.00", menu);
        Assert.Contains("GyroLabel: Gyro: True", menu);
    }

    [Fact]
    public void AtlasesFollowTheScreenWidth()
    {
        // Atlases switch variant by width: the default launch uses HD, a width of 959 SD and 2048
        // UHD.
        Assert.Contains("MenuAtlas uses MenuAtlas_HD", Show());
        Relaunch(() => UnityEngine.Screen.width = 959);
        Assert.Contains("AreasAtlas uses AreasAtlas_SD", Show());
        Relaunch(() => UnityEngine.Screen.width = 2048);
        string shown = Show();
        Assert.Contains("FontLarge uses FontLarge_UHD", shown);
        Assert.Contains("MenuBackground uses MenuBackground_UHD", shown);
        Assert.Equal("2048", Find<UILabel>("ScreenWidth").text);
    }

    [Fact]
    public void StarAndDotRowsAreCentredAndColoured()
    {
        // Three stars sit 40 apart and four dots 20 apart, centred on 0; an asterisk marks each
        // starred or selected item, so Change 2 stars the first two and Select 3 moves the dot
        // mark to the last.
        Assert.Contains("StarRow: -40* 0* 40", Do("call StarRow Change 2", "show"));
        Assert.Contains("DotRow: -30 -10* 10 30", Do("call DotRow Init 4 1", "show"));
        Assert.Contains("DotRow: -30 -10 10 30*", Do("call DotRow Select 3", "show"));
    }

    [Fact]
    public void KeptObjectsAndOneGameManagerSurviveSceneLoads()
    {
        GameManager first = GameManager.Instance;
        PlayLevel(0);
        Assert.True(first);
        // Switching to the null scene comes back to L00; Escape and QuitBtn then return to the
        // map, and the first GameManager is still the only one.
        UISystem.Instance.SwitchToScene(null);
        Assert.Contains("Scene L00, screen 0", Do("wait 2", "show"));
        Do("key Escape", "wait 1", "click QuitBtn", "wait 2");

        Assert.Contains("screen 3 MapScreen", Show());
        Assert.Same(first, GameManager.Instance);
        Assert.Single(Object.FindObjectsOfType<GameManager>());
        Assert.Equal(2, EngineHost.AllObjects.Count(g => g.name == "Persistent"));
    }

    [Fact]
    public void RestartGameResetsProgressButKeepsSettings()
    {
        PlayLevel(0);
        // Completing level 0 opens Location1; the sound volume is changed afterwards to check that
        // RestartGame keeps it.
        Shoot(2, 3);
        Do("click QuitBtn", "wait 2");
        Player.Instance.ChangeSoundVolume(0.3f);
        Assert.Equal(1, Player.Instance.Locations[1]);

        Do("call GameManager RestartGame");
        Relaunch();
        // After RestartGame and a relaunch, progress and stars are 0 while the 0.3 sound volume
        // remains.
        Assert.Equal(0, Player.Instance.Locations[1]);
        Assert.Equal(0, Player.Instance.GetTotalStars());
        Assert.Equal(0.3f, Player.Instance.SoundVolume);

        Assert.Contains("The game has quit.", Do("call GameManager Quit"));
    }
}
