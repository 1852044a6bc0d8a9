/*
 * Tints the lower part of the sky near the ends of the day. The shader's bottom colour influence
 * is set to zero between 0.2 and 0.8; outside that band, the mapper is given ranges from 0.3 at
 * dayTime 0 down to 0 at 0.2, and from 0 at 0.8 up to 0.3 at 1.
 */
using UnityEngine;

public class SolarAlignSky : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer _skySpriteRenderer;

    private Material _skyMaterial;

    private const float MAX_BOTTOM_COLOR_VALUE = 0.3f;

    private void Awake()
    {
        _skyMaterial = _skySpriteRenderer.material;
        _skyMaterial.SetFloat("_Bottom_Color_Influence", 0);
    }

    public void UpdateBottomColorValue(float dayTime)
    {
        // Values of exactly 0.2 or 0.8 fall through to the mapped branches below.
        if (dayTime > 0.2f && dayTime < 0.8f)
        {
            _skyMaterial.SetFloat("_Bottom_Color_Influence", 0);
            return;
        }

        var bottomColorValue = 0.0f;
        if (dayTime <= 0.2f)
        {
            bottomColorValue = ValueMapper.LinearValueMapper(dayTime, 0, 0.2f, MAX_BOTTOM_COLOR_VALUE, 0f);
        }

        if (dayTime >= 0.8f)
        {
            bottomColorValue = ValueMapper.LinearValueMapper(dayTime, 0.8f, 1, 0f, MAX_BOTTOM_COLOR_VALUE);
        }
        
        _skyMaterial.SetFloat("_Bottom_Color_Influence", bottomColorValue);
    }
}
