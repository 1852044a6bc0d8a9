/*
 * Card definition asset made from the Create menu: UseAbility passes its context to the card's
 * Ability, while SpaceDataPlayer applies the Passive separately.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Game Card", menuName = "SpaceDataGame/Game Card")]
public class CardSO : ScriptableObject {
    public CardType Type;
    public LocalisedString Title;
    public LocalisedString Description;
    public LocalisedString BacksideTitle;

    public int Cost;

    public bool InstantUse;

    public CardAbility Ability;
    public CardPassive Passive;

    public void UseAbility(CardAbilityContext context){
        Ability.Execute(context);
    }

}
