/*
 * Hovers, clicks and leaves the solution spots of the HeatIsland scene and checks their visuals,
 * colliders and the temperature readout. Get turns each "path member" string into a get command
 * and returns the outputs that Run joins.
 */
using Host;
using Xunit;

public class HeatIslandTests
{
    static string Get(Program p, params string[] gets) => p.Run(System.Array.ConvertAll(gets, g => "get " + g));

    [Fact]
    public void HoverPreviewsTheVisualsAndLeavingTakesThePreviewAway()
    {
        var p = Program.Boot("HeatIsland");
        // Hovering previews the shrub at scale 0.1. Moving to another spot hides it and starts
        // that spot's mask at 0.025 wide, and leaving hides that visual.
        p.Run("hover RainGardens", "wait 0.5");
        Assert.Equal("True\n(0.1, 0.1, 0.1)\n", Get(p, "RainGardens/Shrub GameObject.activeSelf", "RainGardens/Shrub Transform.localScale"));
        p.Run("hover GreenRoofs", "wait 0.5");
        Assert.Equal("False\n(0, 0, 0)\n(0.025, 1, 1)\n", Get(p, "RainGardens/Shrub GameObject.activeSelf", "RainGardens/Shrub Transform.localScale", "GreenRoofs/Visual/Mask Transform.localScale"));
        p.Run("leave GreenRoofs", "wait 0.5");
        Assert.Equal("False\n", Get(p, "GreenRoofs/Visual GameObject.activeSelf"));
    }

    [Fact]
    public void ClickShowsTheVisualsBlocksTheColliderAndSetsTheTemperature()
    {
        var p = Program.Boot("HeatIsland");
        // A click turns off the spot's collider while its visuals play and turns it on again
        // within a second. One active solution reads 34ºC with the slider at 0.875.
        p.Run("click RainGardens", "wait 0.3");
        Assert.Equal("False\nTrue\n", Get(p, "RainGardens BoxCollider2D.enabled", "RainGardens/Shrub GreenShrubVisuals.IsShowing"));
        Assert.Contains("Temperature: 34ºC", p.Do("show"));
        Assert.Equal("0.875\n", Get(p, "Thermometer Slider.value"));
        p.Do("wait 1");
        Assert.Equal("True\n", Get(p, "RainGardens BoxCollider2D.enabled"));
        p.Run("leave RainGardens", "wait 0.5");
        Assert.Equal("(1, 1, 1)\n", Get(p, "RainGardens/Shrub Transform.localScale"));
        // The second solution reads 33ºC once its visuals finish; clicking RainGardens again turns
        // it off and the reading goes back to 34ºC.
        p.Do("click GreenRoofs");
        Assert.Contains("Temperature: 34ºC", p.Do("show"));
        p.Do("wait 1");
        Assert.Equal("(1, 1, 1)\n", Get(p, "GreenRoofs/Visual/Mask Transform.localScale"));
        Assert.Contains("Temperature: 33ºC", p.Do("show"));
        p.Run("click RainGardens", "wait 1");
        Assert.Equal("False\n", Get(p, "RainGardens/Shrub GreenShrubVisuals.IsShowing"));
        Assert.Contains("Temperature: 34ºC", p.Do("show"));
        Assert.Equal(0, UnityEngine.Engine.ExceptionCount);
    }

    [Fact]
    public void ASpotTurnedOffAndOnFreesItsColliderAfterAClick()
    {
        var p = Program.Boot("HeatIsland");
        var spot = System.Linq.Enumerable.First(UnityEngine.Engine.SceneObjects, g => g.name == "RainGardens");
        // Turning the spot off and on before the click must not stop its collider from coming
        // back.
        spot.SetActive(false);
        spot.SetActive(true);
        p.Run("click RainGardens", "wait 1");
        Assert.Equal("True\n", Get(p, "RainGardens BoxCollider2D.enabled"));
    }

    [Fact]
    public void ASolutionCountsOnce()
    {
        var p = Program.Boot("HeatIsland");
        // Two clicks on UrbanForests around one on RainGardens must leave exactly one active
        // solution and the one-solution reading.
        p.Run("click UrbanForests", "click RainGardens", "wait 1", "click UrbanForests", "wait 1");
        Assert.Contains("Temperature: 34ºC", p.Do("show"));
        Assert.Equal("1\n", Get(p, "TemperatureManager TemperatureManager._numberOfActiveSolutions"));
    }
}
