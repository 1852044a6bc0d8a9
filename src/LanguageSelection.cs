using UnityEngine;

/// <summary>
/// Sits on a language button; the button's click calls SelectLanguage.
/// </summary>
public class LanguageSelection : MonoBehaviour
{
    [SerializeField] private LocalisationSystem.Language _language;

    public LocalisationSystem.Language Language
    {
        get { return _language; }
    }

    public void SelectLanguage()
    {
        LocalisationSystem.CurrentLanguage = _language;
    }
}
