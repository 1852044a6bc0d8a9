/*
 * Asset base for lasting card effects, made of paired ApplyPassive and RemovePassive calls on a
 * CardPassiveContext, with a per-asset ApplyEveryTurn flag.
 */
using UnityEngine;

public abstract class CardPassive : ScriptableObject
{
    public bool ApplyEveryTurn = false;

    public abstract void ApplyPassive(CardPassiveContext context);
    public abstract void RemovePassive(CardPassiveContext context);
}
