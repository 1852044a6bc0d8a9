/*
 * Dims a star's material brightness as the scene light level rises. Awake reads the material's
 * starting values and keeps them as maximums. While the star is enabled, every scene light level
 * event stores the new level and recomputes the brightness, which is then written back to the
 * material.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class Star : MonoBehaviour
{
    [SerializeField]
    [Range(0, 1000)]
    private float _lightLevelInfluence = 100;
    [SerializeField]
    [Range(0, 100)]
    private float _lightLevel;
    /// <summary>
    /// Renderer.material returns this star's own instance, so changes do not reach other stars that
    /// share the material.
    /// </summary>
    private Material _material;

    private float _currentClipThreshold;
    private float _maximumClipThreshold;

    private float _currentBrightnessPower;
    private float _maximumBrightnessPower;

    private float _currentBrightness;
    private float _maximumBrightness;

    private const string CLIP_THRESHOLD = "_Clip_Threshold";
    private const string BRIGHTNESS_POWER = "_Brightness_Power";
    private const string BRIGHTNESS = "_Brightness";

    private void Awake()
    {
        _material = gameObject.GetComponent<SpriteRenderer>().material;
        _currentClipThreshold = _material.GetFloat(CLIP_THRESHOLD);
        // The starting values are read once in Awake. All later values are scaled down from these
        // maximums.
        _maximumClipThreshold = _currentClipThreshold;
        _currentBrightnessPower = _material.GetFloat(BRIGHTNESS_POWER);
        _maximumBrightnessPower = _currentBrightnessPower;
        _currentBrightness = _material.GetFloat(BRIGHTNESS);
        _maximumBrightness = _currentBrightness;
    }

    private void OnEnable()
    {
        LightManager.Instance.OnSceneLightLevelChanged += ChangeLightLevel;
    }

    private void OnDisable()
    {
        // Unsubscribing on disable means a disabled star ignores level changes until it is enabled
        // again.
        LightManager.Instance.OnSceneLightLevelChanged -= ChangeLightLevel;
    }

    /// <summary>
    /// Reapplies the stored level; the event calls the overload below with the new scene level.
    /// </summary>
    public void ChangeLightLevel() => ChangeLightLevel(_lightLevel);

    public void ChangeLightLevel(float lightLevel)
    {
        // The level is stored so that the overload with no argument can reapply it.
        _lightLevel = lightLevel;

        _currentBrightness = CalculateBrightness();

        _material.SetFloat(BRIGHTNESS, _currentBrightness);
    }

    private float CalculateClipTreshold() => Mathf.Clamp(_maximumClipThreshold * (1f - _lightLevel / 100f), 0.9f, _maximumClipThreshold);

    private float CalculateBrightnessPower() => Mathf.Clamp(_maximumBrightnessPower * (1f - _lightLevel / 100f), 1, _maximumBrightnessPower);

    /// <summary>
    /// For example, a maximum of 2, a level of 50 and an influence of 100 give 2 × (1 − 0.5 × 1) =
    /// 1. At an influence of 200 the same level gives 0. Level 0 keeps the maximum. Results below 0
    /// are clamped to 0.
    /// </summary>
    private float CalculateBrightness() => Mathf.Clamp(_maximumBrightness * (1f - (_lightLevel / 100f) * (_lightLevelInfluence / 100f)), 0, _maximumBrightness);
}
