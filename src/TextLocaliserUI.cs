using TMPro;
using UnityEngine;

/// <summary>
/// Shows a LocalisedString on the TextMeshProUGUI beside it, again whenever the language changes.
/// </summary>
[RequireComponent(typeof(TextMeshProUGUI))]
public class TextLocaliserUI : MonoBehaviour
{
    [SerializeField] private LocalisedString _localisedString;

    private TextMeshProUGUI _textField;

    private void Start()
    {
        LocalisationSystem.OnLanguageChanged += ShowText;
        ShowText();
    }

    private void OnDestroy()
    {
        LocalisationSystem.OnLanguageChanged -= ShowText;
    }

    public void UpdateText(LocalisedString localisedString)
    {
        _localisedString = localisedString;
        ShowText();
    }

    /// <summary>
    /// The number of characters shown.
    /// </summary>
    public int GetTextSize()
    {
        return TextField().text.Length;
    }

    private void ShowText()
    {
        TextField().text = _localisedString.value;
    }

    /// <summary>
    /// Found on first use, as callers may update a text that has not woken up yet.
    /// </summary>
    private TextMeshProUGUI TextField()
    {
        if (_textField == null)
        {
            _textField = GetComponent<TextMeshProUGUI>();
        }

        return _textField;
    }
}
