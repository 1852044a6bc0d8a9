/*
 * Switches this object's 2D lights on or off and recolours them to match a light configuration,
 * and passes clicks on it to a router. Awake copies the configured value into the current one.
 * Each later UpdateLightConfiguration call stores the new configuration and asks LightManager for
 * its colour. A colour equal to black means off. Any other colour turns the lights on and tints
 * them.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class LightEmitter : InteractableObject
{
    [SerializeField]
    protected LightManager.LightConfiguration _lightConfiguration;
    [SerializeField]
    protected LightEmitterRouter.LightEmitterType _lightEmitterType;
    [SerializeField]
    protected Light2D _innerLight;    // Some lights have a smaller light inside of the original light.
    [SerializeField]
    protected Light2D _outerLight;

    /// <summary>
    /// Holds the configuration most recently applied. It starts from the serialized one and is
    /// replaced on each update.
    /// </summary>
    protected LightManager.LightConfiguration _currentLightConfiguration;

    protected override void Awake()
    {
        base.Awake();

        _currentLightConfiguration = _lightConfiguration;
    }

    public virtual void UpdateLightConfiguration(LightManager.LightConfiguration configuration)
    {
        _currentLightConfiguration = configuration;

        Color lightColor = LightManager.Instance.GetConfigurationColor(_currentLightConfiguration);

        // A configuration whose colour equals Color.black hides both lights rather than tinting
        // them black.
        if (lightColor == Color.black)
        {
            TurnLightOff();
        }
        else
        {
            TurnLightOn(lightColor);
        }

        // Runs on both the on and the off path, after the lights have been changed.
        ChangeTween();
    }

    protected virtual void TurnLightOff()
    {
        // The inner light is optional. The outer light has no null check, so it must be assigned.
        if (_innerLight != null)
        {
            _innerLight.gameObject.SetActive(false);
        }

        _outerLight.gameObject.SetActive(false);
    }

    protected virtual void TurnLightOn(Color lightColor)
    {
        if (_innerLight != null)
        {
            _innerLight.gameObject.SetActive(true);
            _innerLight.color = lightColor;
        }

        _outerLight.gameObject.SetActive(true);
        _outerLight.color = lightColor;
    }

    protected override void OnMouseDown()
    {
        base.OnMouseDown();

        // A click does not change this emitter's own light. It only hands its emitter type to the
        // router, which decides what changes.
        LightEmitterRouter.Instance.ChangeLightConfiguration(_lightEmitterType);
    }
}
