/*
 * Data asset describing one moon phase: its sprites, light multiplier and star cover threshold.
 */
using UnityEngine;

[CreateAssetMenu(
    fileName = "New Light Post",
    menuName = "LightVsStars/Moon Phase SO")]
public class MoonPhaseSO : ScriptableObject
{
    public Moon.MoonPhases moonPhase;
    public Sprite moonSprite;
    public Sprite moonlightSprite;
    public float lightMultiplier;
    [Range(0.01f, 1.1f)] public float starCoverThreshold;
}
