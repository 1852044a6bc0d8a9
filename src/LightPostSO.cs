/*
 * Data asset pairing a light post prefab with its sprite and light multiplier.
 */
using UnityEngine;

[CreateAssetMenu(
    fileName = "New Light Post",
    menuName = "LightVsStars/Light Post SO")]
public class LightPostSO : ScriptableObject
{
    public LightEmitter lightPostPrefab;
    public Sprite sprite;
    public float lightMultiplier;
}
