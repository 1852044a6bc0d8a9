/// <summary>
/// A localisation key; value is its text in the current language. A string that is not a key shows
/// as itself, so filled-in text can be handed back as a LocalisedString.
/// </summary>
[System.Serializable]
public struct LocalisedString
{
    public string key;

    public string value
    {
        get { return LocalisationSystem.GetLocalisedValue(key); }
    }

    public LocalisedString(string key)
    {
        this.key = key;
    }

    public static implicit operator LocalisedString(string key)
    {
        return new LocalisedString(key);
    }
}
