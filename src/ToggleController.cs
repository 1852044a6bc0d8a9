/*
 * Keeps a group of child buttons in their toggled or untoggled state. Subclasses decide per button
 * through ShouldToggle, and UpdateButtonToggleState reapplies those decisions whenever the
 * underlying state changes.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class ToggleController : MonoBehaviour
{
    protected List<ButtonSelectionHandler> _buttonSelectionHandlers;

    /// <summary>
    /// Only direct children with a ButtonSelectionHandler are collected, and only once. Buttons
    /// added later are not tracked.
    /// </summary>
    private void Start()
    {
        _buttonSelectionHandlers = new List<ButtonSelectionHandler>();
        foreach(Transform child in transform)
        {
            ButtonSelectionHandler btnSelectionHandler;
            child.TryGetComponent(out btnSelectionHandler);
            if(btnSelectionHandler == null)
            {
                continue;
            }

            _buttonSelectionHandlers.Add(btnSelectionHandler);
        }

        // The first state is applied without animation, so buttons do not tween into place when
        // the scene opens.
        UpdateButtonToggleState(false, false);
    }

    /// <summary>
    /// A call with one argument resolves to this overload, which only animates untoggling. Toggling
    /// then snaps without a tween.
    /// </summary>
    public void UpdateButtonToggleState(bool tweenUntoggleAnimation = false)
    {
        UpdateButtonToggleState(tweenUntoggleAnimation, false);
    }

    public void UpdateButtonToggleState(bool tweenUntoggleAnimation = false, bool tweenToggleAnimation = false)
    {
        foreach(ButtonSelectionHandler btnSelectionHandler in _buttonSelectionHandlers)
        {
            if(ShouldToggle(btnSelectionHandler))
            {
                btnSelectionHandler.ToggleButton(tweenToggleAnimation);
            }
            else
            {
                btnSelectionHandler.UntoggleButton(tweenUntoggleAnimation);
            }
        }
    }

    public abstract bool ShouldToggle(ButtonSelectionHandler btnSelectionHandler);
}
