using System;
using UnityEngine;

/// <summary>
/// Colours and light multipliers of the light configurations, and the scene light level: the sum of
/// every change made to it (0 to 100 in use).
/// </summary>
public class LightManager : MonoBehaviour
{
    /// <summary>
    /// Emitters cycle in this order and wrap back to Off.
    /// </summary>
    public enum LightConfiguration
    {
        Off,
        Orange,
        White
    }

    public static LightManager Instance { get; private set; }

    public event Action<float> OnSceneLightLevelChanged;

    // Off is always black with no light.
    [Header("Orange")]
    [SerializeField] private Color _orangeColor = new Color(1f, 0.6f, 0.2f, 1f);
    [SerializeField] private float _orangeLightMultiplier = 10f;

    [Header("White")]
    [SerializeField] private Color _whiteColor = Color.white;
    [SerializeField] private float _whiteLightMultiplier = 20f;

    private float _sceneLightLevel;

    private void Awake()
    {
        Instance = this;
    }

    public Color GetConfigurationColor(LightConfiguration configuration)
    {
        switch (configuration)
        {
            case LightConfiguration.Orange:
                return _orangeColor;
            case LightConfiguration.White:
                return _whiteColor;
            default:
                return Color.black;
        }
    }

    public float GetLightConfigurationLightMultiplier(LightConfiguration configuration)
    {
        switch (configuration)
        {
            case LightConfiguration.Orange:
                return _orangeLightMultiplier;
            case LightConfiguration.White:
                return _whiteLightMultiplier;
            default:
                return 0f;
        }
    }

    public static LightConfiguration GetNextLightConfiguration(LightConfiguration configuration)
    {
        int count = Enum.GetValues(typeof(LightConfiguration)).Length;
        return (LightConfiguration)(((int)configuration + 1) % count);
    }

    public void ChangeSceneLightLevel(float change)
    {
        _sceneLightLevel += change;
        OnSceneLightLevelChanged?.Invoke(_sceneLightLevel);
    }

    /// <summary>
    /// Adds the difference between the two configurations' multipliers.
    /// </summary>
    public void ChangeSceneLightLevel(LightConfiguration previous, LightConfiguration next)
    {
        ChangeSceneLightLevel(GetLightConfigurationLightMultiplier(next) - GetLightConfigurationLightMultiplier(previous));
    }
}
