/*
 * Wires the player's death and preference changes to the game flow. On start it hides the cursor,
 * allows pausing and applies the saved control scheme. On death it freezes the game and shows a
 * hero window reporting the survival time. RestartGame reopens pausing before unpausing and then
 * reloads the scene.
 */
using TMPro;
using UnityEngine;

public class AsteroidsGameManager : MonoBehaviour
{
    [SerializeField] private Timer _gameTimer;

    [SerializeField] private AsteroidsPreferencesSystem _gamePreferences;

    private AsteroidsPlayer _playerInstance;

    private HeroWindowTrigger _heroWindowTrigger;

    private void Start()
    {
        Cursor.visible = false;

        _playerInstance = AsteroidsPlayer.Instance;

        PauseManager.Instance.SetCanPause(true);

        InitiateComponents();

        ConnectToEvents(true);

        // At the start set the player movement controls to the one the player has (is) using
        _playerInstance.ChangeMovementController(_gamePreferences.GetCurrentControlScheme());
    }

    private void ConnectToEvents(bool connect)
    {
        if (connect)
        {
            AsteroidsPlayer.Instance.OnPlayerDied += GameOver;

            _gamePreferences.OnGamePreferencesChanged += UpdateGamePreferences;
        }
        else
        {
            AsteroidsPlayer.Instance.OnPlayerDied -= GameOver;

            _gamePreferences.OnGamePreferencesChanged -= UpdateGamePreferences;
        }
    }

    private void InitiateComponents()
    {
        _heroWindowTrigger = GetComponent<HeroWindowTrigger>();
    }

    private void UpdateGamePreferences()
    {
        _playerInstance.ChangeMovementController(_gamePreferences.GetCurrentControlScheme());
    }

    private void GameOver()
    {
        // Hero Window Logic
        PauseManager.Instance.PauseGame();
        PauseManager.Instance.SetCanPause(false);
        Time.timeScale = 0;

        // The {0} and {1} placeholders in the localised text are replaced by the timer's minutes
        // and seconds.
        string message = _heroWindowTrigger.message.value;
        message = message.Replace("{0}", _gameTimer.GetMinutes().ToString());
        message = message.Replace("{1}", _gameTimer.GetSeconds().ToString());
        _heroWindowTrigger.message = (LocalisedString)message;
        _heroWindowTrigger.TriggerHeroWindow();
    }

    public void RestartGame()
    {
        // CanPause is restored first because UnpauseGame returns early while it is false.
        PauseManager.Instance.SetCanPause(true);
        PauseManager.Instance.UnpauseGame();
        SceneController.Instance.RestartScene();
    }
}
