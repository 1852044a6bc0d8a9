/// <summary>
/// Marks as toggled the button whose LanguageSelection matches the current localisation language.
/// </summary>
public class LanguageSelectionToggle : ToggleController
{
	public override bool ShouldToggle(ButtonSelectionHandler btnSelectionHandler)
	{
		LanguageSelection languageSelection;
		btnSelectionHandler.TryGetComponent(out languageSelection);
		if (languageSelection == null)
		{
			return false;
		}

		return languageSelection.Language == LocalisationSystem.CurrentLanguage;
	}
}
