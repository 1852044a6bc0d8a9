/*
 * Lays out and animates a row of cards, each inside its own slot object parented to this
 * transform. On Start it spawns the initial slots. For the player's hand it subscribes to each
 * card's pointer and drag events, while an opponent hand scales every card to zero. While a card
 * is dragged low enough, Update reorders the row by swapping slot parents as the card crosses its
 * neighbours, and pointer enter and exit on the whole hand raise and enlarge it. AddCard and
 * RemoveCard keep the _cards list, the event subscriptions and the slot objects in step.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class CardHand : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private GameObject _cardSlotPrefab;
    /// <summary>
    /// Chooses between an interactive player hand and a hidden opponent hand; Start, OnDisable,
    /// Update and SetCardBaseScale all branch on it.
    /// </summary>
    [SerializeField] private bool _isPlayer;

    [Header("Spawn Settings")]
    [SerializeField] private int _initialCards = 7;

    private PlayingCard _selectedCard;
    private PlayingCard _hoveredCard;
    [Space]
    [Header("Hand Hover Settings")]
    [SerializeField] private float _moveAmount;
    [SerializeField] private float _handHoveredScaleAmount;
    [SerializeField] private float _handBaseScaleAmount;

    [Space]
    [Header("Hovered Card Settings")]
    [SerializeField] private bool _bringToFront = true;
    [SerializeField] private float _hoveredCardScaleAmount;
    private int _hoveredCardBaseIdx;

    /// <summary>
    /// Captured in Start so hovering can raise the hand by _moveAmount and later put it back
    /// exactly.
    /// </summary>
    private Vector3 _baseLocalPosition;
    private List<PlayingCard> _cards;
    /// <summary>
    /// Raised only for the duration of Swap; Update returns early while it is set.
    /// </summary>
    private bool _isCardCrossing = false;
    private bool _isHandHovered = false;

    private void Awake()
    {
        _cards = new List<PlayingCard>();
    }

    private void Start()
    {
        _baseLocalPosition = transform.localPosition;

        // Each prefab slot carries a PlayingCard child, which the GetComponentsInChildren call
        // below collects.
        for (int i = 0; i < _initialCards; i++)
        {
            Instantiate(_cardSlotPrefab, transform);
        }

        // Replaces the list created in Awake; the cards come back in hierarchy order, which
        // matches slot order.
        _cards = GetComponentsInChildren<PlayingCard>().ToList();

        foreach (var card in _cards)
        {
            // Opponent cards are never subscribed, so none of the hover or drag handlers run for
            // them.
            if (!_isPlayer)
            {
                card.CardVisual.ScaleVisual(Vector3.zero, 0.3f, LeanTweenType.easeInOutCubic);
                continue;
            }

            card.OnPointerEnterEvent += CardPointerEnter;
            card.OnPointerExitEvent += CardPointerExit;
            card.OnBeginDragEvent += CardBeginDrag;
            card.OnEndDragEvent += CardEndDrag;
            card.CardVisual.ScaleVisual(Vector3.one * _handBaseScaleAmount, 0.3f, LeanTweenType.easeInOutCubic);
        }
    }

    private void OnDisable()
    {
        // Unsubscribes only for the player hand, mirroring Start, which subscribed only there.
        if (!_isPlayer)
            return;

        foreach (var card in _cards)
        {
            card.OnPointerEnterEvent -= CardPointerEnter;
            card.OnPointerExitEvent -= CardPointerExit;
            card.OnBeginDragEvent -= CardBeginDrag;
            card.OnEndDragEvent -= CardEndDrag;
        }
    }

    private void Update()
    {
        if (!_isPlayer)
            return;

        if (_selectedCard == null)
            return;

        if (_isCardCrossing)
            return;

        // Reordering happens only while a card is dragged and held at world y of -2 or below;
        // dragging above that height leaves the order unchanged.
        if (_selectedCard.transform.position.y > -2f)
            return;

        // Compares x positions against ParentIndex order. A swap happens if the dragged card is
        // right of a card whose slot comes later, or left of one whose slot comes earlier. At most
        // one swap runs per frame, so crossing several cards takes several frames.
        for (int i = 0; i < _cards.Count; i++)
        {
            if (_selectedCard.transform.position.x > _cards[i].transform.position.x && _selectedCard.ParentIndex() < _cards[i].ParentIndex())
            {
                Swap(i);
                return;
            }
            if (_selectedCard.transform.position.x < _cards[i].transform.position.x && _selectedCard.ParentIndex() > _cards[i].ParentIndex())
            {
                Swap(i);
                return;
            }
        }
    }

    private void CardPointerEnter(PlayingCard card)
    {
        // Resets the previously hovered card first, so only one card stays enlarged.
        if(_hoveredCard != null)
        {
            SetCardBaseScale(_hoveredCard);
        }

        _hoveredCard = card;

        // During a drag the hovered card is still recorded, but it is not enlarged or brought
        // forward.
        if (_selectedCard != null)
            return;

        card.CardVisual.ScaleVisual(Vector3.one * _hoveredCardScaleAmount, 0.1f, LeanTweenType.easeInOutCubic);

        if (_bringToFront)
            card.CardVisual.BringToFront();
    }

    private void CardPointerExit(PlayingCard card)
    {
        _hoveredCard = null;
        card.CardVisual.SendToPreviousOrderPosition();

        // SetCardBaseScale picks the hand-hovered or base size depending on whether the hand is
        // raised.
        SetCardBaseScale(card);
    }

    private void CardBeginDrag(PlayingCard card)
    {
        _selectedCard = card;
    }

    private void CardEndDrag(PlayingCard card)
    {
        _selectedCard = null;

        if (_isHandHovered)
            ReturnToBasePosition();
    }

    private void Swap(int index)
    {
        _isCardCrossing = true;

        // The dragged card and the crossed card trade slot parents. Only the crossed card is
        // snapped to its new slot's origin; the dragged card's local position is left untouched.
        Transform focusedParent = _selectedCard.transform.parent;
        Transform crossedParent = _cards[index].transform.parent;

        _cards[index].transform.SetParent(focusedParent);
        _cards[index].transform.localPosition = Vector3.zero;

        _selectedCard.transform.SetParent(crossedParent);

        _isCardCrossing = false;

        // After the swap, every card's visual index is refreshed with the slot count.
        if (_cards[index].CardVisual == null)
            return;

        foreach (PlayingCard card in _cards)
        {
            card.CardVisual.UpdateIndex(transform.childCount);
        }
    }

    public void AddCard(PlayingCard card)
    {
        GameObject slot = Instantiate(_cardSlotPrefab, transform);
        // A fresh slot from the prefab comes with its own card child, which is destroyed so the
        // incoming card takes its place.
        Destroy(slot.GetComponentInChildren<PlayingCard>().gameObject);

        card.transform.SetParent(slot.transform);
        card.EnableInteractions(false);

        _cards.Add(card);
        card.transform.localPosition = Vector3.zero;
        card.OnPointerEnterEvent += CardPointerEnter;
        card.OnPointerExitEvent += CardPointerExit;
        card.OnBeginDragEvent += CardBeginDrag;
        card.OnEndDragEvent += CardEndDrag;

        // Hand cards are shown face up, so a face-down card is flipped on arrival.
        if (!card.CardVisual.IsFacedUp)
            card.CardVisual.FlipCard();

        // Every card's visual index is refreshed because the slot count has just grown by one.
        foreach (PlayingCard playingCard in _cards)
        {
            playingCard.CardVisual.UpdateIndex(transform.childCount);
        }

        // Going through SetCardBaseScale means an opponent hand hides the new card, while a raised
        // player hand shows it at the hovered size.
        SetCardBaseScale(card);
    }

    /// <summary>
    /// Takes a played card out of the hand: out of the list, off the hand events, and its slot goes.
    /// </summary>
    public void RemoveCard(PlayingCard card)
    {
        _cards.Remove(card);
        card.OnPointerEnterEvent -= CardPointerEnter;
        card.OnPointerExitEvent -= CardPointerExit;
        card.OnBeginDragEvent -= CardBeginDrag;
        card.OnEndDragEvent -= CardEndDrag;
        Destroy(card.transform.parent.gameObject);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Guarded so repeated enter events do not raise the hand twice.
        if(_isHandHovered)
            return;

        // Raises the whole hand from its captured base; for example, a base y of 0 with
        // _moveAmount 1.5 gives y 1.5.
        var newLocalPos = _baseLocalPosition;
        newLocalPos.y += _moveAmount;
        transform.localPosition = newLocalPos;

        foreach (var card in _cards)
        {
            card.transform.localPosition = Vector3.zero;
            // The currently hovered card keeps its larger hover scale, while every other card
            // grows to the hand-hovered size.
            if(_hoveredCard == null || card != _hoveredCard)
            {              
                card.CardVisual.ScaleVisual(Vector3.one * _handHoveredScaleAmount, 0.1f, LeanTweenType.easeInOutCubic);
            }
        }

        _isHandHovered = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // While a card is dragged, leaving the hand area keeps it raised; CardEndDrag lowers it
        // afterwards if it is still raised.
        if (_selectedCard != null)
            return;

        ReturnToBasePosition();
    }

    private void ReturnToBasePosition()
    {
        // Does nothing unless the hand is raised, so a call from OnPointerExit or CardEndDrag has
        // no effect when the hand is already lowered.
        if (!_isHandHovered)
            return;

        transform.localPosition = _baseLocalPosition;

        foreach (var card in _cards)
        {
            card.transform.localPosition = Vector3.zero;
            card.CardVisual.ScaleVisual(Vector3.one * _handBaseScaleAmount, 0.1f, LeanTweenType.easeInOutCubic);
        }

        _isHandHovered = false;
    }

    private void SetCardBaseScale(PlayingCard card)
    {
        // Opponent cards are scaled to zero and stay hidden.
        if (!_isPlayer)
        {
            card.CardVisual.ScaleVisual(Vector3.zero, 0.1f, LeanTweenType.easeInOutCubic);
            return;
        }

        // For the player hand, the size follows the hand state: hovered size while raised, base
        // size while lowered.
        if(_isHandHovered)
        {
            card.CardVisual.ScaleVisual(Vector3.one * _handHoveredScaleAmount, 0.1f, LeanTweenType.easeInOutCubic);
            return;
        }

        card.CardVisual.ScaleVisual(Vector3.one * _handBaseScaleAmount, 0.1f, LeanTweenType.easeInOutCubic);
    }

    public int CardAmount()
    {
         return _cards.Count;
    }
}
