using UnityEngine;

[CreateAssetMenu(fileName = "New Air Pollution Action", menuName = "AirPollution/Air Pollution Action SO")]
public class AirPollutionActionSO : ScriptableObject
{
    public LocalisedString Name;
    public LocalisedString Description;
    /// <summary>
    /// Positive points pollute, negative points are sustainable.
    /// </summary>
    public int PollutionPoints;
    /// <summary>
    /// Optional prefab placed on the card's front.
    /// </summary>
    public GameObject Label;

    public bool HasLabel()
    {
        return Label != null;
    }
}
