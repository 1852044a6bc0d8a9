/*
 * Drives the solar align simulation. A sun slider moves the sun along the spline and sets the
 * panel output, the light radius and the sky tint. An options button pops out three panel types
 * one after another, and any click hides them. Choosing a different type swaps the active panel
 * and the output at once, while the drawer slides away and returns with the new stats. Choosing
 * the type already in use leaves everything as it was.
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SolarAlignSimulationTests
{
    static GameObject Find(string name) => Engine.SceneObjects.First(g => g.name == name);

    static float Sky => Find("Sky").GetComponent<SpriteRenderer>().material.GetFloat("_Bottom_Color_Influence");

    static string Show(Program p) => p.Do("show");

    static StatsDrawerContent Content => Find("Drawer").GetComponentInChildren<StatsDrawerContent>();

    /// <summary>
    /// Opens the options and waits 1 s so every button has appeared and is interactable before
    /// clicking.
    /// </summary>
    static void Choose(Program p, string option)
    {
        p.Do("click OptionsButton");
        p.Do("wait 1");
        p.Do("click " + option);
    }

    [Fact]
    public void SunSliderSetsTheTimeOfDay()
    {
        var p = Program.Boot("SolarAlignSimulation");
        Assert.Contains("Canvas/Output: 300W\n", Show(p));
        p.Do("slide SunSlider 0.1");
        // At slider 0.1 the output drops from 300 W to 60 W, printed with a leading space.
        Assert.Contains("Canvas/Output:  60W\n", Show(p));
        // The light radius is output / 400 × 0.5: 60 W gives 0.075.
        Assert.Equal(60 / 400f * 0.5f, Find("LightEffect").GetComponent<Image>().material.GetFloat("_LightRadius"), 4);
        Assert.Equal(Find("SunSpline").GetComponent<SunSplineLine>().GetPointAlongSpline(0.1f), Find("Sun").transform.position);
        // The sky influence is 0.15 at 0.1 and 0.225 at 0.95.
        Assert.Equal(0.15f, Sky, 4);
        p.Do("slide SunSlider 0.95");
        Assert.Equal(0.225f, Sky, 4);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void NoSkyInfluenceAtMidday()
    {
        var p = Program.Boot("SolarAlignSimulation");
        // Moving to 0.1 first sets a nonzero influence, which the midday position must then clear
        // to 0.
        p.Do("slide SunSlider 0.1");
        p.Do("slide SunSlider 0.5");
        Assert.Equal(0, Sky);
    }

    [Fact]
    public void OptionsPopOutOneAfterAnotherAndAnyClickHidesThem()
    {
        var p = Program.Boot("SolarAlignSimulation");
        var buttons = new[] { "Fixed", "Algorithm", "Sensor" }.Select(n => Find(n).GetComponent<Button>()).ToArray();
        p.Do("click OptionsButton");
        // Right after the click only the first button is shown, and it is not yet interactable;
        // the rest follow within 0.7 s at full scale.
        Assert.True(buttons[0].gameObject.activeSelf && !buttons[0].interactable && !buttons[1].gameObject.activeSelf);
        p.Do("wait 0.1");
        Assert.True(buttons[0].interactable);
        p.Do("wait 0.6");
        Assert.All(buttons, b => Assert.True(b.gameObject.activeSelf && b.interactable && b.transform.localScale == Vector3.one));
        // A click at an empty point (3, 3) hides all three buttons.
        p.Do("mouse 3 3 click");
        p.Do("wait 1");
        Assert.All(buttons, b => Assert.False(b.gameObject.activeSelf));
    }

    [Fact]
    public void ChoosingAnOptionSwapsPanelOutputAndDrawer()
    {
        var p = Program.Boot("SolarAlignSimulation");
        var drawer = Find("Drawer").transform;
        p.Do("click DrawerButton");
        p.Do("wait 1");
        Assert.Equal(new Vector3(6, 1), drawer.localPosition);
        Choose(p, "Sensor");
        // The output changes to 380 W at once while the drawer still shows the Fixed header; the
        // drawer then drops below y 0 and returns with the Sensor stats.
        Assert.Contains("Canvas/Output: 380W\n", Show(p));
        Assert.Contains("Drawer/Header: Fixed panel", Show(p));
        p.Do("wait 0.3");
        Assert.True(drawer.localPosition.y < 0);
        p.Do("wait 1.5");
        var show = Show(p);
        Assert.Contains("Drawer/Header: Sensor panel\n", show);
        Assert.Contains("StatsText(Clone): + Most energy\n", show);
        Assert.Contains("StatsText(Clone): - Highest price\n", show);
        // The content holds exactly three children after the swap.
        Assert.Equal(3, Content.transform.childCount);
        Assert.Equal(new Vector3(6, 1), drawer.localPosition);
        Assert.False(Find("FixedPanel").activeSelf);
        // The sensor panel takes the same height, -3.6, as the fixed panel it replaces.
        Assert.Equal(-3.6f, Find("SensorPanel").transform.position.y);
        p.Do("slide SunSlider 0.1");
        // The sensor panel tilts with the sun: 35° at 0.1 and about 8° at 0.45.
        Assert.Equal(35, Find("SensorPanel").transform.localEulerAngles.z, 2);
        p.Do("slide SunSlider 0.45");
        Assert.Equal(8, Find("SensorPanel").transform.localEulerAngles.z, 0);
        p.Do("click DrawerButton");
        p.Do("wait 1");
        Assert.Equal(new Vector3(6, -4), drawer.localPosition);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ChoosingTheCurrentOptionChangesNothing()
    {
        var p = Program.Boot("SolarAlignSimulation");
        // Saves the StatsText instances so the assert can tell whether the content was rebuilt.
        var lines = Content.GetComponentsInChildren<StatsText>();
        Choose(p, "Fixed");
        p.Do("wait 1");
        Assert.Equal(lines, Content.GetComponentsInChildren<StatsText>());
        Assert.Equal(new Vector3(0, -3.6f), Find("FixedPanel").transform.position);
        Assert.False(Find("SensorPanel").activeSelf);
        Assert.Contains("Canvas/Output: 300W\n", Show(p));
    }
}
