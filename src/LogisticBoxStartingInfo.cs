/// <summary>
/// Serializable pairing of a logistic step with its days to complete.
/// </summary>
[System.Serializable]
public class LogisticBoxStartingInfo
{
    public LogisticStep LogisticStep;
    public int DaysToComplete;
}
