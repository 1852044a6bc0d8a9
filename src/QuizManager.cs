/*
 * Runs one quiz round: it prepares questions through QuestionLoader, announces each question,
 * judges the pressed option, counts correct answers, and reports results through events that
 * QuizLayoutManager listens to. Awake sets the static Instance before other scripts read it in
 * Start, and Start subscribes to the timer's timeout and begins the round. When the loader runs
 * out, a hero window on this object shows the score.
 */
using System;
using UnityEngine;

public class QuizManager : MonoBehaviour
{
    public static QuizManager Instance;

    public enum Options { OptionA, OptionB, OptionC, OptionD }

    public event EventHandler<OnNextQuestionEventArgs> OnNextQuestion;
    public class OnNextQuestionEventArgs : EventArgs
    {
        public Question question;
    }

    public event EventHandler<OnCorrectAnswerEventArgs> OnTimerTimeOut;
    public event EventHandler<OnCorrectAnswerEventArgs> OnCorrectAnswer;
    public class OnCorrectAnswerEventArgs : EventArgs
    {
        public Options option;
    }

    public event EventHandler<OnWrongAnswerEventArgs> OnWrongAnswer;
    public class OnWrongAnswerEventArgs : EventArgs
    {
        public Options selectedOption;
        public Options correctOption;
    }

    public event EventHandler<EventArgs> OnQuizzReset;

    [Header("Quizz Settings")]
    [SerializeField] private int amountOfQuestions = 8;

    [Header("Controllers")]
    [SerializeField] private QuizTimer timer;
    [SerializeField] private QuizLayoutManager layoutManager;

    private QuestionLoader questionLoader;
    private Question currentQuestion;
    private int totalCorrectAnswers;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        timer.OnTimeOut += Timer_OnTimeOut;
        questionLoader = QuestionLoader.Instance;
        StartQuizz();
    }

    private void Timer_OnTimeOut(object sender, EventArgs e)
    {
        // A timeout reports the question's right answer through the correct-answer args and leaves
        // totalCorrectAnswers unchanged.
        Options correctOption = ConvertIDtoOptionsEnum(currentQuestion.RightAnswer);
        OnTimerTimeOut?.Invoke(this, new OnCorrectAnswerEventArgs
        {
            option = correctOption
        });
    }

    public void ShowNextQuestion()
    {
        if (!questionLoader.HasNextQuestion())
        {
            EndOfQuizz();
            return;
        }

        currentQuestion = questionLoader.GetNextQuestion();
        OnNextQuestion?.Invoke(this, new OnNextQuestionEventArgs
        {
            question = currentQuestion
        });
    }

    /// <summary>
    /// Option IDs run from 1 for A to 4 for D and are compared directly with RightAnswer, which
    /// uses the same numbering.
    /// </summary>
    public void HandleOptionPressed(int selectedOptionID)
    {
        Options selectedOption = ConvertIDtoOptionsEnum(selectedOptionID);
        if (selectedOptionID == currentQuestion.RightAnswer)
        {
            OnCorrectAnswer?.Invoke(this, new OnCorrectAnswerEventArgs
            {
                option = selectedOption
            });
            // Incremented after the event fires, so OnCorrectAnswer subscribers still see the
            // count without this answer.
            totalCorrectAnswers++;
        }
        else
        {
            Options correctOption = ConvertIDtoOptionsEnum(currentQuestion.RightAnswer);
            OnWrongAnswer?.Invoke(this, new OnWrongAnswerEventArgs
            {
                selectedOption = selectedOption,
                correctOption = correctOption
            });
        }
    }

    private Options ConvertIDtoOptionsEnum(int optionID)
    {
        switch (optionID)
        {
            case 1:
                return Options.OptionA;
            case 2:
                return Options.OptionB;
            case 3:
                return Options.OptionC;
            case 4:
                return Options.OptionD;
            // Any ID outside 1 to 4 is logged as an error and falls back to OptionA, so the quiz
            // keeps running.
            default:
                Debug.LogError("Invalid Option ID: " + optionID);
                return Options.OptionA;
        }
    }

    private void EndOfQuizz()
    {
        HeroWindowTrigger heroWindow = GetComponent<HeroWindowTrigger>();
        LocalisedString LS = "quiz_finish_prompt_message";
        // With 5 correct answers and amountOfQuestions 8, {0} becomes 5 and {1} becomes 8 in the
        // message text.
        LS = LS.value.Replace("{0}", totalCorrectAnswers.ToString());
        LS = LS.value.Replace("{1}", amountOfQuestions.ToString());
        heroWindow.message = LS;
        heroWindow.TriggerHeroWindow();
    }

    public void StartQuizz()
    {
        // The count is reset and OnQuizzReset raised before the first question is shown, so
        // listeners clear their state before OnNextQuestion arrives.
        questionLoader.PrepareQuestions(amountOfQuestions);
        totalCorrectAnswers = 0;
        OnQuizzReset?.Invoke(this, EventArgs.Empty);
        ShowNextQuestion();
    }
}
