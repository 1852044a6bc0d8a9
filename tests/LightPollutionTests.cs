/*
 * Boots the LightPollution scene and drives it with text commands: clicking lamps, light posts and
 * the moon, then reading the scene light level, light colours, sprites and star brightness. The
 * helpers build command strings and parse the replies. Private fields are read or set through
 * Build.Get and Build.Set. Each test starts from its own Program.Boot, so any click sequence
 * begins at level 50.
 */
using System.Globalization;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class LightPollutionTests
{
    /// <summary>
    /// Parses with the invariant culture so a reply such as "42.5" reads the same on any machine
    /// locale.
    /// </summary>
    static float Num(Program p, string get) => float.Parse(p.Do("get " + get), CultureInfo.InvariantCulture);

    /// <summary>
    /// Collects every component of type T on the scene objects and skips objects that have none.
    /// </summary>
    static T[] Find<T>() => Engine.SceneObjects.Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray();

    static float Level(Program p) => Num(p, "LightManager LightManager._sceneLightLevel");

    /// <summary>
    /// Sends the same click `times` times in a single Run call.
    /// </summary>
    static string Click(Program p, string path, int times = 1) => p.Run(Enumerable.Repeat("click " + path, times).ToArray());

    /// <summary>
    /// Replaces '#' with 1 and then 2, and joins each spot's OuterLight active flag and colour, so
    /// the result has four lines: two for each spot.
    /// </summary>
    static string Lights(Program p, string emitter) =>
        string.Concat(new[] { "1", "2" }.Select(i => p.Do("get " + emitter.Replace("#", i) + "/OuterLight GameObject.activeSelf") + p.Do("get " + emitter.Replace("#", i) + "/OuterLight Light2D.color")));

    [Fact]
    public void LampClickStepsEveryLampHidesHintsAndChangesTheLevel()
    {
        var p = Program.Boot("LightPollution");
        Assert.Equal(50, Level(p));
        Click(p, "LampSpot1/Lamp");
        p.Do("wait 0.5");
        // One lamp click first shows level 50, then 30 after the half-second wait.
        Assert.Equal(30, Level(p));
        // A click on the first lamp alone turns off the outer light, inner light and hint on all
        // three lamp spots.
        Assert.All(new[] { 1, 2, 3 }, i => Assert.Equal("False\nFalse\nFalse\n", p.Run($"get LampSpot{i}/Lamp/OuterLight GameObject.activeSelf", $"get LampSpot{i}/Lamp/InnerLight GameObject.activeSelf", $"get LampSpot{i}/Lamp/Hint GameObject.activeSelf")));
        Click(p, "LampSpot3/Lamp");
        // The next step brings the level to 40 and lights both lamp spots orange.
        Assert.Equal(40, Level(p));
        Assert.Equal("True\nRGBA(1, 0.6, 0.2, 1)\nTrue\nRGBA(1, 0.6, 0.2, 1)\n", Lights(p, "LampSpot#/Lamp"));
    }

    [Fact]
    public void PostClickStepsColourAndOffRebuildsTheNextPostType()
    {
        var p = Program.Boot("LightPollution");
        Click(p, "LightPost(Clone)");
        // The first post click gives 65 with orange lights, two more clicks give 50 with the
        // uncovered sprite and the light off, and a fourth click gives 75.
        Assert.Equal(65, Level(p));
        Assert.Equal("True\nRGBA(1, 0.6, 0.2, 1)\nTrue\nRGBA(1, 0.6, 0.2, 1)\n", Lights(p, "PostSpot#/LightPost(Clone)"));
        Click(p, "LightPost(Clone)", 2);
        Assert.Equal(50, Level(p));
        Assert.Equal("post_uncovered\npost_uncovered\n", p.Run("get PostSpot1/LightPost(Clone) SpriteRenderer.sprite", "get PostSpot2/LightPost(Clone) SpriteRenderer.sprite"));
        Assert.StartsWith("False", Lights(p, "PostSpot#/LightPost(Clone)"));
        Click(p, "LightPost(Clone)");
        Assert.Equal(75, Level(p));
    }

    [Fact]
    public void MoonClickStepsThePhase()
    {
        var p = Program.Boot("LightPollution");
        Click(p, "Moon");
        Assert.Equal("moon_WaningGibbous\nmoonlight_WaningGibbous\n", p.Run("get Moon SpriteRenderer.sprite", "get Moon/Moonlight Light2D.lightCookieSprite"));
        var cover = (Material)Build.Get(Find<Moon>()[0], "_moonCoverMaterial");
        // The expected clip threshold is 0.01 + 22/30, about 0.7433, compared to four decimals.
        Assert.Equal(0.01f + 22 / 30f, cover.GetFloat("_Alpha_Clip_Threshold"), 4);
        Assert.Equal(42, Level(p));
    }

    [Fact]
    public void LevelChangeDimsTheStarsAndTweensTheSlider()
    {
        var p = Program.Boot("LightPollution");
        p.Do("wait 0.5");
        Click(p, "Moon");
        // At level 42 each star's brightness is 0.58, which is 1 − 0.42.
        Assert.All(Find<Star>(), s => Assert.Equal(0.58f, (float)Build.Get(s, "_currentBrightness"), 4));
        // Right after the click the slider is still between its old value and the new 0.42,
        // because it moves over time.
        Assert.InRange(Num(p, "LightLevel Slider.value"), 0.421f, 0.499f);
        p.Do("wait 0.5");
        Assert.Equal(0.42f, Num(p, "LightLevel Slider.value"), 4);
        // Disabling and re-enabling Stars and LightLevel checks that they still follow the next
        // moon step, which gives level 35, stars at 0.65 and the slider at 0.35.
        foreach (var go in Engine.SceneObjects.Where(g => g.name is "Stars" or "LightLevel").ToArray())
        {
            go.SetActive(false);
            go.SetActive(true);
        }
        Click(p, "Moon");
        p.Do("wait 0.5");
        Assert.All(Find<Star>(), s => Assert.Equal(0.65f, (float)Build.Get(s, "_currentBrightness"), 4));
        Assert.Equal(0.35f, Num(p, "LightLevel Slider.value"), 4);
    }

    [Fact]
    public void LampsWithoutOrangeSkipIt()
    {
        var p = Program.Boot("LightPollution");
        // With orange turned off on the first manager, two lamp clicks bring the level back to 50
        // and leave both lights white.
        Build.Set(Find<LightEmitterManager>()[0], "_usesOrangeLight", false);
        Click(p, "Lamp", 2);
        Assert.Equal(50, Level(p));
        Assert.Equal("True\nRGBA(1, 1, 1, 1)\nTrue\nRGBA(1, 1, 1, 1)\n", Lights(p, "LampSpot#/Lamp"));
    }
}
