/*
 * Tracks a player's orders as they move through a sequence of logistic steps, each split into day
 * slots. Start builds one box per configured step with DaysToComplete empty day lists. AddOrder
 * drops an order into slot 0, and each StepOrderForward moves it one slot, passing into the next
 * step's slot 0 after the last day. An order leaving the Customer step is removed and reported
 * through OnOrderPayout. _ordersInTheChain mirrors the orders still inside for counting, and step
 * lengths can change at runtime with the day lists grown to match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LogisticChain : MonoBehaviour
{
    public Action<PlayingCard> OnOrderPayout;

    private List<PlayingCard> _ordersInTheChain = new List<PlayingCard>();

    private Dictionary<LogisticStep, LogisticBox> _logisticBoxesDict;
    
    private class LogisticBox{
        public LogisticStep Step;
        public int DaysToComplete;
        /// <summary>
        /// Maps a day slot index, from 0 up to DaysToComplete - 1, to the orders sitting on that
        /// day.
        /// </summary>
        public Dictionary<int, List<PlayingCard>> Orders;
    }

    private void Start() {
        _ordersInTheChain = new List<PlayingCard>();
        _logisticBoxesDict = new Dictionary<LogisticStep, LogisticBox>();

        foreach(var startingInfo in BoardGameSettings.Instance.LogisticChainStartingInfo){
            Dictionary<int, List<PlayingCard>> ordersBox = new Dictionary<int, List<PlayingCard>>();
            for(int i = 0; i < startingInfo.DaysToComplete; i++){
                ordersBox[i] = new List<PlayingCard>();
            }
            var newLogisticBox = new LogisticBox{
                Step = startingInfo.LogisticStep,
                DaysToComplete = startingInfo.DaysToComplete,
                Orders = ordersBox
            };
            _logisticBoxesDict[startingInfo.LogisticStep] = newLogisticBox;
        }
    }

    /// <summary>
    /// The step is looked up directly, so a step not configured at Start throws.
    /// </summary>
    public void AddOrder(PlayingCard orderCard, LogisticStep logisticStep = LogisticStep.Supplier){
        _logisticBoxesDict[logisticStep].Orders[0].Add(orderCard);
        _ordersInTheChain.Add(orderCard);
    }

    public void StepOrderForward(PlayingCard orderToMove){
        foreach(var logisticBoxStep in _logisticBoxesDict.Keys){
            int day = 0;
            foreach(List<PlayingCard> cardList in _logisticBoxesDict[logisticBoxStep].Orders.Values){
                foreach(PlayingCard card in cardList){
                    if(card != orderToMove){
                        continue;
                    }
                    // Returning right after this removal stops the loop over cardList from going
                    // on over a changed list, which would throw.
                    cardList.Remove(card);
                    
                    // Orders reaching Customer are paid out and leave the chain.
                    if(logisticBoxStep == LogisticStep.Customer){
                        _ordersInTheChain.Remove(card);
                        PayoutOrder(card);
                        return;
                    }

                    // Example: with DaysToComplete 3, an order on day 1 moves to day 2, while an
                    // order on day 2 fails this test and goes to the next step.
                    if(_logisticBoxesDict[logisticBoxStep].DaysToComplete > day + 1){
                        _logisticBoxesDict[logisticBoxStep].Orders[day + 1].Add(orderToMove);
                        return;
                    }

                    // Relies on the next enum value being a configured step.
                    LogisticStep nextLogisticBoxStep = logisticBoxStep + 1;
                    _logisticBoxesDict[nextLogisticBoxStep].Orders[0].Add(orderToMove);
                    return;
                }
                day++;
            }
        }
    }

    private void PayoutOrder(PlayingCard order){
        OnOrderPayout?.Invoke(order);
    }

    public void StepOrderBackward(){

    }

    public void StepAllOrdersForward(){
        // Iterates a copy because paid-out orders are removed from the list during the loop; each
        // order advances by exactly one slot.
        foreach(PlayingCard card in _ordersInTheChain.ToArray()){
            StepOrderForward(card);
        }
    }

    public void MoveOrderToStep(LogisticStep logisticStep){

    }

    public void RemoveOrder(PlayingCard orderCard){

    }

    public void StealOrder(){

    }

    public void RemoveOldestOrder(){

    }

    public void ChangeStepTimeTo(LogisticStep logisticStep, int numberOfDays){
        // Lengths below 1 become 1.
        if(numberOfDays < 1){
            numberOfDays = 1; 
        }
        int currentDays = _logisticBoxesDict[logisticStep].DaysToComplete;
        // When shrinking, slots above the new range are emptied from the top down, each into the
        // slot below it. With 4 days cut to 2, the orders in slots 3 and 2 all end up in slot 1.
        // The emptied lists stay in the dictionary.
        if(currentDays > numberOfDays){
            for(int i = currentDays - 1; i > numberOfDays - 1; i--){
                if(_logisticBoxesDict[logisticStep].Orders[i].Count > 0){
                    foreach(PlayingCard card in _logisticBoxesDict[logisticStep].Orders[i]){
                        _logisticBoxesDict[logisticStep].Orders[i - 1].Add(card);
                    }
                    _logisticBoxesDict[logisticStep].Orders[i].Clear();
                }
            }
        }
        _logisticBoxesDict[logisticStep].DaysToComplete = numberOfDays;
        EnsureDayLists(_logisticBoxesDict[logisticStep]);
    }

    public void ReduceStepTimeBy(LogisticStep logisticStep, int numberOfDays){
        LogisticBox logisticBox = _logisticBoxesDict[logisticStep];
        logisticBox.DaysToComplete -= numberOfDays;
        // Floors at 1: a step of 2 days reduced by 5 gives 1.
        if(logisticBox.DaysToComplete < 1){
            logisticBox.DaysToComplete = 1;
        }
    }
    public void ReduceStepTime(LogisticStep logisticStep){
        ReduceStepTimeBy(logisticStep, 1);
    }

    public void IncreaseStepTimeBy(LogisticStep logisticStep, int numberOfDays){
        _logisticBoxesDict[logisticStep].DaysToComplete += numberOfDays;
        EnsureDayLists(_logisticBoxesDict[logisticStep]);
    }

    public void IncreaseStepTime(LogisticStep logisticStep){
        IncreaseStepTimeBy(logisticStep, 1);
    }

    /// <summary>
    /// Only adds missing slots, so existing lists and the orders in them are kept.
    /// </summary>
    private void EnsureDayLists(LogisticBox logisticBox){
        for(int day = 0; day < logisticBox.DaysToComplete; day++){
            if(!logisticBox.Orders.ContainsKey(day)){
                logisticBox.Orders[day] = new List<PlayingCard>();
            }
        }
    }

    public int TotalOrdersAmount(){
        return _ordersInTheChain.Count;
    }

    public LogisticBoxVisualInfo? GetLogisticBoxInfo(LogisticStep logisticStep){
        // Null until Start has built the boxes; after that it returns a copy of the per-day counts
        // for the current day range.
        if(_logisticBoxesDict != null){
            int[] ordersPerDay = new int[_logisticBoxesDict[logisticStep].DaysToComplete];
            for(int day = 0; day < ordersPerDay.Length; day++){
                ordersPerDay[day] = _logisticBoxesDict[logisticStep].Orders[day].Count;
            }
            LogisticBoxVisualInfo visualInfo = new LogisticBoxVisualInfo{
                DaysToComplete = _logisticBoxesDict[logisticStep].DaysToComplete,
                AmountOfOrdersPerDay = ordersPerDay
            };
            return visualInfo;
        }
        return null;
    }
}
