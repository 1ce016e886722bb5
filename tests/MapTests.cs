/*
 * Checks the map and saved level progress by seeding PlayerPrefs with SaveStars, relaunching, and
 * clicking from the main menu to the map through Do and Show. The last test calls Player's level
 * methods directly, without the map, to check how stars and unlocks are kept.
 */
using UnityEngine;
using Xunit;

/// <summary>The map, its level buttons and the saved progress (jobs 5, 6, 18 and 19's progress).</summary>
public class MapTests : GameTest
{
    /// <summary>
    /// Sets Location&lt;i&gt; to 1 and Stars&lt;i&gt; to the i-th argument from index 0, so
    /// SaveStars(3, 3, 3, 1) opens levels 0 to 3 with 10 stars in all; Save writes them out before
    /// the next Relaunch.
    /// </summary>
    static void SaveStars(params int[] stars)
    {
        for (int i = 0; i < stars.Length; i++)
        {
            PlayerPrefs.SetInt("Location" + i, 1);
            PlayerPrefs.SetInt("Stars" + i, stars[i]);
        }
        PlayerPrefs.Save();
    }

    [Fact]
    public void AnAreaUnlocksItselfWhenTheStarsReachItsThreshold()
    {
        SaveStars(3, 3, 3, 1);
        Relaunch();

        // At 0.5 s the save already holds Location10 = 1 while Area2 still shows as locked; the
        // lock drops only after a further 1.5 s, and a relaunch keeps the save.
        string map = Do("click PlayBtn", "wait 0.5", "show");
        Assert.Contains("Stars: 10 <color=orange>\uF005</color> / 30", map);
        Assert.Contains("Area2 is locked", map);
        Assert.Contains("Collect 25", map);
        Assert.Equal(1, Player.Instance.Locations[10]);

        map = Do("wait 1.5", "show");
        Assert.DoesNotContain("Area2 is locked", map);
        Assert.Contains("Area3 is locked", map);
        Assert.Contains("Area3 does not respond", Do("click Area3"));
        Assert.DoesNotContain("does not respond", Do("click Area2"));
        Relaunch();
        Assert.Equal(1, Player.Instance.Locations[10]);
    }

    [Fact]
    public void UnlockButtonOpensEveryAreaUpToIt()
    {
        Do("click PlayBtn", "wait 1", "click Unlock3", "wait 2");
        Assert.Equal(1, Player.Instance.Locations[10]);
        Assert.Equal(1, Player.Instance.Locations[20]);
        Assert.DoesNotContain("is locked", Show());

        Relaunch();
        // Integer division: 2 means the highest open level after relaunch lies between 20 and 29.
        Assert.Equal(2, Player.Instance.HighestLevelNumber / 10);
    }

    [Fact]
    public void AreaExpandsToItsLevelsAndBackContractsIt()
    {
        Do("click PlayBtn", "wait 1", "click Area1", "wait 1");
        string levels = Show();
        Assert.Contains("Level10", levels);
        Assert.DoesNotContain("Area2", levels);
        Assert.Same(Find<AreaUI>("Area1"), Find<MapScreen>("MapScreen").myAreasGroup.selectedArea);

        string areas = Do("click BackBtn", "wait 1.5", "show");
        Assert.Contains("screen 3 MapScreen", areas);
        Assert.Contains("Area2", areas);
        Assert.DoesNotContain("Level10", areas);
        Assert.Contains("screen 0 MainMenuScreen", Do("click BackBtn", "wait 1", "show"));
    }

    [Fact]
    public void LevelButtonsShowStarsAndOnlyOpenLevelsLoad()
    {
        SaveStars(2, 0);
        Relaunch();
        string levels = Do("click PlayBtn", "wait 1", "click Area1", "wait 1", "show");
        // Stars0 = 2 shows two orange marks and one grey; Location1 opens Level2, while the
        // unsaved third level stays locked.
        Assert.Contains("Stars: <color=orange>\uF005</color><color=orange>\uF005</color><color=grey>\uF005</color>", levels);
        Assert.Contains("Number: 2", levels);
        Assert.Contains("Level3 is locked", levels);

        Assert.Contains("Scene MainMenu", Do("click Level3", "wait 2", "show"));
        // Button numbers run one above the level index: Level2 loads scene L01 and sets
        // LevelNumber 1.
        Assert.Contains("Scene L01", Do("click Level2", "wait 2", "show"));
        Assert.Equal(1, Player.Instance.LevelNumber);
    }

    [Fact]
    public void CompletingKeepsTheBestStarsAndStopsAtTheAreaEnd()
    {
        var player = Player.Instance;
        player.LoadLevel(9);
        player.PrepareForRound();
        player.SpendAmmo();
        // One arrow spent gives 2 stars, none gives 3 and three give 1, yet GetStars(9) keeps the
        // best, 3; finishing level 9 leaves Location10 at 0.
        Assert.Equal(2, player.CompleteLevel());
        Assert.Equal(0, player.Locations[10]);

        player.PrepareForRound();
        Assert.Equal(3, player.CompleteLevel());
        player.PrepareForRound();
        for (int i = 0; i < 3; i++) player.SpendAmmo();
        Assert.Equal(1, player.CompleteLevel());
        Assert.Equal(3, player.PreRoundStars);
        Assert.Equal(3, player.GetStars(9));
        Assert.Equal(3, player.GetStarsForArea(0));
        Assert.Equal(0, player.GetStarsForArea(1));

        // Skipping level 29 opens nothing, as HighestLevelNumber ends at 5; skipping level 4 opens
        // level 5 and leaves level 4 with 0 stars.
        player.LoadLevel(29);
        player.SkipLevel();
        player.LoadLevel(4);
        player.SkipLevel();
        Assert.Equal(1, player.Locations[5]);
        Assert.Equal(0, player.GetStars(4));
        Assert.Equal(5, player.HighestLevelNumber);
    }
}
