/*
 * Toggles pause on the input manager's pause action, but only while PauseManager.CanPause holds;
 * otherwise presses do nothing. Pausing shows the menu, hides the listed objects and pauses the
 * game, and unpausing reverses each step.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    #region Serialized Variables

    [SerializeField] private GameObject _pauseMenu;
    [SerializeField] private GameObject[] _objectsToHide;

    #endregion

    #region Private Variables

    private InputManager _inputManager;
    private PauseManager _pauseManager;

    #endregion

    #region Monobehaviour methods

    private void Start()
    {
        // Both singletons must be set before this Start, since the handler uses them on every
        // press.
        _inputManager = InputManager.Instance;
        _pauseManager = PauseManager.Instance;

        _inputManager.OnPausePressedAction += HandlePause;
    }

    #endregion

    #region Custom Methods

    private void HandlePause()
    {
        if (_pauseManager.IsPaused && _pauseManager.CanPause)
        {
            _pauseMenu.SetActive(false);
            ShowObjects();
            _pauseManager.UnpauseGame();
        }
        else if (_pauseManager.CanPause)
        {
            _pauseMenu.SetActive(true);
            HideObjects();
            _pauseManager.PauseGame();
        }
    }

    private void HideObjects()
    {
        foreach (var obj in _objectsToHide)
        {
            obj.SetActive(false);
        }
    }

    private void ShowObjects()
    {
        foreach (var obj in _objectsToHide)
        {
            // Every listed object is reactivated, whatever its state before pausing.
            obj.SetActive(true);
        }
    }

    #endregion
}
