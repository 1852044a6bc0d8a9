/*
 * Pauses by zeroing the time scale, showing the cursor and switching to the UI action map.
 * Unpauses by restoring the time scale and switching to a chosen map. Both do nothing while
 * CanPause is false.
 */
using UnityEngine;

public class PauseManager : MonoBehaviour
{
    public static PauseManager Instance { get; private set; }

    public bool IsPaused { get; private set; }
    public bool CanPause { get; private set; }

    [SerializeField] private InputManager.ActionMaps _unpauseActionMap;

    private void Awake()
    {
        // Only the first manager becomes the instance.
        if (Instance == null)
            Instance = this;

        // Starts true when the time scale is already 0.
        IsPaused = Time.timeScale == 0;

        CanPause = true;
    }

    public void PauseGame()
    {
        if (!CanPause) return;

        IsPaused = true;
        Time.timeScale = 0;

        Cursor.visible = true;

        InputManager.PlayerInput.SwitchCurrentActionMap("UI");
    }

    public void UnpauseGame()
    {
        UnpauseGame(_unpauseActionMap, false);
    }

    public void UnpauseGameKeepUIActionMap()
    {
        UnpauseGame(InputManager.ActionMaps.UI, true);
    }

    public void UnpauseGame(InputManager.ActionMaps unpauseActionMap, bool showCursor)
    {
        if (!CanPause) return;

        IsPaused = false;
        Time.timeScale = 1;

        Cursor.visible = showCursor;

        string actionMapName;
        // A map without a dictionary entry leaves the name empty, so the current action map stays.
        InputManager.Instance.actionMapsDictionary.TryGetValue(unpauseActionMap, out actionMapName);

        if (!string.IsNullOrEmpty(actionMapName))
            InputManager.PlayerInput.SwitchCurrentActionMap(actionMapName);
    }

    public void SetCanPause(bool canPause)
    {
        CanPause = canPause;
    }
}
