using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class LightLevelSlider : MonoBehaviour
{
    [Header("Tweening Settings")]
    [SerializeField]
    private float _tweeningTime = 0.2f;
    [SerializeField]
    private LeanTweenType _tweenType = LeanTweenType.easeInOutSine;

    private Slider _slider;
    private int _tweenId = -1;

    private void Awake()
    {
        _slider = gameObject.GetComponent<Slider>();
        _slider.value = 0f;
    }

    private void OnEnable()
    {
        LightManager.Instance.OnSceneLightLevelChanged += OnSceneLightLevelChanged;
    }

    private void OnDisable()
    {
        LightManager.Instance.OnSceneLightLevelChanged -= OnSceneLightLevelChanged;
    }

    private void OnSceneLightLevelChanged(float lightLevel)
    {
        // The scene level runs from 0 to 100 and the slider from 0 to 1.
        float sliderValue = lightLevel / 100;

        // Each change starts from the slider's current value, so a new tween continues smoothly
        // from a tween already in progress, which is cancelled so the two never fight over the value.
        LeanTween.cancel(_tweenId);
        _tweenId = LeanTween.value(_slider.value, sliderValue, _tweeningTime)
            .setOnUpdate(UpdateSliderValue)
            .setEase(_tweenType)
            .setIgnoreTimeScale(true).id;
    }

    private void UpdateSliderValue(float sliderValue)
    {
        _slider.value = sliderValue;
    }
}
