/*
 * Steps the GPS scene's animation with the Next and Previous buttons and checks which objects are
 * active, their scales and the time labels. Steps sets the seed, boots and presses Next n times,
 * waiting 3.5 s each time so each animation ends before the next press. Active reduces the
 * activeSelf of each path to T or F, taking the first letter of True or False.
 */
using System.Globalization;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class GPSTests
{
    static string Active(Program p, params string[] paths)
    {
        var s = "";
        foreach (var path in paths)
        {
            s += p.Do("get " + path + " GameObject.activeSelf").Trim()[0];
        }
        return s;
    }

    /// <summary>
    /// Parses with the invariant culture because the get output writes a dot as the decimal
    /// separator.
    /// </summary>
    static float Num(Program p, string get) => float.Parse(p.Do("get " + get), CultureInfo.InvariantCulture);

    static Program Steps(int n)
    {
        Engine.Seed(1);
        var p = Program.Boot("GPS");
        for (int i = 0; i < n; i++)
        {
            p.Run("click Next", "wait 3.5");
        }
        return p;
    }

    /// <summary>
    /// Split on spaces into the four paths passed to Active.
    /// </summary>
    const string Markers = "FirstStepMarker SecondStepMarker#1 SecondStepMarker#2 LocationMarker";

    [Fact]
    public void NextGrowsTheWireframeCountsTheTimeThenTheZoneAndStepsTheMarkers()
    {
        var p = Steps(0);
        // One second in, the wireframe is between 1 and 3 wide, the zone is still off, and the
        // label shows a two-digit count under 60 ns.
        p.Run("click Next", "wait 1");
        Assert.Equal("TF", Active(p, "Satellite1/Wireframe", "Satellite1/Zone"));
        Assert.InRange(Num(p, "Satellite1/Wireframe Transform.localScale.x"), 1, 3);
        Assert.Matches(@"Satellite1/TimeLabel/Time: [0-5]\dns", p.Do("show"));
        // By 3.5 s the zone has reached (4, 4, 1) and the label rests at 66ns; each later step
        // moves the markers on, from TFFF to FTTF to FFFT.
        p.Do("wait 2.5");
        Assert.Equal("(4, 4, 1)\n", p.Do("get Satellite1/Zone Transform.localScale"));
        Assert.Contains("Satellite1/TimeLabel/Time: 66ns", p.Do("show"));
        Assert.Equal("TFFF", Active(p, Markers.Split(' ')));
        p.Run("click Next", "wait 3.5");
        Assert.Equal("FTTF", Active(p, Markers.Split(' ')));
        p.Run("click Next", "wait 3.5");
        Assert.Equal("FFFT", Active(p, Markers.Split(' ')));
        Assert.Contains("Satellite3/TimeLabel/Time: 74ns", p.Do("show"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void PreviousShrinksTheLastZoneAndRestoresTheMarkers()
    {
        var p = Steps(2);
        // Previous shrinks the second zone, which is partway at 0.5 s and hidden by 1.5 s. Its
        // label is gone and the markers are as after one step; a second Previous clears them all.
        p.Run("click Previous", "wait 0.5");
        Assert.InRange(Num(p, "Satellite2/Zone Transform.localScale.x"), 0.01f, 2);
        p.Do("wait 1");
        Assert.Equal("FT", Active(p, "Satellite2/Zone", "Satellite1/Zone"));
        Assert.DoesNotContain("Satellite2/TimeLabel", p.Do("show"));
        Assert.Equal("TFFF", Active(p, Markers.Split(' ')));
        p.Run("click Previous", "wait 1.5");
        Assert.Equal("FFFF", Active(p, Markers.Split(' ')));
    }

    [Fact]
    public void EndButtonsAreDisabledAndEnabledAgainWhenLeavingTheEnd()
    {
        var p = Steps(0);
        // Run joins both outputs. Previous starts disabled; Next turns off after the third step
        // and back on after one Previous.
        Assert.Equal("False\nTrue\n", p.Run("get Previous Button.interactable", "get Next Button.interactable"));
        p.Run("click Next", "wait 3.5");
        Assert.Equal("True\n", p.Do("get Previous Button.interactable"));
        p.Run("click Next", "wait 3.5", "click Next", "wait 3.5");
        Assert.Equal("False\n", p.Do("get Next Button.interactable"));
        p.Run("click Previous", "wait 1.5");
        Assert.Equal("True\n", p.Do("get Next Button.interactable"));
    }

    [Fact]
    public void PressesDuringAnAnimationAreIgnored()
    {
        var p = Steps(0);
        // Presses made while the first step animates are ignored: the step is 1, the first zone
        // shows, and the second wireframe does not.
        p.Run("click Next", "click Next", "click Previous", "wait 3.5");
        Assert.Equal("1\n", p.Do("get GPSAnimationController GPSAnimationController._animationStep"));
        Assert.Equal("TF", Active(p, "Satellite1/Zone", "Satellite2/Wireframe"));
        p.Run("click Previous", "click Next", "click Previous", "wait 1.5");
        Assert.Equal("0\n", p.Do("get GPSAnimationController GPSAnimationController._animationStep"));
        Assert.Equal("F", Active(p, "Satellite1/Zone"));
    }

    [Fact]
    public void TheZoneStartsWhenTheWireframeGrowsPastTheReceiverInOneFrame()
    {
        var p = Steps(0);
        p.Do("click Next");
        // Frames of 1/30 s from here, as at 30 frames a second: the squared radius goes from 3.93 to 4.07 in one frame.
        Time.timeScale = 2;
        // Passing the receiver within one frame must still start the zone and advance the step to
        // 1.
        p.Do("wait 1.75");
        Assert.Equal("(4, 4, 1)\n", p.Do("get Satellite1/Zone Transform.localScale"));
        Assert.Equal("1\n", p.Do("get GPSAnimationController GPSAnimationController._animationStep"));
    }

    [Fact]
    public void StepsGoOnAfterTheControllerIsDisabledAndEnabledAgain()
    {
        var p = Steps(1);
        var controller = Engine.SceneObjects.First(g => g.name == "GPSAnimationController");
        // Disabling and re-enabling the controller must keep its step count, so the next press
        // makes it 2.
        controller.SetActive(false);
        p.Do("wait 0.1");
        controller.SetActive(true);
        p.Run("click Next", "wait 3.5");
        Assert.Equal("2\n", p.Do("get GPSAnimationController GPSAnimationController._animationStep"));
        Assert.Equal("FTTF", Active(p, Markers.Split(' ')));
    }
}
