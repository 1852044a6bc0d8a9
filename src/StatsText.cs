/*
 * Shows one stats line, coloured and prefixed according to whether it is an advantage or a
 * disadvantage.
 */
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
public class StatsText : MonoBehaviour
{
    [SerializeField]
    private Color _advantageColor;
    [SerializeField]
    private Color _disadvantageColor;

    private TextMeshProUGUI _textComponent;

    private void Awake()
    {
        _textComponent = GetComponent<TextMeshProUGUI>();
    }

    public void ChangeText(LocalisedString localisedText, bool isAdvantage)
    {
        string text = localisedText.value;
        // For example, Low cost as an advantage becomes + Low cost in the advantage colour.
        if (isAdvantage)
        {
            _textComponent.color = _advantageColor;
            text = "+ " + text;
        }
        else
        {
            _textComponent.color = _disadvantageColor;
            text = "- " + text;
        }

        _textComponent.text = text;
    }
}
