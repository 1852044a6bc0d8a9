/*
 * Asset base for one-shot card effects; each subclass implements Execute with a CardAbilityContext
 * naming the casting and target players.
 */
using UnityEngine;

public abstract class CardAbility : ScriptableObject
{
    public abstract void Execute(CardAbilityContext context);
}
