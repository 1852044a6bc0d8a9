/*
 * Queued action, legal only when no action context is active, that pays a player credits equal to
 * the order card's Cost and puts the card back into the orders deck.
 */
using UnityEngine;

public class PayoutOrder : BoardGameAction
{
    private SpaceDataPlayer _targetPlayer;
    private PlayingCard _orderCard;
    private Deck _ordersDeck;

    public PayoutOrder(SpaceDataPlayer targetPlayer, PlayingCard orderCard, Deck ordersDeck)
    {
        _targetPlayer = targetPlayer;
        _orderCard = orderCard;
        _ordersDeck = ordersDeck;
    }

    public override bool IsLegal(GameBoardState gameState)
    {
        return gameState.CurrentActionContext == null;
    }

    public override void Apply(GameBoardState gameState)
    {
        // The card's Cost serves as the payout here, the same field SatelliteDataBoardSpace
        // charges as a price.
        _targetPlayer.GiveCredits(_orderCard.CardSO.Cost);
        _ordersDeck.AddCard(_orderCard);
    }
}
