/*
 * Builds a shuffled draw pile of PlayingCard instances in Start and serves it as a queue. The
 * front of the queue is the top card that PopTopCard hands out, and AddCard returns cards face
 * down to the bottom. Cards stay children of the deck object, while their visuals sit in a
 * separate container that is swapped as cards leave or return. Start must run before any pop, add
 * or shuffle, because it creates the queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Deck : MonoBehaviour
{
    [SerializeField] private PlayingCard _cardPrefab;
    [SerializeField] private Vector3 _cardScale;
    [SerializeField] private DeckCardInfo[] _cardInfoArray;
    [SerializeField] private bool _facedUp;
    [SerializeField] private Transform _deckCardVisualContainer;

    private Queue<PlayingCard> _playingCardsStack;

    [Serializable]
    private struct DeckCardInfo
    {
        public CardSO CardSO;
        [Min(0)][SerializeField] public int NumberOfCopies;
    }

    private void Start() {
        foreach(var cardInfo in _cardInfoArray){
            // Runs NumberOfCopies times, so an entry with 0 copies adds no cards.
            for(int i = 1; i <= cardInfo.NumberOfCopies; i++){
                var newCard = Instantiate(_cardPrefab.gameObject, transform);
                var playingCard = newCard.GetComponent<PlayingCard>();
                playingCard.Initialize(cardInfo.CardSO, _facedUp, _deckCardVisualContainer.gameObject);
            }
        }

        // OrderBy draws one random key per card, which gives a random order; any PlayingCard
        // already under the deck is included as well.
        List<PlayingCard> cardsToStak = GetComponentsInChildren<PlayingCard>().OrderBy(x => UnityEngine.Random.value).ToList();
        _playingCardsStack = new Queue<PlayingCard>();

        foreach(var card in cardsToStak){
            card.DisableInteractions();
            // A duration of 0 applies the deck scale at once instead of animating it.
            card.CardVisual.ScaleVisual(_cardScale, 0, LeanTweenType.easeInOutCubic);
            _playingCardsStack.Enqueue(card);
        }
    }

    public void Shuffle(){
        List<PlayingCard> shuffledCards = _playingCardsStack.OrderBy(x => UnityEngine.Random.value).ToList();
        _playingCardsStack.Clear();

        foreach(var card in shuffledCards){
            _playingCardsStack.Enqueue(card);
        }
    }

    /// <summary>
    /// Returns null on an empty deck.
    /// </summary>
    public PlayingCard PopTopCard(){
        if(!_playingCardsStack.TryDequeue(out PlayingCard topCard)) return null;
        GameObject cardVisualsContainer = GameObject.FindGameObjectWithTag("PlayingCardsVisuals");
        topCard.ChangeVisualContainer(cardVisualsContainer);
        return topCard;
    }

    public void AddCard(PlayingCard card){
        card.DisableInteractions();
        card.transform.SetParent(transform);
        card.transform.localPosition = Vector3.zero;
        card.Show();
        // Cards in the pile are kept face down, so a face-up card is flipped back.
        if(card.CardVisual.IsFacedUp){
            card.CardVisual.FlipCard();
        }
        card.CardVisual.ScaleVisual(_cardScale, 0.3f, LeanTweenType.easeInOutCubic);
        card.CardVisual.transform.SetAsFirstSibling();
        card.ChangeVisualContainer(_deckCardVisualContainer.gameObject);
        _playingCardsStack.Enqueue(card);
    }
}
