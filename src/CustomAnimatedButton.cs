using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A Button whose label is a TextLocaliserUI; without one set, the first in its children is used.
/// </summary>
public class CustomAnimatedButton : Button
{
    [SerializeField] private TextLocaliserUI _buttonText;

    public void UpdateButtonText(LocalisedString text)
    {
        if (_buttonText == null)
        {
            _buttonText = gameObject.GetComponentsInChildren<TextLocaliserUI>(true)[0];
        }

        _buttonText.UpdateText(text);
    }
}
