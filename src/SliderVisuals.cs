/*
 * Recolors a slider handle and swaps an icon to match the rounded comfort level, using per-level
 * entries that Awake indexes by level. OnSliderUpdate changes the visuals only when the rounded
 * level differs from the last one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SliderVisuals : MonoBehaviour
{
    [SerializeField] private Image _sliderHandle;
    [SerializeField] private Image _icon;
    [SerializeField] private HandleVisualConfigurations[] _handleVisualConfigurations;

    private Dictionary<int, HandleVisualConfigurations> _handleVisualConfigsDictionary;
    /// <summary>
    /// Starts at 0, so a first value that rounds to 0 returns early and leaves the handle and icon
    /// as they were set in the scene.
    /// </summary>
    private int _currentComfortLevel;

    [System.Serializable]
    public struct HandleVisualConfigurations
    {
        public int ComfortLevel;
        public Color HandleColor;
        public Sprite IconSprite;
    }

    private void Awake()
    {
        _handleVisualConfigsDictionary = new Dictionary<int, HandleVisualConfigurations>();

        foreach (var handleVisualConig in _handleVisualConfigurations)
        {
            _handleVisualConfigsDictionary[handleVisualConig.ComfortLevel] = handleVisualConig;
        }
    }

    public void OnSliderUpdate(float sliderValue)
    {
        int comfortLevel = Mathf.RoundToInt(sliderValue);

        if (comfortLevel == _currentComfortLevel)
        {
            return;
        }

        _currentComfortLevel = comfortLevel;
        // The rounded level must have an entry, or the lookup throws KeyNotFoundException.
        _sliderHandle.color = _handleVisualConfigsDictionary[_currentComfortLevel].HandleColor;
        _icon.sprite = _handleVisualConfigsDictionary[_currentComfortLevel].IconSprite;
    }
}
