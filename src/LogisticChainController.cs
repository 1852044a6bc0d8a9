/*
 * Passes a logistic-step query through to the assigned LogisticChain and returns its nullable box
 * info unchanged.
 */
using UnityEngine;
public class LogisticChainController : MonoBehaviour
{
    [SerializeField] private LogisticChain _logisticChain;

    public LogisticBoxVisualInfo? GetLogisticBoxInfo(LogisticStep logisticStep)
    {
        return _logisticChain.GetLogisticBoxInfo(logisticStep);
    }
}
