/*
 * Board space offering the top order card to a lander for whom IsPlayer() and CanReceiveOrder()
 * are true. The display gets two callbacks: declining returns the card to the deck, while taking
 * gives the order to the player, refreshes the UI and hides the card. Both close the display and
 * clear the context.
 */
using UnityEngine;

public class OrderBoardSpace : BoardSpace
{
    [SerializeField] private TakeCardDisplay _takeCardDisplay;
    [SerializeField] private Deck _ordersDeck;

    public override void ExecuteSpaceBehaviour(SpaceDataPlayer player)
    {
        _targetPlayer = player;

        if(!player.IsPlayer() || !player.CanReceiveOrder())
        {
            ClearGameStateContext();
            return;
        }

        DisplayCard();
    }

    private void DisplayCard()
    {
        var topCard = _ordersDeck.PopTopCard();

        // An empty deck shows nothing and the turn goes on.
        if (topCard == null)
        {
            ClearGameStateContext();
            return;
        }

        _takeCardDisplay.gameObject.SetActive(true);

        _takeCardDisplay.ShowCard(topCard, () => ReturnCardToDeck(topCard), () => TakeCard(topCard), false);
    }

    private void TakeCard(PlayingCard card)
    {
        // Rechecked at take time; if it fails, the display stays open and the context is kept, so
        // the offer can still be declined.
        if(!_targetPlayer.CanReceiveOrder())
        {
            return;
        }

        _targetPlayer.GiveOrder(card);
        _targetPlayer.UpdateUI(true);
        card.Hide(false);
        _takeCardDisplay.gameObject.SetActive(false);
        ClearGameStateContext();
    }

    private void ReturnCardToDeck(PlayingCard card)
    {
        _ordersDeck.AddCard(card);
        _takeCardDisplay.gameObject.SetActive(false);
        ClearGameStateContext();
    }
}
