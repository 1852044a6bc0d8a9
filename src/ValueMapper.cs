/*
 * Maps a value from one range to another, either linearly or along a power curve of its normalized
 * position, with no clamping.
 */
using UnityEngine;

public static class ValueMapper
{
    public static float LinearValueMapper(float inputValue, float minValue, float maxValue, float minOutputValue, float maxOutputValue)
    {
        return minOutputValue + (inputValue - minValue) * (maxOutputValue - minOutputValue) / (maxValue - minValue);
    }

    public static float ExponentialValueMapper(float inputValue, float minValue, float maxValue, float minOutputValue, float maxOutputValue, float exponent)
    {
        // Example: input 5 in 0..10, output range 0..100 and exponent 2 give 0.5 squared, which is
        // 0.25, so the result is 25.
        return minOutputValue + Mathf.Pow((inputValue - minValue) / (maxValue - minValue), exponent) * (maxOutputValue - minOutputValue);
    }
}
