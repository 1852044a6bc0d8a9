/*
 * Counts up from zero or down from _startingTime, one frame's deltaTime at a time while counting,
 * and writes minutes and seconds to a text field. A countdown stops at zero, draws it, pauses and
 * raises OnTimeout. Pausing stops Update from calling Countdown again, so the event fires once per
 * run.
 */
using System;
using TMPro;
using UnityEngine;


public class Timer : MonoBehaviour
{
    #region Actions

    public Action OnTimeout;

    #endregion

    #region Serialized Fields

    [SerializeField] private TextMeshProUGUI _timerText;
    /// <summary>
    /// Seconds are argument 0 and minutes argument 1: 125.4 s gives minutes 2 and seconds 5, shown
    /// as 02:05.
    /// </summary>
    [SerializeField] private string _stringFormat = "{1:00}:{0:00}";
    [SerializeField] private bool _startOn;
    [SerializeField] private bool _countdownTimer;
    [SerializeField] private bool _showDecimals;
    [SerializeField] private float _startingTime;

    #endregion

    #region Private Fields

    private bool _isCounting;
    private float _currentTime;

    #endregion

    #region Monobehaviour methods

    private void Start()
    {
        if (_startOn)
        {
            StartTimer();
        }
    }

    private void Update()
    {
        if (!_isCounting)
        {
            return;
        }

        if (_countdownTimer)
        {
            Countdown();
        }
        else
        {
            CountUp();
        }

        UpdateVisuals();
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Resets the time, unlike ResumeTimer, which continues from where PauseTimer stopped.
    /// </summary>
    public void StartTimer()
    {
        if (_countdownTimer)
        {
            _currentTime = _startingTime;
        }
        else
        {
            _currentTime = 0;
        }

        _isCounting = true;
    }

    public void PauseTimer()
    {
        _isCounting = false;
    }

    public void ResumeTimer()
    {
        _isCounting = true;
    }

    public void Countdown()
    {
        _currentTime -= Time.deltaTime;
        if (_currentTime > 0)
        {
            return;
        }

        // Overshoot is clamped: 0.01 s left and a 0.02 s frame read 0, not -0.01.
        _currentTime = 0;
        UpdateVisuals();
        TimeOut();
    }

    public void CountUp()
    {
        _currentTime += Time.deltaTime;
    }

    public void TimeOut()
    {
        PauseTimer();
        OnTimeout?.Invoke();
    }

    #endregion

    #region Getters and Setters

    public void UpdateVisuals()
    {
        var minutes = Mathf.FloorToInt(_currentTime / 60);
        // With decimals the remainder stays a float, such as 5.4, and the format decides how it is
        // shown.
        var seconds = _showDecimals ? _currentTime % 60 : Mathf.FloorToInt(_currentTime % 60);
        _timerText.text = string.Format(_stringFormat, seconds, minutes);
    }

    public int GetMinutes() => Mathf.FloorToInt(_currentTime / 60);

    public int GetSeconds() => Mathf.FloorToInt(_currentTime % 60);

    public float GetCurrentTime() => _currentTime;

    #endregion
}
