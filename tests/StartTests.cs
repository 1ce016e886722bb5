using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartShowsTheMainMenuOnceTheCoverHasFaded()
    {
        string shown = Show();
        Assert.Contains("Scene MainMenu, screen 0 MainMenuScreen", shown);
        Assert.False(GameObject.Find("UISystem").GetComponent<UISystem>().TransitionSpriteBlack.gameObject.activeSelf);
    }
}
