/*
 * Drives the quiz scene with a fixed random seed. It reads the current question straight from
 * QuizManager.Instance, so each test knows the right option and the texts to expect. The helpers
 * turn the 1-based RightAnswer into a letter, read option colours and the timer bar, and skip
 * ahead by answering A and pressing Next. The tests cover layout, answer colours, stopping and
 * running out the timer, the feedback and end windows, an out-of-range option id, and two-answer
 * questions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class QuizTests
{
    const string Green = "RGBA(0, 1, 0, 1)\n", Red = "RGBA(1, 0, 0, 1)\n", Gray = "RGBA(0.5, 0.5, 0.5, 1)\n";

    static Program Boot(bool viaMenu = false)
    {
        // Seed 2 fixes the question order, which later asserts rely on, such as the first right
        // answer not being A.
        Engine.Seed(2);
        var p = Program.Boot(viaMenu ? "MainMenu" : "Quiz");
        // The menu route clicks the Energy area and a scene card, then waits 0.1 s for the quiz to
        // load.
        p.Run(viaMenu ? new[] { "click Energy and environment", "click SceneCard(Clone)#7", "wait 0.1" } : new string[0]);
        return p;
    }

    static Question Q()
    {
        return (Question)Build.Get(QuizManager.Instance, "currentQuestion");
    }

    static char Right()
    {
        // RightAnswer is 1-based: 1 maps to 'A' and 4 maps to 'D'.
        return "ABCD"[Q().RightAnswer - 1];
    }

    static string Color(Program p, char option)
    {
        return p.Do("get Option" + option + " Image.color");
    }

    static float TimeLeft(Program p)
    {
        return float.Parse(p.Do("get TimerBar ProgressBar.current"), CultureInfo.InvariantCulture);
    }

    static Question Skip(Program p, Func<Question, bool> until)
    {
        // Answers at most eight questions and stops early once `until` holds. It returns the
        // current question whether or not it matched.
        for (int i = 0; i < 8 && !until(Q()); i++)
        {
            p.Run("click OptionA", "click Next");
        }
        return Q();
    }

    [Fact]
    public void StartsWithTheAreasQuestionsAndTheTimerCountsDown()
    {
        var p = Boot();
        var q = Q();
        var shown = p.Do("show");
        Assert.Contains("Header/AreaTitle: Space\n", shown);
        Assert.Contains("Body/Question: " + q.QuestionText + "\n", shown);
        Assert.Contains("OptionA/Label: " + q.OptionA + "\n", shown);
        Assert.Equal(q.NumberAnswers, "ABCD".Count(c => shown.Contains("Option" + c + "/Label")));
        p.Do("wait 5");
        // After 5 s of waiting the bar shows between 14.5 and 15.5 seconds left.
        Assert.InRange(TimeLeft(p), 14.5f, 15.5f);
        var texts = new HashSet<string>();
        for (int i = 0; i < 8; i++)
        {
            texts.Add(Q().QuestionText);
            p.Run("click OptionA", "click Next");
        }
        // Eight answers in a row show eight different question texts.
        Assert.Equal(8, texts.Count);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ThroughTheMenuTheSelectedAreaAndItsImagesShow()
    {
        var p = Boot(true);
        Assert.Contains("Header/AreaTitle: Energy\n", p.Do("show"));
        // The question's text must appear in energy.json, copied next to the test binaries.
        Assert.Contains(Q().QuestionText, System.IO.File.ReadAllText(AppContext.BaseDirectory + "Resources/Questions/energy.json"));
        Skip(p, q => q.HasImage());
        Assert.Equal("True\n", p.Do("get ImageBox GameObject.activeSelf"));
        Assert.Equal("heat_island\n", p.Do("get QuestionImage Image.sprite"));
    }

    [Fact]
    public void AnswersShowTheirStyleStopTheTimerAndATimeOutShowsTheRightOne()
    {
        var p = Boot();
        char right = Right(), wrong = right == 'A' ? 'B' : 'A';
        // Next stays hidden until an option is pressed.
        Assert.DoesNotContain("LowerControls/Next", p.Do("show"));
        p.Do("click Option" + right);
        Assert.Equal(Green, Color(p, right));
        Assert.Equal(Gray, Color(p, wrong));
        Assert.Equal("False\n", p.Do("get Option" + wrong + " Button.interactable"));
        Assert.Contains("LowerControls/Next", p.Do("show"));
        float left = TimeLeft(p);
        p.Do("wait 2");
        // The timer is frozen after an answer, so the time left is unchanged 2 s later.
        Assert.Equal(left, TimeLeft(p));

        p.Do("click Next");
        right = Right();
        wrong = right == 'A' ? 'B' : 'A';
        p.Do("click Option" + wrong);
        // A wrong pick turns red while the right option is still shown green.
        Assert.Equal(Red, Color(p, wrong));
        Assert.Equal(Green, Color(p, right));

        p.Do("click Next");
        right = Right();
        // Waiting 21 s runs out the timer. The right option then shows green, another shows gray,
        // and Next appears.
        p.Do("wait 21");
        Assert.Equal(Green, Color(p, right));
        Assert.Equal(Gray, Color(p, right == 'A' ? 'B' : 'A'));
        Assert.Contains("LowerControls/Next", p.Do("show"));
    }

    [Fact]
    public void FeedbackNextAndTheEndWindowStartANewRound()
    {
        var p = Boot();
        for (int i = 0; i < 8; i++)
        {
            var q = Q();
            char right = Right();
            // Even turns pick the right option and odd turns pick a wrong one, which gives the "4
            // of 8" message at the end.
            p.Do("click Option" + (i % 2 == 0 ? right : right == 'A' ? 'B' : 'A'));
            // Feedback is interactable only when the question has feedback; the bool prints as
            // "True" or "False", matching the reply.
            Assert.Equal(q.HasFeedback() + "\n", p.Do("get Feedback Button.interactable"));
            if (q.HasFeedback())
            {
                p.Do("click Feedback");
                Assert.Contains("Message: " + q.Feedback + "\n", p.Do("wait 0.5") + p.Do("show"));
                p.Run("click Confirm", "wait 0.5");
            }
            // Only the eighth question labels the button "End Quiz".
            Assert.Equal(i == 7 ? "End Quiz\n" : "Next Question\n", p.Do("get Next/Label TextMeshProUGUI.text"));
            p.Do("click Next");
        }
        Assert.Contains("Message: You answered 4 of 8 questions correctly.\n", p.Do("wait 0.5") + p.Do("show"));
        p.Run("click Confirm", "wait 0.5");
        var shown = p.Do("show");
        // Confirming the end window closes it, shows a new question, resets the correct count to 0
        // and re-enables the options.
        Assert.DoesNotContain("window", shown);
        Assert.Contains("Body/Question: " + Q().QuestionText, shown);
        Assert.Equal(0, Build.Get(QuizManager.Instance, "totalCorrectAnswers"));
        Assert.Equal("True\n", p.Do("get OptionA Button.interactable"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void OptionIdOutOfRangeShowsAsAWrongOptionA()
    {
        var p = Boot();
        char right = Right();
        Assert.NotEqual('A', right);
        // Id 7 matches no option, yet it shows as a wrong A: A red, the right option green, no
        // point added and no exception.
        QuizManager.Instance.HandleOptionPressed(7);
        Assert.Equal(Red, Color(p, 'A'));
        Assert.Equal(Green, Color(p, right));
        Assert.Equal(0, Build.Get(QuizManager.Instance, "totalCorrectAnswers"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TwoAnswersHideCAndD()
    {
        var p = Boot();
        // Skip must reach a two-answer question; C and D stay absent even after answering.
        Assert.Equal(2, Skip(p, q => q.NumberAnswers == 2).NumberAnswers);
        var shown = p.Do("show");
        Assert.Contains("OptionB/Label", shown);
        Assert.DoesNotContain("OptionC", shown);
        Assert.DoesNotContain("OptionD", shown);
        p.Do("click OptionA");
        Assert.DoesNotContain("OptionC", p.Do("show"));
        Assert.Equal(Q().RightAnswer == 1 ? Green : Red, Color(p, 'A'));
    }
}
