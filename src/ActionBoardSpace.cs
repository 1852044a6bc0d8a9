/*
 * Board space that puts a card in the lander's hand. When IsPlayer() is true for the lander, it
 * pops the top card of its actions deck into that player's hand and refreshes their UI. On every
 * path it ends with ClearGameStateContext, so pending actions resume.
 */
using UnityEngine;

public class ActionBoardSpace : BoardSpace
{
    [SerializeField] private TakeCardDisplay _takeCardDisplay;
    [SerializeField] private Deck _actionsDeck;

    public override void ExecuteSpaceBehaviour(SpaceDataPlayer player)
    {
        _targetPlayer = player;

        // Landers for whom IsPlayer() is false get no card, but the context is still cleared so
        // queued actions keep being processed.
        if(!player.IsPlayer())
        {
            ClearGameStateContext();
            return;
        }

        GiveCardToPlayer();
    }

    private void GiveCardToPlayer()
    {
        // An empty deck gives no card and the turn goes on.
        var card = _actionsDeck.PopTopCard();

        if (card == null)
        {
            ClearGameStateContext();
            return;
        }

        _targetPlayer.AddCardToHand(card);
        _targetPlayer.UpdateUI(true);
        ClearGameStateContext();
    }
}
