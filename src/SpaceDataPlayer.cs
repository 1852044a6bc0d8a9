/*
 * Holds one participant's game state: credits, hand, orders and satellite data cards. It relays
 * card plays and order payouts outward with itself attached. Payouts come from the sibling
 * LogisticChain, and plays come from the OnCardPlay events of cards while they are in hand.
 * Changes to credits, orders or the hand set a dirty flag that UpdateUI consumes to push values to
 * the info card. The pawn visual eases toward the Position transform each frame, so Position must
 * be assigned before Update runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(LogisticChain))]
public class SpaceDataPlayer : MonoBehaviour
{
    public Action<PlayingCard, SpaceDataPlayer> OnOrderPayout;
    public Action<PlayingCard, SpaceDataPlayer> OnCardPlay;
    public int Id {get; set;}
    public int Credits {get; private set;}
    public int PositionIdx { get; set; }
    public int MaxOrdersAmount {get; private set;}

    [Header("Movement")]
    [SerializeField][Space] private float _positionInterpolationRatio = 1f;
    public Transform Position {get; set;}

    [SerializeField] private bool _isPlayer;
    [SerializeField] private CardHand _cardHand;
    [SerializeField] private PlayerInfoCard _infoCard;
    
    private LogisticChain _logisticChain;
    private List<PlayingCard> _satelliteDataList;

    [Header("Pawn")]
    [SerializeField] private Transform _playerPawnVisuals;

    private bool _infoChanged;

    private void Awake() {
        MaxOrdersAmount = 4;
        _satelliteDataList = new List<PlayingCard>();
        _logisticChain = GetComponent<LogisticChain>();
    }

    private void Start() {
        _logisticChain.OnOrderPayout += PayoutOrder;
    }

    private void OnDisable() {
        _logisticChain.OnOrderPayout -= PayoutOrder;
    }


    private void Update() {
        FollowPosition();
    }

    private void FollowPosition(){
        // Moves ratio times deltaTime of the remaining distance each frame. With ratio 1 at 50
        // frames per second that is 2%, an easing approach that does not overshoot while the
        // fraction stays below 1.
        _playerPawnVisuals.position = Vector3.Lerp(_playerPawnVisuals.position, Position.transform.position, _positionInterpolationRatio * Time.deltaTime);
    }

    public void GiveCredits(int credits){
        Credits += credits;
        _infoChanged = true;
    }

    public void RemoveCredits(int credits){
        Credits -= credits;
        _infoChanged = true;
    }

    public void GiveOrder(PlayingCard orderCard){
        _logisticChain.AddOrder(orderCard);
        _infoChanged = true;
    }

    public void GiveSatteliteData(PlayingCard dataCard){
        _satelliteDataList.Add(dataCard);
        // Each added card applies its passive once, so duplicate cards apply it again.
        if(dataCard.CardSO.Passive != null){
            dataCard.CardSO.Passive.ApplyPassive(new CardPassiveContext{ TargetPlayer = this});
        }
    }

    public void RemoveSatteliteData(PlayingCard dataCard){
        _satelliteDataList.Remove(dataCard);
        var passiveContext = new CardPassiveContext{ TargetPlayer = this};
        // The passive is removed, then reapplied once for each remaining card that shares the same
        // passive asset, so effects other copies still grant survive. With two copies, removing
        // one leaves one application.
        dataCard.CardSO.Passive?.RemovePassive(passiveContext);
        foreach(PlayingCard data in _satelliteDataList){
            if(data.CardSO.Passive == dataCard.CardSO.Passive){
                data.CardSO.Passive?.ApplyPassive(passiveContext);
            }
        }
    }

    private void PayoutOrder(PlayingCard orderCard){
        OnOrderPayout?.Invoke(orderCard, this);
    }

    /// <summary>
    /// RemoveCardFromHand takes the handler off again, so a card taken again reports each play once.
    /// </summary>
    public void AddCardToHand(PlayingCard card){
        _cardHand.AddCard(card);
        card.OnCardPlay += PlayCard;
        _infoChanged = true;
    }

    public void RemoveCardFromHand(PlayingCard card){
        _cardHand.RemoveCard(card);
        card.OnCardPlay -= PlayCard;
        _infoChanged = true;
    }

    private void PlayCard(PlayingCard card){
        OnCardPlay?.Invoke(card, this);
    }

    public void UpdateUI(bool isCurrentPlayer){
        if(isCurrentPlayer){
            _infoCard.ShowPlayerTurn();
        }else{
            _infoCard.HidePlayerTurn();
        }
        UpdateUI();
    }

    /// <summary>
    /// Only refreshes when values changed. Satellite changes do not set the flag.
    /// </summary>
    public void UpdateUI(){
        if(!_infoChanged) return;
        _infoCard.UpdateValues(cardAmount: _cardHand.CardAmount(), creditsAmount: Credits, ordersAmount: OrdersAmount());
        _infoChanged = false;
    }

    public void Hide(){
        _playerPawnVisuals.gameObject.SetActive(false);
    }
    public void Show(){
        _playerPawnVisuals.gameObject.SetActive(true);
    }
    public bool CanReceiveOrder(){
        // With 4 orders in the chain, no more are accepted.
        return OrdersAmount() < MaxOrdersAmount;
    }
    public bool IsPlayer() { return _isPlayer; }
    public LogisticChain LogisticChain() { return _logisticChain; }
    public CardHand CardHand() { return _cardHand; }
    public PlayerInfoCard InfoCard() { return _infoCard; }
    public int OrdersAmount() { return _logisticChain.TotalOrdersAmount(); }
    public List<PlayingCard> SatelliteData() { return _satelliteDataList; }
}
