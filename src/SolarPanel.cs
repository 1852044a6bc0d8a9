/*
 * Estimates the power a solar panel inside a shoebox receives from the current sun. FixedUpdate
 * casts three 2D rays from the sun past the box's cover edges and at the panel, recording whether
 * light lands on the Player-tagged collider and what fraction of the panel's width it covers.
 * Update turns that fraction and the panel's angle to the sun into watts for the lightbulb and the
 * text readout. Nothing runs until SetCurrentSunInstance supplies a sun.
 */
using TMPro;
using UnityEngine;

public class SolarPanel : MonoBehaviour
{
    [SerializeField]
    private Lightbulb _lightbulb;
    [SerializeField]
    private TextMeshProUGUI _outputDisplay;
    [SerializeField]
    private Shoebox _shoeBox;
    [SerializeField]
    private SpriteMask _solarPanelMask;

    [Space, SerializeField]
    private Transform _leftPoint;
    [SerializeField]
    private Transform _rightPoint;

    [Header("Debug")]
    [SerializeField]
    private bool _debugMode;

    private Sun _sunInstance;
    private float _currentEnergy;
    private bool _isReceivingLight;
    private float _percentageOfReceivedLight;

    private const float MAX_ENERGY = 450;
    private const float MIN_ENERGY = 0;

    private void FixedUpdate()
    {
        if (_sunInstance == null)
        {
            return;
        }

        _isReceivingLight = IsReceivingLight(out _percentageOfReceivedLight);
    }

    private void Update()
    {
        if (_debugMode && _sunInstance != null)
        {
            DebugLines();
        }

        if (_sunInstance == null)
        {
            return;
        }

        // Without light the output is zero, whatever the angle.
        _currentEnergy = _isReceivingLight ? CalculateEnergyProduced() : 0;

        _lightbulb.UpdateLightValue(_currentEnergy, MIN_ENERGY, MAX_ENERGY) ;
        // The 0 format rounds to a whole number, so 359.6 shows as 360W.
        _outputDisplay.text = $"{_currentEnergy:0}W";
    }

    private float CalculateEnergyProduced()
    {
        var sunDirectionVector = _sunInstance.transform.position - transform.position;
        sunDirectionVector = sunDirectionVector.normalized;
        // The dot product of unit vectors is the cosine of the angle between the panel's up axis
        // and the sun: 1 facing it, 0 side-on, negative behind, then clamped to 0.
        var produceAngleValue = Vector3.Dot(sunDirectionVector, transform.up);

        produceAngleValue = Mathf.Clamp01(produceAngleValue);

        // For example, facing the sun squarely with three quarters of the panel lit gives 400
        // times 1.2 times 0.75, or 360 W.
        float totalEnergy = 400 * (produceAngleValue * 1.2f) * _percentageOfReceivedLight;
        Debug.Log(totalEnergy);
        return totalEnergy;
    }

    public void SetCurrentSunInstance(Sun sunInstance)
    {
        _sunInstance = sunInstance;
    }

    private float CalulateMaximumAngleTreshold()
    {
        return ValueMapper.LinearValueMapper(_solarPanelMask.transform.localScale.x,
                                                   0.2f, 1f,
                                                   0.999f, 0.65f);
    }

    private float CalulateMinimumAngleTreshold()
    {
        var holeWidth = _shoeBox.GetHoleWidth();
        return ValueMapper.LinearValueMapper(holeWidth, 0f, 1f, 0.85f, 0.25f);
    }

    private bool IsReceivingLight(out float percentageOfReceivingLight)
    {
        bool isReceivingLight = false;

        var leftPoint = _leftPoint.position;
        var rightPoint = _rightPoint. position;

        // The rays cross: the sun's left edge aims at the cover's right light point and its right
        // edge at the left one, so each ray bounds the opposite side of the lit patch.
        var direction = _shoeBox.RightCoverLightPoint.position - _sunInstance.LeftLightPoint.position;
        var leftHit = Physics2D.Raycast(_sunInstance.LeftLightPoint.position, direction);
        // A hit on the Player-tagged collider moves the lit patch's right end to where the ray
        // lands.
        if (leftHit.collider != null && leftHit.collider.gameObject.CompareTag("Player"))
        {
            rightPoint = leftHit.point;
            isReceivingLight = true;
        }

        direction = _shoeBox.LeftCoverLightPoint.position - _sunInstance.RightLightPoint.position;
        var rightHit = Physics2D.Raycast(_sunInstance.RightLightPoint.position, direction);
        if (rightHit.collider != null && rightHit.collider.gameObject.CompareTag("Player"))
        {
            leftPoint = rightHit.point;
            isReceivingLight = true;
        }

        direction = transform.position - _sunInstance.transform.position;
        var centerHit = Physics2D.Raycast(_sunInstance.transform.position, direction);
        // The centre ray only decides whether any light arrives; it does not move the patch ends.
        if (centerHit.collider != null && centerHit.collider.gameObject.CompareTag("Player"))
        {
            isReceivingLight = true;
        }

        if (isReceivingLight == false)
        {
            percentageOfReceivingLight = 0;
        }
        else
        {
            // For example, a panel 2 units wide with hit points 1.5 apart gives 0.75; an edge
            // whose ray missed keeps its panel end point.
            float totalWidth = Vector3.Distance(_leftPoint.position, _rightPoint.position);
            percentageOfReceivingLight = Vector3.Distance(leftPoint, rightPoint)/totalWidth;
        }

        return isReceivingLight;
    }

    private void DebugLines()
    {
        // Draws the same three rays in red, green and blue up to their hit points, for viewing in
        // the Scene view.
        var direction = _shoeBox.RightCoverLightPoint.position - _sunInstance.LeftLightPoint.position;
        var hit = Physics2D.Raycast(_sunInstance.LeftLightPoint.position, direction);
        Debug.DrawLine(_sunInstance.LeftLightPoint.position, hit.point, Color.red);

        direction = _shoeBox.LeftCoverLightPoint.position - _sunInstance.RightLightPoint.position;
        hit = Physics2D.Raycast(_sunInstance.RightLightPoint.position, direction);
        Debug.DrawLine(_sunInstance.RightLightPoint.position, hit.point, Color.green);

        direction = transform.position - _sunInstance.transform.position;
        hit = Physics2D.Raycast(_sunInstance.transform.position, direction);
        Debug.DrawLine(_sunInstance.transform.position, hit.point, Color.blue);
    }
}
