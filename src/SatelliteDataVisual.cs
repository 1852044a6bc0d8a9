using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places the controller's data cards into empty slots at a reduced scale and enlarges a card while
/// the pointer is over it.
/// </summary>
public class SatelliteDataVisual : MonoBehaviour
{
    #region Card Scaling Properties

    [Space, Header("Card Scaling")]
    [SerializeField] private float _defaultScale = .5f;
    [SerializeField] private float _hoveredScale = 1f;

    #endregion

    [SerializeField] private SatelliteDataController _controller;

    [Space, SerializeField] private Transform _cardSlots;
    [SerializeField] private Transform _cardsVisualsContainer;

    private List<PlayingCard> _displayedCardsList = new List<PlayingCard>();

    private void Start()
    {
        // Runs one frame after Start rather than during it, so every object's Start for that frame
        // has already run.
        StartCoroutine(StartUpdateDisplay());
    }

    public void UpdateSatelliteDataDisplay()
    {
        List<PlayingCard> cardList = _controller.GetDataCards();        

        List<PlayingCard> cardsToDisplay = new List<PlayingCard>(cardList);

        for (int i = 0; i < _displayedCardsList.Count; i++)
        {
            var currentCard = _displayedCardsList[i];

            if(cardList.Contains(currentCard))
            {
                cardsToDisplay.Remove(currentCard);
            }
            else
            {
                // Cards no longer returned by the controller lose their hover handlers.
                // Decrementing i revisits the element that shifted into this index.
                _displayedCardsList.RemoveAt(i);
                i--;
                currentCard.OnPointerEnterEvent -= OnCardPointerEnter;
                currentCard.OnPointerExitEvent -= OnCardPointerExit;
            }
        }        

        // Slots are filled in child order. Cards beyond the number of empty slots stay undisplayed
        // until a later call.
        foreach (Transform slot in _cardSlots)
        {
            // Return if there are no cards to display, meaning no extra cards in list
            // and no cards to add, since there wasn't an empty slot available.
            // In other words, break out of the foreach.
            if (cardsToDisplay.Count == 0)
                return;

            // If children count is 0, then there is no card in this slot, the card can be displayed in this slot
            if (slot.transform.childCount <= 0) // To check if it is clean
            {
                // Adding the card at the first position of the list, then removing it.
                PlayingCard card = cardsToDisplay[0];

                card.transform.SetParent(slot); // Setting parent transform to stay inside of a mask object
                card.transform.position = slot.transform.position;

                card.ChangeVisualContainer(_cardsVisualsContainer.gameObject);
                card.Show(false);
                card.CardVisual.ScaleVisual(Vector3.one * _defaultScale);

                card.OnPointerEnterEvent += OnCardPointerEnter;
                card.OnPointerExitEvent += OnCardPointerExit;
                
                card.EnableInteractions(true);
                _displayedCardsList.Add(card);
                cardsToDisplay.RemoveAt(0);
            }
        }
    }

    #region Event Listeners

    private void OnCardPointerEnter(PlayingCard card)
    {
        card.CardVisual.ScaleVisual(Vector3.one * _hoveredScale);
        // Draws the hovered visual above the other visuals in its container.
        card.CardVisual.transform.SetAsLastSibling();
    }

    private void OnCardPointerExit(PlayingCard card)
    {
        card.CardVisual.ScaleVisual(Vector3.one * _defaultScale);
    }

    #endregion

    IEnumerator StartUpdateDisplay()
    {
        yield return null;
        UpdateSatelliteDataDisplay();
    }
}
