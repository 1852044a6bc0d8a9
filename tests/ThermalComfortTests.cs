/*
 * Moves the comfort slider and checks which of six objects are shown, as a string of 1s and 0s in
 * Heater, Scarf, Plant, OpenWindow, Fan, Sun order. It also checks the handle's colour and icon.
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ThermalComfortTests
{
    static GameObject O(string name) => Engine.SceneObjects.First(g => g.name == name);

    static string Shown() => string.Concat(new[] { "Heater", "Scarf", "Plant", "OpenWindow", "Fan", "Sun" }.Select(n => O(n).activeSelf ? "1" : "0"));

    static string Handle(Program p) => p.Run("get Handle Image.color", "get Icon Image.sprite");

    [Fact]
    public void SliderShowsTheLevelItRoundsToAndGivesTheHandleItsLook()
    {
        var p = Program.Boot("ThermalComfort");
        Assert.Equal("001100", Shown());
        Assert.Equal("RGBA(0, 1, 0, 1)\ncomfort_icon2\n", Handle(p));
        // 2.6 rounds to level 3, which shows Fan and Sun and gives a red handle; 1.2 rounds to
        // level 1, which shows Heater and Scarf and gives a blue one.
        p.Do("slide ComfortSlider 2.6");
        Assert.Equal("000011", Shown());
        Assert.Equal("RGBA(1, 0, 0, 1)\ncomfort_icon3\n", Handle(p));
        p.Do("slide ComfortSlider 1.2");
        Assert.Equal("110000", Shown());
        Assert.Equal("RGBA(0.2, 0.4, 1, 1)\ncomfort_icon1\n", Handle(p));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void AValueRoundingToTheCurrentLevelChangesNothing()
    {
        var p = Program.Boot("ThermalComfort");
        // Hides Plant and blackens the handle by hand. A value of 2.4 rounds to the current level
        // 2, so nothing is reapplied and both changes remain.
        O("Plant").SetActive(false);
        O("Handle").GetComponent<Image>().color = Color.black;
        p.Do("slide ComfortSlider 2.4");
        Assert.Equal("000100", Shown());
        Assert.Equal("RGBA(0, 0, 0, 1)\ncomfort_icon2\n", Handle(p));
    }
}
