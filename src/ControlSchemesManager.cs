/*
 * Keeps the control scheme cards in step with the saved preference: the card for the current
 * scheme is toggled and every other card is untoggled, optionally with tween animations.
 */
using System.Collections.Generic;
using UnityEngine;

public class ControlSchemesManager : MonoBehaviour
{
    [SerializeField] private AsteroidsPreferencesSystem _asteroidsPreferences;

    [SerializeField] private List<ControlSchemeCard> _controlSchemeCards;

    private void Start()
    {
        UpdateControlSchemeUICards(false, false);
    }

    public void UpdateControlSchemeUICards(bool tweenUntoggleAnimation = false)
    {
        // Forwards with the toggle animation off, so only untoggling can be tweened.
        UpdateControlSchemeUICards(tweenUntoggleAnimation, false);
    }

    public void UpdateControlSchemeUICards(bool tweenUntoggleAnimation = false, bool tweenToggleAnimation = false)
    {
        foreach (ControlSchemeCard controlSchemeCard in _controlSchemeCards)
        {
            // The scheme is fetched once per card, loading preferences first if needed.
            if (controlSchemeCard.ControlScheme != _asteroidsPreferences.GetCurrentControlScheme())
                controlSchemeCard.CardSelectionHandler.UntoggleButton(tweenUntoggleAnimation);
            else
                controlSchemeCard.CardSelectionHandler.ToggleButton(tweenToggleAnimation);
        }
    }
}
