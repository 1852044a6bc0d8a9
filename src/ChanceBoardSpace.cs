/*
 * Board space that reveals the top chance card to a lander for whom IsPlayer() is true. Once the
 * display's third callback fires, it runs the card's ability with that player as both caster and
 * target, then returns the card to the deck and disables the display. Other landers, and an empty
 * deck, simply clear the context.
 */
using UnityEngine;

public class ChanceBoardSpace : BoardSpace
{
    [SerializeField] private TakeCardDisplay _takeCardDisplay;
    [SerializeField] private Deck _chanceDeck;

    public override void ExecuteSpaceBehaviour(SpaceDataPlayer player)
    {
        _targetPlayer = player;

        if(!player.IsPlayer())
        {
            ClearGameStateContext();
            return;
        }

        DisplayCard();
    }

    private void DisplayCard()
    {
        var topCard = _chanceDeck.PopTopCard();

        if (topCard == null)
        {
            ClearGameStateContext();
            return;
        }

        _takeCardDisplay.gameObject.SetActive(true);

        topCard.FlipCard();

        // The second callback, which the order and satellite spaces use to return the card, is
        // null here, so the card goes back only through the third callback.
        _takeCardDisplay.ShowCard(topCard, null, () => ExecuteCardBehaviour(topCard), false);
    }

    private void ExecuteCardBehaviour(PlayingCard card)
    {
        var context = new CardAbilityContext { CastingPlayer = _targetPlayer, TargetPlayer = _targetPlayer };

        // Actions the ability enqueues and processes run while this space's context is still set.
        // ClearGameStateContext afterwards clears it and processes the queue again.
        card.CardSO.Ability.Execute(context);

        ClearGameStateContext();
        ReturnCardToDeck(card);
    }

    private void ReturnCardToDeck(PlayingCard card)
    {
        _chanceDeck.AddCard(card);
        _takeCardDisplay.Disable();
    }
}
