public struct LogisticBoxVisualInfo
{
    public int DaysToComplete;
    /// <summary>
    /// One entry per day of the step.
    /// </summary>
    public int[] AmountOfOrdersPerDay;
}
