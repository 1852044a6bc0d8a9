/*
 * Data asset for one panel alignment: its energy curve, scaled by MaxEnergy, gives the simulated
 * output, and the name, price and advantage and disadvantage lists are display data.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Solar Panel Alignment Configuration", menuName = "SolarAlignment/Solar Alignment Setting SO")]
public class SolarAlignmentSettingSO : ScriptableObject
{
    public LocalisedString SettingName;
    public AnimationCurve EnergyCurve;
    public float MaxEnergy;
    public float InstallationPrice;
    public LocalisedString[] Advantages;
    public LocalisedString[] Disadvantages;
}
