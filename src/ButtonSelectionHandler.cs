using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a button as toggled by a larger scale. Tweens use unscaled time, so they also run while the
/// game is paused.
/// </summary>
[RequireComponent(typeof(Selectable))]
public class ButtonSelectionHandler : MonoBehaviour
{
    [SerializeField] private float _toggledScale = 1.1f;
    [SerializeField] private float _tweenTime = 0.1f;

    private bool _isToggled;

    public void ToggleButton(bool tween)
    {
        _isToggled = true;
        ShowState(tween);
    }

    public void UntoggleButton(bool tween)
    {
        _isToggled = false;
        ShowState(tween);
    }

    /// <summary>
    /// A disabled button cannot be clicked and shows untoggled; enabling shows its state again.
    /// </summary>
    public void Enable(bool tween)
    {
        GetComponent<Selectable>().interactable = true;
        ShowState(tween);
    }

    public void Disable(bool tween)
    {
        GetComponent<Selectable>().interactable = false;
        ShowState(tween);
    }

    /// <summary>
    /// Tweens to the toggled or the normal scale without changing the stored state.
    /// </summary>
    public void Tween(bool toggled)
    {
        LeanTween.cancel(gameObject);
        LeanTween.scale(gameObject, GetScale(toggled), _tweenTime).setIgnoreTimeScale(true);
    }

    private void ShowState(bool tween)
    {
        bool toggled = _isToggled && GetComponent<Selectable>().interactable;
        if (tween)
        {
            Tween(toggled);
            return;
        }

        LeanTween.cancel(gameObject);
        transform.localScale = GetScale(toggled);
    }

    private Vector3 GetScale(bool toggled)
    {
        return Vector3.one * (toggled ? _toggledScale : 1f);
    }
}
