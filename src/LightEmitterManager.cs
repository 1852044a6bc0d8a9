/*
 * Keeps one light configuration for a group of emitters found under the given positions and pushes
 * it to each of them. Start applies the configuration and reports a change from Off to it, so the
 * scene light level gains this group's share. ChangeEmitterLightConfiguration steps to the next
 * configuration and reports the old and new values. It then stores the new one and reapplies it
 * with hints hidden.
 */
using UnityEngine;

public class LightEmitterManager : MonoBehaviour
{
    [SerializeField]
    protected LightManager.LightConfiguration _lightConfig;
    [SerializeField]
    protected Transform[] _lightEmitterPositions;
    [SerializeField]
    protected bool _usesOrangeLight;

    private void Start()
    {
        UpdateLightEmmiters();

        LightManager.Instance.ChangeSceneLightLevel(LightManager.LightConfiguration.Off, _lightConfig);
    }

    protected virtual void UpdateLightEmmiters(bool hideHint = false)
    {
        foreach (Transform emitterPosition in _lightEmitterPositions)
        {
            // GetComponentsInChildren also checks the position's own object, so an emitter placed
            // directly on a position is included.
            foreach (LightEmitter lightEmitter in emitterPosition.GetComponentsInChildren<LightEmitter>())
            {
                lightEmitter.UpdateLightConfiguration(_lightConfig);

                if (hideHint)
                {
                    lightEmitter.HideHint(true);
                }
            }
        }
    }

    public virtual void ChangeEmitterLightConfiguration()
    {
        LightManager.LightConfiguration nextLightConfiguration = LightManager.GetNextLightConfiguration(_lightConfig);

        // Orange is skipped only once. The configuration after Orange is used as it is.
        if (!_usesOrangeLight && nextLightConfiguration == LightManager.LightConfiguration.Orange)
        {
            nextLightConfiguration = LightManager.GetNextLightConfiguration(nextLightConfiguration);
        }

        // This must run before the assignment below, because it needs the old configuration to
        // take back that configuration's share.
        LightManager.Instance.ChangeSceneLightLevel(_lightConfig, nextLightConfiguration);

        _lightConfig = nextLightConfiguration;

        UpdateLightEmmiters(true);
    }
}
