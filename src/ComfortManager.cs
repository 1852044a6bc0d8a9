/*
 * Links each comfort level number to a ComfortLevelManager and keeps one level's components
 * visible at a time. Awake builds the lookup, Start shows the starting level and hides the rest,
 * and the slider callback rounds its value and swaps which level is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ComfortManager : MonoBehaviour
{
    [SerializeField] private ComfortLevelConfiguration[] _comfortLevels;
    [SerializeField] private Slider _slider;
    [SerializeField] private int _startingComfortLevel;

    private Dictionary<int, ComfortLevelConfiguration> _comfortLevelConfigDictinary;
    private int _currentComfortLevel;

    [System.Serializable]
    public struct ComfortLevelConfiguration
    {
        public int ComfortLevel;
        public ComfortLevelManager ComfortLevelManager;
    }

    private void Awake()
    {
        _comfortLevelConfigDictinary = new Dictionary<int, ComfortLevelConfiguration>();

        foreach (var config in _comfortLevels)
        {
            // A repeated ComfortLevel number overwrites the earlier entry, so the last one in the
            // array wins.
            _comfortLevelConfigDictinary[config.ComfortLevel] = config;
        }
    }

    private void Start()
    {
        InitScene();
    }

    private void InitScene()
    {
        // The entry shown is picked by its position in the dictionary's enumeration, counted from
        // 1, and not by its ComfortLevel key.
        int i = 1;
        _currentComfortLevel = _startingComfortLevel;

        foreach (var config in _comfortLevelConfigDictinary.Values)
        {
            if (_currentComfortLevel != i)
            {
                config.ComfortLevelManager.HideComfortComponents();
            }
            else
            {
                config.ComfortLevelManager.ShowComfortComponents();
            }

            i++;
        }

        // If OnSliderValueChanged is wired to this slider, the change event it raises reaches
        // ChangeSceneComfortLevel with the level already current and returns early.
        _slider.value = _startingComfortLevel;
    }

    private void ChangeSceneComfortLevel(int comfortlevel)
    {
        if (comfortlevel == _currentComfortLevel)
        {
            return;
        }

        // Both the current and the requested level must be keys in the dictionary, or the lookup
        // throws KeyNotFoundException.
        _comfortLevelConfigDictinary[_currentComfortLevel].ComfortLevelManager.HideComfortComponents();
        _comfortLevelConfigDictinary[comfortlevel].ComfortLevelManager.ShowComfortComponents();
        _currentComfortLevel = comfortlevel;
    }

    public void OnSliderValueChanged(float sliderValue)
    {
        // Example: 2.4 rounds to 2. Mathf.RoundToInt rounds halves to the even number, so 2.5 also
        // gives 2 and 3.5 gives 4.
        int comfortLevel = Mathf.RoundToInt(sliderValue);
        ChangeSceneComfortLevel(comfortLevel);
    }
}
