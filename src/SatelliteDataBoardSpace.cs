/*
 * Board space offering the top satellite data card to a lander for whom IsPlayer() is true, at a
 * price equal to the card's Cost. Declining returns the card to the deck. Taking needs enough
 * credits, then gives the data, deducts the cost, refreshes the UI and hides the card. Both
 * outcomes close the display and clear the context.
 */
using UnityEngine;

public class SatelliteDataBoardSpace : BoardSpace
{
    [SerializeField] private TakeCardDisplay _takeCardDisplay;
    [SerializeField] private Deck _satelliteDataDeck;
    [SerializeField] private RectTransform _cardSlotDestination;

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
        var topCard = _satelliteDataDeck.PopTopCard();

        // An empty deck shows nothing, and the context is cleared at once.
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
        // Too few credits, for example 3 against a cost of 5, leaves the display open and the
        // context set, so the offer can still be declined.
        if (_targetPlayer.Credits < card.CardSO.Cost)
        {
            return;
        }

        _targetPlayer.GiveSatteliteData(card);
        _targetPlayer.RemoveCredits(card.CardSO.Cost);
        _targetPlayer.UpdateUI(true);
        _takeCardDisplay.gameObject.SetActive(false);
        card.Hide(false);
        ClearGameStateContext();
    }

    private void ReturnCardToDeck(PlayingCard card)
    {
        _satelliteDataDeck.AddCard(card);
        _takeCardDisplay.gameObject.SetActive(false);
        ClearGameStateContext();
    }
}
