/*
 * Board space with no effect: it logs, records the lander and clears the context so pending
 * actions resume.
 */
using UnityEngine;

public class EmptyBoardSpace : BoardSpace
{
    public override void ExecuteSpaceBehaviour(SpaceDataPlayer player)
    {
        Debug.Log("Empty");
        _targetPlayer = player;
        ClearGameStateContext();
    }
}
