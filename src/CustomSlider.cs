using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Passes each value change of the Slider beside it on as a plain C# event.
/// </summary>
[RequireComponent(typeof(Slider))]
public class CustomSlider : MonoBehaviour
{
    public event Action<float> OnSliderValueUpdated;

    private Slider _slider;

    public float CurrentValue
    {
        get { return _slider.value; }
    }

    private void Awake()
    {
        _slider = GetComponent<Slider>();
        _slider.onValueChanged.AddListener(SliderValueChanged);
    }

    private void SliderValueChanged(float value)
    {
        OnSliderValueUpdated?.Invoke(value);
    }
}
