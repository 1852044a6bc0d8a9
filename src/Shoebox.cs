/*
 * Turns normalized 0 to 1 slider values into transforms of a shoebox model: rotation of the box
 * about z, the width of two cover pieces around a hole, and the width and x position of a solar
 * panel. Each mapped value goes through MapSliderValues, which clamps its input to 0..1 and
 * interpolates linearly. The last hole value is kept for GetHoleWidth.
 */
using UnityEngine;

public class Shoebox : MonoBehaviour
{
    [Header("Shoebox Rotation")]
    [SerializeField] private float _minimumAngle = -90;
    [SerializeField] private float _maximumAngle = 90;

    [Space]
    [Header("Shoebox Cover")]
    [SerializeField] private float _minimumCoverScale = 0.015f;
    [SerializeField] private float _maximumCoverScale = 0.06f;

    [SerializeField] private GameObject _leftCover;
    [SerializeField] public Transform LeftCoverLightPoint;

    [SerializeField] private GameObject _rightCover;
    [SerializeField] public Transform RightCoverLightPoint;

    [Space]
    [Header("Solar Panel")]
    [SerializeField] private float _minimumSolarPanelScale = 0.2f;
    [SerializeField] private float _maximumSolarPanelScale = 1f;

    [SerializeField] private GameObject _solarPanelMask;
    [SerializeField] private GameObject _solarPanel;

    private float _holeWidth;

    private void Start()
    {
        // With the default bounds, 0.5 maps the cover x scale to the midpoint: 0.06 + (0.015 -
        // 0.06) * 0.5 = 0.0375.
        HandleHoleSize(0.5f);
    }

    public void HandleBoxRotation(float angleValue)
    {
        float newZ = MapSliderValues(angleValue, _minimumAngle, _maximumAngle);

        // A zero-duration tween applies the angle at once. For example, 0.25 gives -90 + 180 *
        // 0.25 = -45 degrees.
        LeanTween.rotateZ(gameObject, newZ, 0);
    }

    public void HandleHoleSize(float holeValue)
    {
        // invert the input values for the cover x scale
        // this way 0 is widest and 1 is the narrowest
        float newXScale = MapSliderValues(holeValue, _maximumCoverScale, _minimumCoverScale);

        Vector3 newScale = _leftCover.transform.localScale;
        newScale.x = newXScale;
        _leftCover.transform.localScale = newScale;
        // Both covers take the left cover's y and z plus the new x, so the right cover always
        // matches the left one in size.
        _rightCover.transform.localScale = newScale;

        // Stores the raw input, not the clamped value or the resulting cover scale.
        _holeWidth = holeValue;
    }

    public void HandleSolarPanelSize(float solarPanelSize)
    {
        float newXScale = MapSliderValues(solarPanelSize, _minimumSolarPanelScale, _maximumSolarPanelScale);

        Vector3 newScale = _solarPanelMask.transform.localScale;
        newScale.x = newXScale;
        _solarPanelMask.transform.localScale = newScale;
    }

    public void HandleSolarPanelMovement(float movementValue)
    {
        Vector3 newPosition = _solarPanel.transform.localPosition;
        // Used directly as a local x position, with no mapping or clamping.
        newPosition.x = movementValue;
        _solarPanel.transform.localPosition = newPosition;
    }

    private float MapSliderValues(float value, float minOutput, float maxOutput)
    {
        value = Mathf.Clamp(value, 0f, 1f);

        return minOutput + ((maxOutput - minOutput) * value);
    }

    public float GetHoleWidth()
    {
        return _holeWidth;
    }
}
