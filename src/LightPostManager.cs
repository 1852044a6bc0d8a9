/*
 * Puts one light-post prefab at each emitter position, chosen by a post configuration (Default,
 * Uncovered or Covered) through a matching asset. It also cycles the light configuration on click.
 * The manager tracks its own share of the scene light level so it can subtract that share before
 * adding the next one. Each change steps the light configuration. Only when the configuration
 * reaches Off does the post configuration advance, and then every post prefab is replaced.
 */
using System.Collections.Generic;

using UnityEngine;

public class LightPostManager : LightEmitterManager
{
    public enum LightPostConfiguration
    {
        Default,
        Uncovered,
        Covered
    };

    [Header("Configurations")]
    [SerializeField]
    private LightPostConfiguration _lightPostConfig;

    [Header("Scriptable Objects")]
    [SerializeField]
    private LightPostSO _defaultLightPostSO;
    [SerializeField]
    private LightPostSO _uncoveredLightPostSO;
    [SerializeField]
    private LightPostSO _coveredLightPostSO;

    /// <summary>
    /// Built in Awake from the three serialized assets. An unassigned asset is stored as null, and
    /// lookups check for that.
    /// </summary>
    private Dictionary<LightPostConfiguration, LightPostSO> _lightPostConfigurationDictionary;
    /// <summary>
    /// The amount this manager last added to the scene level. Start sets it to 0, so the first
    /// subtraction changes nothing.
    /// </summary>
    private float _currentLightMultiplier;

    private void Awake()
    {
        _lightPostConfigurationDictionary = new()
        {
            [LightPostConfiguration.Default] =_defaultLightPostSO,
            [LightPostConfiguration.Uncovered] = _uncoveredLightPostSO,
            [LightPostConfiguration.Covered] = _coveredLightPostSO
        };
    }

    private void Start()
    {
        _currentLightMultiplier = 0f;

        UpdateLightPosts();
    }

    public void UpdateLightPosts(bool hideHints = false)
    {
        UpdateLightPosts(_lightPostConfig, hideHints);
    }

    public void UpdateLightPosts(LightPostConfiguration configuration, bool hideHints = false)
    {
        _lightPostConfig = configuration;

        // The returned bool is ignored. A missing key and a null asset both leave the variable
        // null, and both are caught below.
        _lightPostConfigurationDictionary.TryGetValue(_lightPostConfig, out LightPostSO configLightPostSO);

        if (configLightPostSO == null)
        {
            return;
        }

        UpdateLightPosts(configLightPostSO, hideHints);
    }

    public void UpdateLightPosts(LightPostSO configLightPostSO, bool hideHints = false)
    {
        foreach (Transform emitterPosition in _lightEmitterPositions)
        {
            foreach (LightEmitter lightEmitter in emitterPosition.GetComponentsInChildren<LightEmitter>())
            {
                // Destroy takes effect at the end of the frame, so the old emitters can still be
                // found until then.
                Destroy(lightEmitter.gameObject);
            }

            // One new post is created per position. The asset must be non-null here, because this
            // overload does not check it.
            LightEmitter newLightPost = Instantiate(configLightPostSO.lightPostPrefab, emitterPosition);
            // A new post receives the manager's current light configuration, so a rebuild needs no
            // separate emitter update.
            newLightPost.UpdateLightConfiguration(_lightConfig);

            if (hideHints)
            {
                newLightPost.HideHint(false);
            }
        }
    }

    public override void ChangeEmitterLightConfiguration()
    {
        bool changePostPosition = SetNextLightConfiguration();

        if (changePostPosition)
        {
            // Rebuilding the posts already applies the new light configuration, so the emitter
            // update below is skipped.
            UpdateLightPosts(hideHints: true);

            return;
        }

        UpdateLightEmmiters(hideHint: true);
    }

    /// <summary>
    /// Get next position configuration.
    /// </summary>
    /// <returns>True if it affects the light posts position</returns>
    private bool SetNextLightConfiguration()
    {
        // Removes the previous share first. For example, a configuration multiplier of 0.5 plus a
        // post multiplier of 0.3 added 0.8, so 0.8 is subtracted here before the new share is
        // worked out.
        LightManager.Instance.ChangeSceneLightLevel(-_currentLightMultiplier);

        _lightConfig = LightManager.GetNextLightConfiguration(_lightConfig);
        _currentLightMultiplier = LightManager.Instance.GetLightConfigurationLightMultiplier(_lightConfig);

        if (_lightConfig != LightManager.LightConfiguration.Off)
        {
            _lightPostConfigurationDictionary.TryGetValue(_lightPostConfig, out LightPostSO configLightPostSO);

            if (configLightPostSO == null)
            {
                // Without a post asset the scene level is not restored, so this manager's light is
                // left out of the total and nothing is kept to subtract on the next change.
                _currentLightMultiplier = 0f;

                return false;
            }

            // The post asset's multiplier is added on top of the configuration's own multiplier.
            _currentLightMultiplier += configLightPostSO.lightMultiplier;
        }

        // For any configuration other than Off, the new share is added and the posts stay in
        // place. Only reaching Off moves on to the post cycle below.
        if (_lightConfig != LightManager.LightConfiguration.Off)
        {
            LightManager.Instance.ChangeSceneLightLevel(_currentLightMultiplier);

            return false;
        }

        // Cycles Default to Uncovered to Covered and back to Default. Returning true makes the
        // caller rebuild the posts. Any value outside the three returns false.
        switch (_lightPostConfig)
        {
            case LightPostConfiguration.Default:
                _lightPostConfig = LightPostConfiguration.Uncovered;

                return true;
            case LightPostConfiguration.Uncovered:
                _lightPostConfig = LightPostConfiguration.Covered;

                return true;
            case LightPostConfiguration.Covered:
                _lightPostConfig = LightPostConfiguration.Default;

                return true;
            default:
                return false;
        };
    }
}
