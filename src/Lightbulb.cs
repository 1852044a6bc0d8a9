using UnityEngine;
using UnityEngine.UI;

public class Lightbulb : MonoBehaviour
{
    private const float MAX_LIGHT_VALUE = 0.5f;
    private const float MIN_LIGHT_VALUE = 0f;

    [SerializeField] private Image _lightEffect;

    private Material _lightEffectMaterial;

    private void Awake()
    {
        // Reading material on an Image returns the shared material, so the bulb sets its own copy
        // on the image and the radius change reaches only this bulb.
        _lightEffectMaterial = new Material(_lightEffect.material);
        _lightEffect.material = _lightEffectMaterial;
        _lightEffectMaterial.SetFloat("_LightRadius", MIN_LIGHT_VALUE);
    }

    public void UpdateLightValue(float energy, float minEnergy, float maxEnergy)
    {
        // Energy in its range maps to a radius of 0 to 0.5.
        float lightValue = ValueMapper.LinearValueMapper(energy, minEnergy, maxEnergy, MIN_LIGHT_VALUE, MAX_LIGHT_VALUE);

        _lightEffectMaterial.SetFloat("_LightRadius", lightValue);
    }
}
