/*
 * Singleton that tracks which of six listed solutions are switched on and broadcasts the matching
 * scene temperature. Each public Handle method toggles one solution. The number of active
 * solutions is the key into the temperature table loaded from TemperatureLevelsSO, and the
 * temperature found there is sent through the static OnSceneTemperatureChanged event. Start sends
 * the temperature for zero solutions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TemperatureManager : MonoBehaviour
{
    /// <summary>
    /// Static, so listeners can subscribe without holding a reference to an instance.
    /// </summary>
    public static Action<float> OnSceneTemperatureChanged;
    public static TemperatureManager Instance { get; private set; }

    [SerializeField] private TemperatureLevelsSO _temperatureLevelsSO;

    private int _numberOfActiveSolutions = 0;
    private Dictionary<int, float> _temperatureLevelsDictionary;
    private Dictionary<PossibleSolutions, int> _activeSolutionsDictionary;

    [Serializable]
    public enum PossibleSolutions
    {
        GreenRoofs,
        GreenFacades,
        RainGardens,
        UrbanForests,
        SlowMobility,
        CoolPavement
    }

    private void Awake()
    {
        // A later instance leaves Instance pointing at the first one and does not build its own
        // dictionaries.
        if (Instance != null)
        {
            return;
        }

        Instance = this;

        _activeSolutionsDictionary = new Dictionary<PossibleSolutions, int>()
        {
            [PossibleSolutions.GreenRoofs] = 0,
            [PossibleSolutions.GreenFacades] = 0,
            [PossibleSolutions.RainGardens] = 0,
            [PossibleSolutions.UrbanForests] = 0,
            [PossibleSolutions.SlowMobility] = 0,
            [PossibleSolutions.CoolPavement] = 0,
        };

        _temperatureLevelsDictionary = _temperatureLevelsSO.GetTemperatureDictionary();
    }

    private void Start()
    {
        OnSceneTemperatureChanged?.Invoke(_temperatureLevelsDictionary[_numberOfActiveSolutions]);
    }

    private void HandleSolution(PossibleSolutions solution)
    {
        // Flips 0 to 1 or 1 to 0, so each solution counts at most once.
        _activeSolutionsDictionary[solution] = _activeSolutionsDictionary[solution] == 0 ? 1 : 0;
        // Turning on a third solution raises the count from 2 to 3, and turning one off lowers it,
        // so the count stays between 0 and 6.
        _numberOfActiveSolutions = _activeSolutionsDictionary[solution] == 1 ? ++_numberOfActiveSolutions : --_numberOfActiveSolutions;

        // Every count that can be reached needs an entry in the temperature table, or this lookup
        // throws KeyNotFoundException.
        OnSceneTemperatureChanged?.Invoke(_temperatureLevelsDictionary[_numberOfActiveSolutions]);
    }

    public void HandleGreenRoofs()
    {
        HandleSolution(PossibleSolutions.GreenRoofs);
    }

    public void HandleGreenFacades()
    {
        HandleSolution(PossibleSolutions.GreenFacades);
    }

    public void HandleRainGardens()
    {
        HandleSolution(PossibleSolutions.RainGardens);
    }

    public void HandleUrbanForests()
    {
        HandleSolution(PossibleSolutions.UrbanForests);
    }

    public void HandleSlowMobility()
    {
        HandleSolution(PossibleSolutions.SlowMobility);
    }

    public void HandleCoolPavement()
    {
        HandleSolution(PossibleSolutions.CoolPavement);
    }
}
