/*
 * Keeps the chosen control scheme in PlayerPrefs under one key. It loads the scheme on Awake or on
 * the first request, and raises OnGamePreferencesChanged after each change is saved.
 */
using UnityEngine;

public class AsteroidsPreferencesSystem : MonoBehaviour
{
    public enum ControlSchemes
    {
        DirectionalMovement,
        DynamicManeuvering
    }

    public System.Action OnGamePreferencesChanged;

    private bool _loaded;
    private ControlSchemes _currentControlScheme;
    private const string controlSchemeKey = "Asteroids_ControlScheme";

    private void Awake()
    {
        LoadData();
    }

    public void SaveData()
    {
        PlayerPrefs.SetInt(controlSchemeKey, (int)_currentControlScheme);
    }

    public void LoadData()
    {
        // A missing key reads as 0, which is DirectionalMovement.
        int loadedValue = PlayerPrefs.GetInt(controlSchemeKey, 0);

        // Ensure the loaded integer corresponds to a valid enum value
        if (!System.Enum.IsDefined(typeof(ControlSchemes), loadedValue))
            loadedValue = 0; // Default to DirectionalMovement if the loaded value is invalid

        _currentControlScheme = (ControlSchemes)loadedValue;

        _loaded = true;
    }

    public void ChangeToDirectionalControlScheme()
    {
        _currentControlScheme = ControlSchemes.DirectionalMovement;
        SaveData();
        OnGamePreferencesChanged?.Invoke();
    }

    public void ChangeToDynamicControlScheme()
    {
        _currentControlScheme = ControlSchemes.DynamicManeuvering;
        SaveData();
        OnGamePreferencesChanged?.Invoke();
    }

    public ControlSchemes GetCurrentControlScheme()
    {
        // Covers callers that ask for the scheme before this object's Awake has run.
        if (!_loaded) LoadData();

        return _currentControlScheme;
    }

    public bool ControlSchemeAlreadyChosen()
    {
        // True only once SaveData has stored a scheme, not merely because the default was loaded.
        return PlayerPrefs.HasKey(controlSchemeKey);
    }
}
