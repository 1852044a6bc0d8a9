/*
 * Maps each logistic step to its box visual from the inspector list. One frame after Start, and on
 * every later call to UpdateLogisticChainDisplay, it redraws each box from the controller's info
 * for that step. The box's order points are set to the days to complete, and each day's point
 * shows that day's order count, or hides its marker at zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LogisticChainVisual : MonoBehaviour
{
    [SerializeField] LogisticChainController _controller;
    
    [Space]
    [SerializeField] private BoxVisualStep[] _boxInfoArray;

    private Dictionary<LogisticStep, LogisticChainBoxVisual> _logisticBoxesDict;

    private void Awake()
    {
        _logisticBoxesDict = new Dictionary<LogisticStep, LogisticChainBoxVisual>();
        foreach (BoxVisualStep boxInfo in _boxInfoArray)
        {
            // Indexer assignment, so a step listed twice keeps the later box instead of throwing.
            _logisticBoxesDict[boxInfo.LogisticStep] = boxInfo.BoxVisual;
        }
    }

    private void Start()
    {
        StartCoroutine(LogisticChainDisplayInit());
    }

    private IEnumerator LogisticChainDisplayInit()
    {
        // Skips one frame, so the first redraw runs on the next frame rather than inside Start.
        yield return null;
        UpdateLogisticChainDisplay();
    }

    public void UpdateLogisticChainDisplay()
    {
        foreach (LogisticStep logisticStep in _logisticBoxesDict.Keys)
        {
            LogisticBoxVisualInfo? boxInfo = _controller.GetLogisticBoxInfo(logisticStep);

            // A step with no info keeps its current points and markers untouched.
            if (boxInfo == null || !boxInfo.HasValue)
            {
                continue;
            }
            
            _logisticBoxesDict[logisticStep].SetOrderPoints(boxInfo.Value.DaysToComplete);

            if (boxInfo.Value.DaysToComplete > 0)
            {
                // The day indexes both the point children and AmountOfOrdersPerDay; DaysToComplete
                // 3 fills points 0 to 2 with counts 0 to 2.
                for (int day = 0; day < boxInfo.Value.DaysToComplete; day++)
                {
                    _logisticBoxesDict[logisticStep].AddOrderMarker(day, boxInfo.Value.AmountOfOrdersPerDay[day]);
                }
            }
        }
    }

    [System.Serializable]
    public struct BoxVisualStep
    {
        public LogisticStep LogisticStep;
        public LogisticChainBoxVisual BoxVisual;
    }
}
