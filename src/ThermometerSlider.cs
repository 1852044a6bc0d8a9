using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Eases the thermometer fill and label toward each broadcast temperature.
/// </summary>
[RequireComponent(typeof(Slider))]
public class ThermometerSlider : MonoBehaviour
{
    private Slider _slider;
    private float _sceneTemperature;
    private int _sliderTweenId = -1;
    private int _labelTweenId = -1;

    [Header("Temperature Label")]
    [SerializeField] private TextMeshProUGUI _temperatureLabelText;

    [Header("Tweening Settings")]
    [SerializeField] private float _tweeningTime = 0.2f;
    [SerializeField] private LeanTweenType _tweenType = LeanTweenType.easeInOutSine;

    private void Awake()
    {
        _slider = gameObject.GetComponent<Slider>();
        // Zero maps to the top of the 0 to 8 range, giving a full slider of 1.
        _slider.value = ValueMapper.LinearValueMapper(0, 0, 8, 1, 0);
        // Label tweens start from 35, then from the temperature the label shows.
        _sceneTemperature = 35f;
    }

    private void OnEnable()
    {
        // Subscribed in OnEnable so the manager's Start broadcast reaches it, and again after the
        // thermometer is re-enabled.
        TemperatureManager.OnSceneTemperatureChanged += OnSceneTemperatureChanged;
    }

    private void OnDisable()
    {
        TemperatureManager.OnSceneTemperatureChanged -= OnSceneTemperatureChanged;
    }

    private void OnSceneTemperatureChanged(float temperature)
    {
        // Degrees below 35 fill downward, e.g. 31 gives 4 of 8, slider 0.5.
        float sliderValue = ValueMapper.LinearValueMapper(35f - temperature, 0, 8, 1, 0);

        // tween Slider Value, cancelling one still running so the two never fight over the value
        LeanTween.cancel(_sliderTweenId);
        _sliderTweenId = LeanTween.value(_slider.value, sliderValue, _tweeningTime).setOnUpdate(UpdateSliderValue).setEase(_tweenType).setIgnoreTimeScale(true).id;
        // tween Slider Label, likewise
        LeanTween.cancel(_labelTweenId);
        _labelTweenId = LeanTween.value(_sceneTemperature, temperature, _tweeningTime).setOnUpdate(UpdateSliderLabel).setEase(_tweenType).setIgnoreTimeScale(true).id;
    }

    private void UpdateSliderValue(float sliderValue)
    {
        _slider.value = sliderValue;
    }

    private void UpdateSliderLabel(float temperature)
    {
        // Whole degrees with two-digit padding, e.g. 7.6 shows as 08ºC.
        _temperatureLabelText.text = string.Format("{0:00}ºC", temperature);
        _sceneTemperature = temperature;
    }
}
