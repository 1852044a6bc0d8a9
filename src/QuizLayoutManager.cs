/*
 * Drives the quiz screen from QuizManager's events. OnNextQuestion fills the question text, up to
 * four answer buttons, the optional image and the feedback and next buttons, while the answer and
 * timeout events recolor the options and reveal the lower controls. Start caches
 * QuizManager.Instance, shows the selected area's title, subscribes the handlers and maps each
 * option enum to its button, and afterwards OnEnable and OnDisable keep the subscriptions paired.
 */
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuizLayoutManager : MonoBehaviour
{
    [Header("Containers")]
    [SerializeField] private RectTransform bodyContainer;
    [SerializeField] private RectTransform imageContainer;
    [SerializeField] private RectTransform lowerControlsContainer;

    [Header("Answer Options")]
    [SerializeField] private QuizButtonStyler optionA;
    [SerializeField] private QuizButtonStyler optionB;
    [SerializeField] private QuizButtonStyler optionC;
    [SerializeField] private QuizButtonStyler optionD;
    /// <summary>
    /// Filled in Start in A, B, C, D order; UpdateOptions and ShowAnswer both walk it and depend on
    /// that order.
    /// </summary>
    private Dictionary<QuizManager.Options, QuizButtonStyler> answerOptions = new();

    [Header("Lower Controls")]
    [SerializeField] private QuizButtonStyler feedbackButton;
    [SerializeField] private HeroWindowTrigger feedbackWindowTrigger;
    [SerializeField] private QuizButtonStyler nextQuestionButton;

    [Header("Other")]
    [SerializeField] private Image questionImage;
    [SerializeField] private TextMeshProUGUI areaText;
    [SerializeField] private TextMeshProUGUI questionText;

    [Header("Debug")]
    [SerializeField] private AreaInformationSO _debugArea;

    private QuizManager quizManager;

    private void Start()
    {
        quizManager = QuizManager.Instance;
        if (SelectedArea.Instance != null && SelectedArea.Instance.IsSelected())
        {
            areaText.text = SelectedArea.Instance.GetAreaInformationSO().title.value;
        }
        HandleEventLinks(true);
        answerOptions.Add(QuizManager.Options.OptionA, optionA);
        answerOptions.Add(QuizManager.Options.OptionB, optionB);
        answerOptions.Add(QuizManager.Options.OptionC, optionC);
        answerOptions.Add(QuizManager.Options.OptionD, optionD);
        // The forced rebuild of bodyContainer is put off by one frame, so it runs after this
        // frame's Start calls have set their content.
        StartCoroutine(DelayedRebuild());
    }

    private System.Collections.IEnumerator DelayedRebuild()
    {
        yield return null;
        LayoutRebuilder.ForceRebuildLayoutImmediate(bodyContainer);
    }

    private void OnEnable()
    {
        // The first links are made in Start; a later enable links again what OnDisable unlinked.
        if (quizManager != null)
        {
            HandleEventLinks(true);
        }
    }

    private void OnDisable()
    {
        HandleEventLinks(false);
    }

    private void HandleEventLinks(bool link)
    {
        if (link)
        {
            quizManager.OnNextQuestion += QuizManager_OnNextQuestion;
            quizManager.OnTimerTimeOut += QuizManager_OnTimerTimeOut;
            quizManager.OnCorrectAnswer += QuizManager_OnCorrectAnswer;
            quizManager.OnWrongAnswer += QuizManager_OnWrongAnswer;
        }
        else
        {
            quizManager.OnNextQuestion -= QuizManager_OnNextQuestion;
            quizManager.OnTimerTimeOut -= QuizManager_OnTimerTimeOut;
            quizManager.OnCorrectAnswer -= QuizManager_OnCorrectAnswer;
            quizManager.OnWrongAnswer -= QuizManager_OnWrongAnswer;
        }

    }

    /// <summary>
    /// On timeout the correct option is passed as both selected and correct, so it gets the correct
    /// style and every other shown option is disabled.
    /// </summary>
    private void QuizManager_OnTimerTimeOut(object sender, QuizManager.OnCorrectAnswerEventArgs e)
    {
        ShowAnswer(e.option, e.option);
    }

    private void QuizManager_OnWrongAnswer(object sender, QuizManager.OnWrongAnswerEventArgs e)
    {
        ShowAnswer(e.selectedOption, e.correctOption);
    }

    private void QuizManager_OnCorrectAnswer(object sender, QuizManager.OnCorrectAnswerEventArgs e)
    {
        ShowAnswer(e.option, e.option);
    }

    private void QuizManager_OnNextQuestion(object sender, QuizManager.OnNextQuestionEventArgs e)
    {
        ShowNextQuestion(e.question);
    }

    private void ShowAnswer(QuizManager.Options selectedAnswer, QuizManager.Options correctAnswer)
    { 
        lowerControlsContainer.gameObject.SetActive(true);
        // The correct check comes first, so a right answer, where selected and correct match, gets
        // the correct style and not the wrong one.
        foreach (QuizManager.Options option in answerOptions.Keys)
        {
            // Options are hidden from D backwards, so the first inactive one means the rest are
            // inactive too and the loop can end; with two answers, A and B are styled and the
            // method returns at C.
            if (!answerOptions[option].gameObject.activeSelf)
            {
                return;
            }

            if (option == correctAnswer)
            {
                answerOptions[option].ChangeToCorrectAnswerStyle();
            }
            else if (option == selectedAnswer)
            {
                answerOptions[option].ChangeToWrongAnswerStyle();
            }
            else
            {
                answerOptions[option].ChangeToDisabledStyle();
            }
        }
    }

    public void ShowNextQuestion(Question question)
    {
        questionText.text = question.QuestionText;
        UpdateOptions(question);
        UpdateImage(question);
        UpdateLowerControls(question);
        LayoutRebuilder.ForceRebuildLayoutImmediate(bodyContainer);
    }

    private void UpdateOptions(Question question)
    {
        optionA.ChangeText(question.OptionA);
        optionB.ChangeText(question.OptionB);
        optionC.ChangeText(question.OptionC);
        optionD.ChangeText(question.OptionD);

        int optionNumber = 1;
        // Each button is paired with a count starting at 1; a question with NumberAnswers 3 keeps
        // A, B and C active and hides D, and only active buttons are reset to the default style.
        foreach (QuizButtonStyler optionButtonStyler in answerOptions.Values)
        {
            optionButtonStyler.gameObject.SetActive(question.NumberAnswers >= optionNumber);
            if (optionButtonStyler.gameObject.activeSelf)
            {
                optionButtonStyler.ChangeToDefaultStyle();
            }
            optionNumber++;
        }
    }

    private void UpdateImage(Question question)
    {
        if (question.HasImage())
        {
            string path = "";
            if (SelectedArea.Instance != null && SelectedArea.Instance.IsSelected())
            {
                path = "QuizzesImages/" + SelectedArea.Instance.GetAreaInformationSO().quizzImagesFolder + "/" + question.Image;
            }
            // Resources.Load takes a path inside a Resources folder without an extension, so the
            // extension is stripped: image q1.png in folder Area1 becomes QuizzesImages/Area1/q1.
            path = Path.ChangeExtension(path, null);
            
            questionImage.sprite = Resources.Load<Sprite>(path);
        }
        // The container is shown only when the question has an image; otherwise the previous
        // sprite stays on the hidden image.
        imageContainer.gameObject.SetActive(question.HasImage());
    }

    private void UpdateLowerControls(Question question)
    {
        if (question.HasFeedback())
        {
            feedbackButton.ChangeToDefaultStyle();
            // Without feedback the button is only disabled; the trigger's message is left as it
            // was.
            feedbackWindowTrigger.message = question.Feedback;
        }
        else
        {
            feedbackButton.ChangeToDisabledStyle();
        }

        // On the last question the loader has nothing left, so the button reads End Quiz, matching
        // QuizManager.ShowNextQuestion ending the quiz when no question remains.
        if (!QuestionLoader.Instance.HasNextQuestion())
        {
            nextQuestionButton.ChangeText("End Quiz");
        }
        else
        {
            nextQuestionButton.ChangeText("Next Question");
        }
        // Stays hidden until ShowAnswer turns it back on after an answer or a timeout.
        lowerControlsContainer.gameObject.SetActive(false);
    }
}
