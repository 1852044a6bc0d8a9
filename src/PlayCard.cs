/*
 * Queued action for playing a hand card. It is legal only for the current player while no context
 * is active, and it removes the card from the player's hand and adds it to the game state's
 * actions deck.
 */
using UnityEngine;

public class PlayCard : BoardGameAction
{
    private PlayingCard _card;
    private SpaceDataPlayer _player;    

    public PlayCard(PlayingCard card, SpaceDataPlayer player)
    {
        _card = card;
        _player = player; 
    }

    public override bool IsLegal(GameBoardState gameState)
    {
        return gameState.IsCurrentPlayer(_player) && gameState.CurrentActionContext == null;
    }

    public override void Apply(GameBoardState gameState)
    {
        Debug.Log("Played Card!");
        _player.RemoveCardFromHand(_card);
        gameState.ActionsDeck.AddCard(_card);
    }
}
