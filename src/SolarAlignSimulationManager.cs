/*
 * Drives the solar panel simulation. Each alignment type has a settings asset and a panel object,
 * and the selected one decides the power shown for the sun slider's value; the slider value also
 * sets the sky's lower colour, and the power sets the lightbulb. Changing the alignment sinks the
 * old panel out of view and raises the new one. The readout and the drawer menu switch to the new
 * settings at once rather than after the animation.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static SolarAlignSimulationManager;

public class SolarAlignSimulationManager : MonoBehaviour
{
    public enum Alignments
    {
        Fixed,
        Algorithm,
        Sensor
    }

    [System.Serializable]
    public struct AlignmentSetting
    {
        public Alignments Alignment;
        public SolarAlignmentSettingSO Setting;
        public Transform SolarPanel;
    }

    [SerializeField]
    private AlignmentSetting[] _alignmentSettings;
    [SerializeField]
    private Alignments _selectedAlingmentConfiguration;

    [SerializeField]
    private Lightbulb _lightbulb;

    [Header("Sun Slider")]
    [SerializeField]
    private Slider _sunSlider;
    [SerializeField]
    private SolarAlignSky _sky;

    [Header("UI")]
    [SerializeField]
    private TextMeshProUGUI _outputText;
    [SerializeField]
    private UIDrawerMenu _drawerMenu;

    /// <summary>
    /// Built in Awake from the serialized array. If two entries share a type, the later one wins,
    /// and a type with no entry makes lookups throw.
    /// </summary>
    private Dictionary<Alignments, AlignmentSetting> _alignmentSettingsDictionary;

    private void Awake()
    {
        _alignmentSettingsDictionary = new Dictionary<Alignments, AlignmentSetting>();
        foreach (var alignmentSetting in _alignmentSettings)
        {
            _alignmentSettingsDictionary[alignmentSetting.Alignment] = alignmentSetting;
            if (alignmentSetting.Alignment != _selectedAlingmentConfiguration)
            {
                // Unselected panels start parked at y -7, the same depth the switch animation
                // sinks them to, so raising one later starts from there.
                var currentPosition = alignmentSetting.SolarPanel.transform.position;
                alignmentSetting.SolarPanel.transform.position = new Vector3(currentPosition.x,
                    -7,
                    currentPosition.z);
                alignmentSetting.SolarPanel.gameObject.SetActive(false);
            }
            else
            {
                alignmentSetting.SolarPanel.gameObject.SetActive(true);
            }
        }

        // Width 3 right-aligns the number, so zero shows as two spaces followed by 0W.
        _outputText.text = $"{0,3}W"; 
    }

    private void Start()
    {
        HandleSliderValue(_sunSlider.value);
        _drawerMenu.HandleSolarPanelChanged(_alignmentSettingsDictionary[_selectedAlingmentConfiguration].Setting);
    }

    public void HandleSliderValue(float sliderValue)
    {
        var selectedSetting = _alignmentSettingsDictionary[_selectedAlingmentConfiguration].Setting;
        // For example, a curve value of 0.25 with MaxEnergy 300 gives 75, shown as a space then
        // 75W; the int cast truncates, so 74.9 would show 74W.
        var output = selectedSetting.EnergyCurve.Evaluate(sliderValue) * selectedSetting.MaxEnergy;

        _outputText.text = $"{(int)output,3}W";
        _sky.UpdateBottomColorValue(sliderValue);

        // The lightbulb is given a fixed range of 0 to 400, whatever the setting's MaxEnergy.
        _lightbulb.UpdateLightValue(output, 0, 400);
    }

    public void ChangeAlignmentConfiguration(int alignmentConfiguration)
    {
        // For UI events that pass an int: 0 is Fixed, 1 is Algorithm and 2 is Sensor, following
        // the enum order.
        ChangeAlignmentConfiguration((Alignments)alignmentConfiguration);
    }

    public void ChangeAlignmentConfiguration(Alignments newAlignemntConfiguration)
    {
        // Reselecting the current type returns early, so the panel does not sink and rise again.
        if (newAlignemntConfiguration == _selectedAlingmentConfiguration)
            return;

        var previousSolarPanel = _alignmentSettingsDictionary[_selectedAlingmentConfiguration].SolarPanel;
        var newSolarPanel = _alignmentSettingsDictionary[newAlignemntConfiguration].SolarPanel;

        // The old panel sinks over 0.5 s. Only then are the two swapped and the new one raised to
        // y -3.6 over 1 s, all on unscaled time.
        LeanTween.moveY(previousSolarPanel.gameObject, -7, 0.5f).setEaseInCubic().setIgnoreTimeScale(true).
        setOnComplete(() =>
        {
            previousSolarPanel.gameObject.SetActive(false);
            newSolarPanel.gameObject.SetActive(true);
            LeanTween.moveY(newSolarPanel.gameObject, -3.6f, 1f).setEaseOutCubic().setIgnoreTimeScale(true);
        });

        _selectedAlingmentConfiguration = newAlignemntConfiguration;

        HandleSliderValue(_sunSlider.value);
        _drawerMenu.HandleSolarPanelChanged(_alignmentSettingsDictionary[_selectedAlingmentConfiguration].Setting);

    }

    public void ChangeToFixedConfiguration()
    {
        ChangeAlignmentConfiguration(Alignments.Fixed);
    }

    public void ChangeToAlgorithmConfiguration()
    {
        ChangeAlignmentConfiguration(Alignments.Algorithm);
    }

    public void ChangeToSensorConfiguration()
    {
        ChangeAlignmentConfiguration(Alignments.Sensor);
    }
}
