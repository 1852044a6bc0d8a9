using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Temperature Level Configuration", menuName = "HeatIsland/Temperature Level SO")]
public class TemperatureLevelsSO : ScriptableObject
{
    /// <summary>
    /// Each entry maps a count of active solutions to the temperature shown.
    /// </summary>
    [SerializeField] private List<TemperatureConfig> temperatureConfigs = new List<TemperatureConfig>();

    /// <summary>
    /// Gets the temperature configuration dictionary.
    /// The key of the dictionary is the number of solutions active in the scene.
    /// The value is the temperature for a given number of soltions.
    /// </summary>
    /// <returns> Returns the number-of-solutions to temperature dictionary.</returns>
    public Dictionary<int, float> GetTemperatureDictionary()
    {
        Dictionary<int, float> temperatureDictionary = new Dictionary<int, float>();

        foreach(var temperatureConfig in temperatureConfigs)
        {
            // A repeated NumberOfSolutions keeps the last entry's temperature.
            temperatureDictionary[temperatureConfig.NumberOfSolutions] = temperatureConfig.Temperature;
        }

        return temperatureDictionary;
    }

    [System.Serializable]
    public struct TemperatureConfig
    {
        public int NumberOfSolutions;
        public float Temperature;
    }
}
