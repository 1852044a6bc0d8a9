/*
 * Builds the quiz scene for the space area. The header holds the area title and a timer bar with a
 * maximum of 20. The body holds the question text, an image box and four answer buttons A to D,
 * and the lower controls hold Feedback and Next. QuizLayoutManager receives every UI piece,
 * QuizTimer drives the bar, and QuizManager holds both. The manager's hero window confirm starts
 * the quiz, Next shows the next question, and each option reports its number from 1 to 4.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host.Scenes
{
    public static class QuizScene
    {
        public const string Name = "Quiz";

        public static void Build()
        {
            MainCamera();
            // The title, images folder and questions file are the same as those of the space area
            // that MainMenuScene.Area creates.
            var area = Asset<AreaInformationSO>("Space data");
            area.title = "area_space_title";
            area.quizzImagesFolder = "space";
            area.questionsFile = "Questions/space";

            var canvas = Canvas();
            var header = Ui("Header", canvas).transform;
            var areaText = LocalisedText("AreaTitle", header, "area_space_title");
            var bar = Add<ProgressBar>(Ui("TimerBar", header));
            Set(bar, "mask", Ui("Mask", bar.transform, typeof(Image)).GetComponent<Image>());
            Set(bar, "fill", Ui("Fill", bar.transform, typeof(Image)).GetComponent<Image>());
            Set(Set(bar, "maximum", 20), "color", Color.green);

            var body = Ui("Body", canvas);
            var questionText = Text("Question", body.transform, "");
            var imageBox = Ui("ImageBox", body.transform);
            var options = new List<Button>();
            var stylers = new List<QuizButtonStyler>();
            // Iterating a string yields its characters, so four buttons, OptionA to OptionD, are
            // made, and each shows its letter.
            foreach (var letter in "ABCD")
            {
                var b = Plain("Option" + letter, body.transform);
                // Style runs before the Letter text exists, so its text list holds only the Label
                // child.
                var s = Style(b, true);
                Set(s, "optionText", Text("Letter", b.transform, letter.ToString()));
                Set(s, "separationLine", Ui("Line", b.transform, typeof(Image)).GetComponent<Image>());
                // Label was created before Letter, and GetComponentInChildren searches in
                // hierarchy order, so it still returns Label here.
                Set(s, "answerText", Label(b));
                options.Add(b);
                stylers.Add(s);
            }

            var lower = Ui("LowerControls", canvas);
            var feedback = Button("Feedback", lower.transform, "feedback_title");
            // The feedback button opens its own hero window, which has a title and a confirm text.
            var feedbackWindow = Hero(feedback.gameObject, "feedback_title", "confirm_ui");
            Wire(feedback.onClick, feedbackWindow.TriggerHeroWindow);
            var next = Plain("Next", lower.transform);
            ModalWindow(canvas);
            BackButton(canvas);

            var loader = Set(Add<QuestionLoader>(Go("QuestionLoader")), "_defaultArea", area);
            var layout = Add<QuizLayoutManager>(Go("QuizLayoutManager"));
            foreach (var (field, value) in new (string, object)[] { ("bodyContainer", body.transform), ("imageContainer", imageBox.transform),
                ("lowerControlsContainer", lower.transform), ("optionA", stylers[0]), ("optionB", stylers[1]), ("optionC", stylers[2]),
                ("optionD", stylers[3]), ("feedbackButton", Style(feedback, false)), ("feedbackWindowTrigger", feedbackWindow),
                ("nextQuestionButton", Style(next, false)), ("questionImage", Ui("QuestionImage", imageBox.transform, typeof(Image)).GetComponent<Image>()),
                ("areaText", areaText), ("questionText", questionText), ("_debugArea", area) })
            {
                Set(layout, field, value);
            }
            var timer = Set(Add<QuizTimer>(Go("QuizTimer")), "_progressBar", bar);

            var quiz = Go("QuizManager");
            var manager = Set(Set(Add<QuizManager>(quiz), "timer", timer), "layoutManager", layout);
            // The quiz manager's own hero window; its confirm starts a new quiz.
            Wire(Hero(quiz, "finish", "next_round").onConfirmEvent, manager.StartQuizz);
            Wire(next.onClick, manager.ShowNextQuestion);
            for (int i = 0; i < 4; i++)
            {
                // A fresh copy is made on each pass. Otherwise every lambda would share i and
                // report 4 + 1 = 5 after the loop ends.
                int id = i + 1;
                Wire(options[i].onClick, () => manager.HandleOptionPressed(id));
            }
        }

        /// <summary>A button whose label the scripts write, so without a TextLocaliserUI (it would show its key again on enable).</summary>
        static Button Plain(string name, Transform parent)
        {
            var b = Ui(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
            Text("Label", b.transform, "");
            return b;
        }

        static TextMeshProUGUI Label(Button b)
        {
            // Returns the first TextMeshProUGUI on b or its children; for a Plain button that is
            // its Label.
            return b.GetComponentInChildren<TextMeshProUGUI>();
        }

        static QuizButtonStyler Style(Button b, bool answer)
        {
            var s = Add<QuizButtonStyler>(b.gameObject);
            // Answer options and the Feedback and Next buttons share this colour scheme; only
            // isAnswerOption differs.
            foreach (var (field, value) in new (string, object)[] { ("isAnswerOption", answer), ("insideContainer", b.GetComponent<Image>()),
                ("textComponentList", new[] { Label(b) }), ("defaultColor", Color.white), ("disabledColor", Color.gray),
                ("wrongAnswerColor", Color.red), ("correctAnswerColor", Color.green), ("textDefaultColor", Color.black),
                ("textSecondaryColor", Color.white), ("textDisabledColor", Color.gray) })
            {
                Set(s, field, value);
            }
            return s;
        }

        static HeroWindowTrigger Hero(GameObject go, string title, string confirm)
        {
            var h = Add<HeroWindowTrigger>(go);
            h.title = title;
            h.confirmText = confirm;
            // Only the title and confirm text are given; the decline and alternate texts are set
            // to empty.
            h.declineText = h.alternateText = "";
            return h;
        }
    }
}
