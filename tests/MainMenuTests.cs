/*
 * Drives the main menu with hover, click and show commands. Hovering an area button enlarges it,
 * and clicking it lists only that area's scene cards, one of which loads its scene. The language
 * buttons retranslate the texts and mark the chosen button by its scale. A page address with lang
 * and scene query values chooses both at boot. A Back button in a game scene asks before leaving.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
    [Fact]
    public void AreaListsItsScenesAndACardLoadsOne()
    {
        var p = Program.Boot();
        p.Do("hover Space data");
        // After 0.3 s of hover the button has scaled to 1.1.
        p.Do("wait 0.3");
        Assert.Equal("(1.1, 1.1, 1.1)\n", p.Do("get Space data Transform.localScale"));
        p.Do("click Space data");
        var shown = p.Do("show");
        Assert.Contains("SceneCard(Clone)/Title: Kessler syndrome", shown);
        // A scene from a different area is not among the listed cards.
        Assert.DoesNotContain("Solar tracking", shown);
        p.Do("click SceneCard(Clone)");
        Assert.StartsWith("scene AsteroidsMenu", p.Do("show"));
    }

    [Fact]
    public void SelectionWithoutAreaReturnsToMainMenu()
    {
        var p = Program.Boot();
        // Activating ScenePanel directly, with no area chosen, must lead back to the main panel
        // within 0.1 s, with no exception and ScenePanel hidden again.
        Engine.SceneObjects.First(g => g.name == "ScenePanel").SetActive(true);
        Assert.Contains("MainPanel/Title: Main menu", p.Do("wait 0.1") + p.Do("show"));
        Assert.Equal(0, Engine.ExceptionCount);
        Assert.False(Engine.SceneObjects.First(g => g.name == "ScenePanel").activeSelf);
    }

    [Fact]
    public void LanguageButtonSwitchesTextsAndToggle()
    {
        var p = Program.Boot();
        p.Do("click Portuguese");
        p.Do("wait 0.2");
        Assert.Contains("MainPanel/Title: Menu principal", p.Do("show"));
        // The chosen language button stays at 1.1 and the other one returns to 1.
        Assert.Equal("(1.1, 1.1, 1.1)\n", p.Do("get Portuguese Transform.localScale"));
        Assert.Equal("(1, 1, 1)\n", p.Do("get English Transform.localScale"));
        p.Do("click English");
        Assert.Contains("Space data/Title: Space", p.Do("show"));
    }

    [Theory]
    [InlineData("?lang=pt&scene=asteroids", "scene AsteroidsMenu", "Menu principal")]
    [InlineData("?lang=xx&scene=nowhere", "scene MainMenu", "Main menu")]
    public void PageAddressSetsLanguageAndScene(string query, string scene, string title)
    {
        var p = Program.Boot("--url", "https://example.org/" + query);
        p.Do("wait 0.1");
        Assert.StartsWith(scene, p.Do("show"));
        // Returns to MainMenu to read the title in whatever language the address set.
        p.Do("scene MainMenu");
        Assert.Contains("MainPanel/Title: " + title, p.Do("show"));
    }

    // Without a scene in the address the menu stays, so its buttons were marked before the language came.
    [Fact]
    public void PageAddressLanguageIsTheMarkedButton()
    {
        var p = Program.Boot("--url", "https://example.org/?lang=pt");
        p.Do("wait 0.1");
        Assert.Equal("(1.1, 1.1, 1.1)\n", p.Do("get Portuguese Transform.localScale"));
        Assert.Equal("(1, 1, 1)\n", p.Do("get English Transform.localScale"));
    }

    [Fact]
    public void BackButtonAsksThenCancelsOrReturns()
    {
        var p = Program.Boot("ThermalComfort");
        p.Do("click Back");
        var shown = p.Do("show");
        Assert.Contains("Title: Leave the game?", shown);
        Assert.Contains("Message: If you go back", shown);
        // Decline closes the dialog and the scene stays, checked after 0.2 s.
        p.Do("click Decline");
        p.Do("wait 0.2");
        shown = p.Do("show");
        Assert.StartsWith("scene ThermalComfort", shown);
        Assert.DoesNotContain("Leave the game?", shown);
        p.Do("click Back");
        // The Footer/Confirm path selects the dialog's confirm button, which leads to MainMenu.
        p.Do("click Footer/Confirm");
        Assert.StartsWith("scene MainMenu", p.Do("show"));
    }
}
