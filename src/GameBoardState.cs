/*
 * Holds one board game session as a lazily created singleton: players, turn index, board, four
 * decks and a queue of pending actions. ProcessPendingActions applies queued actions that report
 * themselves legal, until the queue empties or an action sets a current context that waits for
 * input. It then tells the OnFinishedPendingActions callback whether it finished. The roll and
 * pass checks read that same context and queue.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class GameBoardState
{
    private static GameBoardState instance;
    public static GameBoardState Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameBoardState();
            }
            return instance;
        }
    }

    /// <summary>
    /// A static outlives a scene load, so each new game replaces the state with a fresh one.
    /// </summary>
    public static GameBoardState NewGame()
    {
        instance = new GameBoardState();
        return instance;
    }

    public List<SpaceDataPlayer> Players { get; set; }
    public int CurrentPlayerIndex { get; set; }

    public BoardGameActionContext CurrentActionContext { get; set; }
    public Board GameBoard { get; set; }

    public Deck OrdersDeck { get; set; }
    public Deck SatelliteDataDeck { get; set; }
    public Deck ActionsDeck { get; set; }
    public Deck ChanceDeck { get; set; }

    public Queue<BoardGameAction> PendingActions { get; set; }
    public bool IsProcesssingActions;

    public System.Action<bool> OnFinishedPendingActions;

    private GameBoardState()
    {
        Players = new List<SpaceDataPlayer>();
        PendingActions = new Queue<BoardGameAction>();
        CurrentActionContext = null;
    }

    public void ProcessPendingActions()
    {
        // Blocks reentry when an applied action calls this method again; the nested call just
        // returns.
        if (IsProcesssingActions)
        {
            return;
        }

        IsProcesssingActions = true;
        // A non-null context pauses draining, leaving the remaining actions queued for a later
        // call. Illegal actions are dropped, not retried.
        while (PendingActions.Count > 0 && CurrentActionContext == null)
        {
            var action = PendingActions.Dequeue();
            if (action.IsLegal(this))
            {
                action.Apply(this);
            }
        }
        var stateIsDone = PendingActions.Count == 0 && CurrentActionContext == null;
       
        // The flag is cleared before the callback runs, so the listener can start processing
        // again.
        IsProcesssingActions = false;
        OnFinishedPendingActions?.Invoke(stateIsDone);
    }

    public bool CanCurrentPlayerRollDice()
    {
        if (CurrentActionContext != null)
        {
            var context = CurrentActionContext as WaitingForDiceRollContext;
            // Only a dice-roll wait for the current player allows rolling; any other context
            // blocks it.
            return context != null && context.PlayerId == CurrentPlayerIndex;
        }
        return true;
    }

    public bool CanCurrentPlayerPassTurn()
    {
        return PendingActions.Count == 0 && CurrentActionContext == null && !IsProcesssingActions;
    }

    public bool IsCurrentPlayer(SpaceDataPlayer player)
    {
        // Assumes CurrentPlayerIndex is within Players.
        return Players[CurrentPlayerIndex] == player;
    }

    public int GetPlayerId(SpaceDataPlayer player)
    {
        for (int i = 0; i < Players.Count; i++)
        {
            if (Players[i] == player)
            {
                return i;
            }
        }
        return -1; // should not happen
    }

    public List<(SpaceDataPlayer Player, Action<CardPassiveContext> Action)> PassiveActions = new List<(SpaceDataPlayer, Action<CardPassiveContext>)>();

    public void AddPendingPassiveAction(int playerId)
    {
        // FindAll returns a separate list, so a passive can add to PassiveActions without breaking
        // this loop.
        foreach (var passive in PassiveActions.FindAll(x => x.Player == Players[playerId]))
            passive.Action(new CardPassiveContext { TargetPlayer = passive.Player });
    }
}
