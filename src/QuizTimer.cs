using System;
using UnityEngine;

/// <summary>
/// Counts down each question from QuizManager, stops on an answer and raises OnTimeOut at zero. The
/// ProgressBar shows the seconds left.
/// </summary>
public class QuizTimer : MonoBehaviour
{
    public event EventHandler OnTimeOut;

    [SerializeField] private int _secondsPerQuestion = 20;
    [SerializeField] private ProgressBar _progressBar;

    private float _timeLeft;
    private bool _isRunning;

    /// <summary>
    /// Must run before QuizManager's Start, which sends the first question.
    /// </summary>
    private void Start()
    {
        _progressBar.SetMaximumFillValue(_secondsPerQuestion);
        QuizManager.Instance.OnNextQuestion += QuizManager_OnNextQuestion;
        QuizManager.Instance.OnCorrectAnswer += QuizManager_OnAnswer;
        QuizManager.Instance.OnWrongAnswer += QuizManager_OnAnswer;
    }

    private void QuizManager_OnNextQuestion(object sender, QuizManager.OnNextQuestionEventArgs e)
    {
        _timeLeft = _secondsPerQuestion;
        _isRunning = true;
        _progressBar.ResetFillValue();
    }

    private void QuizManager_OnAnswer(object sender, EventArgs e)
    {
        _isRunning = false;
    }

    private void Update()
    {
        if (!_isRunning)
        {
            return;
        }

        _timeLeft = Mathf.Max(_timeLeft - Time.deltaTime, 0f);
        _progressBar.UpdateCurrentFillValue(_timeLeft);

        if (_timeLeft == 0f)
        {
            _isRunning = false;
            OnTimeOut?.Invoke(this, EventArgs.Empty);
        }
    }
}
