/*
 * Runs a guessing game with a fixed number of rounds. Each round hides a sun at a random point on
 * the spline, and the player moves a translucent guess sun along the same spline with the mouse
 * and clicks to commit; the score grows the closer the two spline positions are. NextRound sets up
 * a round, Update tracks the guess, and RoundEnd scores it, reveals the real sun and shows the
 * next-round button. That button calls NextRound again until the count passes the total, when the
 * final score window opens. An optional timer can end a round early with no points.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SolarAlignGameManager : MonoBehaviour
{
    [SerializeField]
    private SolarPanel _solarPanel;

    [Space, SerializeField]
    private Sun _sunPrefab;

    [SerializeField]
    private SunSplineLine _sunSpline;
    [SerializeField]
    private Timer _gameTimer;

    [Space, SerializeField]
    private Slider[] _sliders;

    [SerializeField]
    private HeroWindowTrigger _heroWindowTrigger;
    [SerializeField]
    private TextMeshProUGUI _scoreText;
    [SerializeField]
    private TextMeshProUGUI _addedScoreText;
    [SerializeField]
    private TextMeshProUGUI _timerText;
    [SerializeField]
    private CustomAnimatedButton _nextRoundBtn;
    [SerializeField]
    private CustomAnimatedButton _guessBtn;

    [Space, SerializeField]
    private bool _useTimer;

    [Space, SerializeField]
    private int _numberOfTotalRounds = 5;

    private int _currentRound;
    private float _sunTValue = -1;
    private float _guessedSunTValue = -1;
    private Sun _sunInstance;
    private Sun _guessSunInstance;
    /// <summary>
    /// _makingAGuess turns on guess tracking after the guess button is pressed; _guessed stops
    /// tracking once the round is over, whether by click or timeout.
    /// </summary>
    private bool _makingAGuess;
    private bool _guessed;
    private float _score;

    private LocalisedString _heroWindowDefaultMessage;
    private void Start()
    {
        // Keeps the untouched template, so each final-score message is built from the original
        // text rather than from one already filled in.
        _heroWindowDefaultMessage = _heroWindowTrigger.message;
        if (_useTimer)
        {
            _gameTimer.OnTimeout += OnTimerTimeout;
            _gameTimer.StartTimer();
        }
        else
        {
            _gameTimer.gameObject.SetActive(false);
            _timerText.gameObject.SetActive(false);
        }
        _scoreText.text = "0";

        NextRound();
    }

    private void OnDisable()
    {
        if (_useTimer)
        {
            _gameTimer.OnTimeout -= OnTimerTimeout;
        }
    }

    private void Update()
    {
        if (_makingAGuess && !_guessed)
        {
            Vector3 worldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            // Guess tracking only applies above world y of -2; below it the guess sun is removed,
            // so clicks there do not count as a guess.
            if (worldPosition.y > -2)
            {
                Vector3 closestPointInSpline = _sunSpline.GetClosestPointInSpline(worldPosition, out _guessedSunTValue);
                if (_guessSunInstance == null)
                {
                    _guessSunInstance = Instantiate(_sunPrefab, closestPointInSpline, Quaternion.identity);
                    _guessSunInstance.ChangeToGuessingSun();
                }
                else
                {
                    _guessSunInstance.transform.position = closestPointInSpline;
                }

                if (Input.GetMouseButtonDown(0))
                {
                    HandlePlayerGuess();
                }
            }
            else if (_guessSunInstance != null)
            {
                _guessSunInstance.DestroySun();
                _guessSunInstance = null;
            }
        }
    }

    private void InstantiateNewSun()
    {
        Vector3 pointOnSpline = _sunSpline.GetRandomPointAlongSpline(out _sunTValue);

        _sunInstance = Instantiate(_sunPrefab, pointOnSpline, Quaternion.identity);
        // The real sun is spawned hidden and is only shown in RoundEnd, but the solar panel is
        // handed it straight away.
        _sunInstance.gameObject.SetActive(false);

        _solarPanel.SetCurrentSunInstance(_sunInstance);

        foreach (var s in _sliders)
        {
            s.interactable = true;
        }
    }

    public void MakeAGuess()
    {
        _makingAGuess = true;
    }

    private void HandlePlayerGuess()
    {
        _sunSpline.DrawLineBetweenPoints(_sunInstance.transform.position, _guessSunInstance.transform.position);
        _guessed = true;
        RoundEnd();
    }

    private void OnTimerTimeout()
    {
        // A timeout leaves _guessed false, so RoundEnd adds no points.
        if (_guessSunInstance != null)
        {
            _guessSunInstance.DestroySun();
        }
        RoundEnd();
    }

    private void RoundEnd()
    {
        var oldScore = _score;

        _guessBtn.interactable = false;

        if (_useTimer)
        {
            _gameTimer.PauseTimer();
        }

        if (_guessed)
        {
            if (_useTimer)
            {
                _score += _gameTimer.GetCurrentTime() * 10;
            }

            // Swapping makes the difference non-negative; it overwrites _sunTValue, which
            // NextRound replaces before it is read again.
            if (_guessedSunTValue > _sunTValue)
            {
                (_sunTValue, _guessedSunTValue) = (_guessedSunTValue, _sunTValue);
            }

            // The 0.001 keeps an exact guess from dividing by zero: a gap of 0.1 scores about 990,
            // a gap of 0.5 about 200, and an exact guess 100000.
            _score += 1/(_sunTValue - _guessedSunTValue + 0.001f) * 100;
        }


        // Set even on timeout, so Update stops tracking the guess until the next round resets it.
        _guessed = true;

        _sunInstance.gameObject.SetActive(true);

        foreach (var s in _sliders)
        {
            s.interactable = false;
        }

        _nextRoundBtn.gameObject.SetActive(true);

        // The last round is when the counter equals the total; the next press takes the count past
        // it and opens the score window.
        if (_currentRound == _numberOfTotalRounds)
        {
            _nextRoundBtn.UpdateButtonText(new LocalisedString("finish"));
        }

        UpdateScoreVisuals(oldScore);
    }

    private void ShowModalWindow()
    {
        var message = _heroWindowDefaultMessage.value;
        // For a template such as Score: {0} and a score of 1189.6, the message becomes Score:
        // 1190.
        message = message.Replace("{0}", Mathf.Round(_score).ToString());
        _heroWindowTrigger.message = (LocalisedString)message;
        _heroWindowTrigger.TriggerHeroWindow();
    }

    public void RestartGame()
    {
        _nextRoundBtn.UpdateButtonText(new LocalisedString("next_round"));
        _score = 0;
        _scoreText.text = "0";
        _currentRound = 0;
        NextRound();
    }

    private void ClearScene()
    {
        if (_sunInstance != null)
        {
            _sunInstance.DestroySun();
        }
        if (_guessSunInstance != null)
        {
            _guessSunInstance.DestroySun();
        }

        _sunSpline.ClearLine();
    }

    public void NextRound()
    {
        _currentRound++;

        // Past the last round, the scene is left as it is and only the score window opens.
        if (_currentRound > _numberOfTotalRounds)
        {
            ShowModalWindow();
            return;
        }

        ClearScene();

        InstantiateNewSun();

        if (_useTimer)
        {
            _gameTimer.StartTimer();
        }

        _guessed = false;
        _makingAGuess = false;
        _guessBtn.interactable = true;
        _guessBtn.GetComponent<ButtonSelectionHandler>().Tween(false);
    }

    private void UpdateScoreVisuals(float oldScore)
    {
        var addedScore = _score - oldScore;
        _addedScoreText.text = string.Format("+{0}", Mathf.Round(addedScore));
        _addedScoreText.gameObject.SetActive(true);

        var originalPosition = _addedScoreText.transform.position;
        // The added-score label floats up to world y 4.5 over one second, then jumps back to its
        // stored start and hides, ready for the next round.
        LeanTween.moveY(_addedScoreText.gameObject, 4.5f, 1f).setEaseOutCubic().setOnComplete(() =>
        {
            _addedScoreText.transform.position = originalPosition;
            _addedScoreText.gameObject.SetActive(false);
        });

        // The total counts up from the old score to the new one over one second, rounded each
        // frame.
        LeanTween.value(oldScore, _score, 1f).setOnUpdate((value) =>
        {
            _scoreText.text = Mathf.Round(value).ToString();
        }).setEaseInOutCubic();
    }
}
