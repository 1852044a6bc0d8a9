using UnityEngine;

/// <summary>
/// A control scheme and the button that shows whether it is the chosen one.
/// </summary>
[System.Serializable]
public class ControlSchemeCard
{
    [SerializeField] private AsteroidsPreferencesSystem.ControlSchemes _controlScheme;
    [SerializeField] private ButtonSelectionHandler _cardSelectionHandler;

    public AsteroidsPreferencesSystem.ControlSchemes ControlScheme
    {
        get { return _controlScheme; }
    }

    public ButtonSelectionHandler CardSelectionHandler
    {
        get { return _cardSelectionHandler; }
    }
}
