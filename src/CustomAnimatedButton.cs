using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A Button whose label is a TextLocaliserUI.
/// </summary>
public class CustomAnimatedButton : Button
{
    [SerializeField] private TextLocaliserUI _buttonText;

    public void UpdateButtonText(LocalisedString text)
    {
        _buttonText.UpdateText(text);
    }
}
