/*
 * Plays the solar align game with seed 1 and a one-second settle, reading the manager's private
 * fields through Build.Get. A hidden sun sits at a point on the spline, and the panel output and
 * light radius follow it and the sliders. A guess places a sun under the mouse, draws a line,
 * scores by distance and reveals the hidden sun. The tests also cover five rounds ending in a
 * final window and restart, running out of time, a cleared panel sun and the next-round tween.
 */
using System;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SolarAlignGameTests
{
    // With this seed the hidden sun waits at t 0.249, up to the left of the box.
    static Program Boot()
    {
        Engine.Seed(1);
        var p = Program.Boot("SolarAlignGame");
        p.Do("wait 1");
        return p;
    }

    static GameObject Find(string name) => Engine.SceneObjects.First(g => g.name == name);

    /// <summary>
    /// Looks the manager up on every use, so it always reads the current scene.
    /// </summary>
    static SolarAlignGameManager M => Find("GameManager").GetComponent<SolarAlignGameManager>();

    static float F(string field) => (float)Build.Get(M, field);

    static Sun SunOf(string field) => (Sun)Build.Get(M, field);

    /// <summary>
    /// Waits 0.1 s so the output text has updated; the trim removes the reply's trailing newline.
    /// </summary>
    static string Out(Program p) => p.Do("wait 0.1") + p.Do("get Output TextMeshProUGUI.text").Trim();

    /// <summary>
    /// The number of line points; 0 means no line is drawn.
    /// </summary>
    static int Line => Find("Line").GetComponent<LineRenderer>().positionCount;

    // Guesses the point of the arc that lies `gap` from the hidden sun, towards midday.
    static void Guess(Program p, float gap)
    {
        float t = F("_sunTValue");
        // With t at 0.249, the first branch applies, and a gap of 0.1 picks the spline point at
        // 0.349.
        var at = Find("SunSpline").GetComponent<SunSplineLine>().GetPointAlongSpline(t < 0.5f ? t + gap : t - gap);
        p.Do("click Guess");
        // Invariant formatting keeps a dot as the decimal separator in the mouse command.
        p.Do(FormattableString.Invariant($"mouse {at.x} {at.y} click"));
    }

    [Fact]
    public void PanelOutputFollowsTheHiddenSunAndTheSliders()
    {
        var p = Boot();
        Assert.False(SunOf("_sunInstance").gameObject.activeSelf);
        Assert.Equal("171W", Out(p));
        // The light radius is output / 450 × 0.5; for 171 W that is about 0.19, checked to two
        // decimals.
        Assert.Equal(171 / 450f * 0.5f, Find("LightEffect").GetComponent<Image>().material.GetFloat("_LightRadius"), 2);
        p.Do("slide HoleSize 1");
        Assert.Equal("304W", Out(p));
        p.Do("slide HoleSize 0");
        Assert.Equal("38W", Out(p));
        p.Do("slide HoleSize 0.5");
        p.Do("slide PanelSize 0.3");
        Assert.Equal("128W", Out(p));
        p.Do("slide PanelPosition 1");
        Assert.Equal("383W", Out(p));
        p.Do("slide BoxRotation 0.7");
        // BoxRotation 0.7 turns the shoebox to about 36° on z.
        Assert.Equal(36, Find("Shoebox").transform.eulerAngles.z, 1);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void GuessPlacesTheSunDrawsTheLineAndScores()
    {
        var p = Boot();
        p.Do("click Guess");
        p.Do("mouse 0 5");
        // A pointer at (0, 5) leaves the guess sun within 0.01 of (0, 4.2).
        Assert.True(Vector3.Distance(new Vector3(0, 4.2f), SunOf("_guessSunInstance").transform.position) < 0.01f);
        p.Do("mouse 0 -3");
        p.Do("wait 1");
        // Compared with == so that a destroyed sun counts as null under UnityEngine.Object
        // equality.
        Assert.True(SunOf("_guessSunInstance") == null);
        Guess(p, 0.1f);
        float score = F("_score");
        // For a gap of 0.1 the score is 100 / 0.101 ≈ 990.1 plus ten times the seconds left on the
        // timer, compared to whole points.
        Assert.Equal(100 / 0.101f + 10 * Find("Timer").GetComponent<Timer>().GetCurrentTime(), score, 0);
        Assert.InRange(Line, 9, 10);
        Assert.True(SunOf("_sunInstance").gameObject.activeSelf);
        Assert.Contains("Canvas/AddedScore: +" + Mathf.Round(score) + "\n", p.Do("show"));
        // After a guess the sliders refuse input until the next round.
        Assert.Contains("not interactable", p.Do("slide HoleSize 1"));
        p.Do("wait 1.2");
        // After 1.2 s the added score has moved into the total shown.
        Assert.Contains("Canvas/Score: " + Mathf.Round(score) + "\n", p.Do("show"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void RoundsEndWithTheFinalScoreAndRestartPlaysFromZero()
    {
        var p = Boot();
        for (int round = 1; round < 5; round++)
        {
            Guess(p, 0.1f);
            p.Do("click NextRound");
            p.Do("wait 1");
            Assert.Equal(0, Line);
            // Each next round clears the line and hides the single hidden-sun clone.
            Assert.False(Engine.SceneObjects.Single(g => g.name == "Sun(Clone)").activeSelf);
        }
        Guess(p, 0.1f);
        p.Do("wait 1");
        // The fifth guess changes the button label to Finish, and clicking it shows the rounded
        // final score.
        Assert.Contains("NextRound/Label: Finish", p.Do("show"));
        p.Do("click NextRound");
        Assert.Contains("Message: Final score: " + Mathf.Round(F("_score")) + "\n", p.Do("show"));
        p.Do("click Confirm");
        p.Do("wait 1");
        // Confirming the final window resets the score to 0 and the round to 1; the tuple checks
        // both in one assert.
        Assert.Equal((0f, 1), (F("_score"), (int)Build.Get(M, "_currentRound")));
        Assert.Equal(0, Line);
        var shown = p.Do("show");
        Assert.DoesNotContain("window", shown);
        Assert.Contains("Canvas/Score: 0\n", shown);
        Guess(p, 0.1f);
        Assert.Contains("NextRound/Label: Next round", p.Do("show"));
    }

    [Fact]
    public void RunningOutOfTimeEndsTheRoundAndAddsNothing()
    {
        var p = Boot();
        Guess(p, 0.1f);
        float score = F("_score");
        p.Do("click NextRound");
        p.Do("click Guess");
        // The guess is started but never placed, so after 20.5 s the round ends with no score
        // added, the hidden sun shown, the guess sun removed and the timer at 00:00.
        p.Do("mouse 0 4.2");
        p.Do("wait 20.5");
        Assert.Equal(score, F("_score"));
        Assert.True(SunOf("_sunInstance").gameObject.activeSelf);
        Assert.True(SunOf("_guessSunInstance") == null);
        var show = p.Do("show");
        Assert.Contains("TimerText: 00:00\n", show);
        Assert.Contains("AddedScore: +0\n", show);
        Assert.Contains("NextRound/Label: Next round", show);
    }

    [Fact]
    public void PanelWithTheSunClearedRaisesNothing()
    {
        var p = Boot();
        // Clearing the panel's sun must leave half a second of updates without exceptions.
        Find("SolarPanel").GetComponent<SolarPanel>().SetCurrentSunInstance(null);
        p.Do("wait 0.5");
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TweenOnTheHiddenNextRoundButtonCompletesOnce()
    {
        var p = Boot();
        var appear = Find("NextRound").GetComponent<TweenAppear>();
        int completed = 0;
        ((UnityEngine.Events.UnityEvent)Build.Get(appear, "onCompleteCallback")).AddListener(() => completed++);
        appear.Tween();
        p.Do("wait 0.5");
        Assert.Equal(1, completed);
    }

    [Fact]
    public void ScoreFallsAsTheGapGrows()
    {
        // Each call boots afresh with the same seed, so only the gap differs between the three
        // scores.
        float Score(float gap)
        {
            var p = Boot();
            Guess(p, gap);
            return F("_score");
        }
        float near = Score(0.05f), mid = Score(0.2f), far = Score(0.4f);
        Assert.True(near > mid && mid > far);
    }
}
