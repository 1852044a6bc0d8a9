/*
 * Presents one PlayingCard in a slot for the player to accept or decline. ShowCard parents the
 * card to the slot, enlarges its visual and moves the visual into this display, then sets up the
 * confirm and deny buttons by card type. Satellite data cards get a priced confirm label and a
 * deny option, chance cards get only a confirm button, and order cards get accept and refuse.
 * Clicking a wired button returns the visual to the object tagged PlayingCardsVisuals before
 * calling the caller's callback. Disable hides the display only once the slot is empty.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TakeCardDisplay : MonoBehaviour
{
    [SerializeField] private Transform _cardSlot;
    /// <summary>
    /// Uniform scale for the card visual while it is shown here, 1.6 by default.
    /// </summary>
    [SerializeField] private float _cardScaling = 1.6f;

    [SerializeField] private Button _denyBtn;
    [SerializeField] private Button _confirmBtn;


    [Space, Header("Sattelite Data Text")]
    [SerializeField] private LocalisedString _confirmDataMessage;
    [SerializeField] private LocalisedString _denyDataMessage;


    [Space, Header("Chance Confirm Text")]
    [SerializeField] private LocalisedString _confirmMessage;



    [Space, Header("Order Text")]
    [SerializeField] private LocalisedString _acceptOrderMessage;
    [SerializeField] private LocalisedString _refuseOrderMessage;



    public void ShowCard(PlayingCard card, Action denyCallback = null, Action confirmCallback = null, bool hasPrice = false)
    {
        card.transform.SetParent(_cardSlot);
        card.transform.localPosition = Vector3.zero;
        card.CardVisual.ScaleVisual(Vector3.one * _cardScaling);
        // The visual moves into this display so that it is drawn with it; a button click moves it
        // back.
        card.ChangeVisualContainer(gameObject);

        // A type without a case leaves the buttons as the previous card configured them.
        switch (card.CardSO.Type)
        {
            case CardType.SatelliteData:
                ShowDataCard(card, denyCallback, confirmCallback);
                break;
            case CardType.Chance:
                ShowChanceCard(card, confirmCallback);
                break;
            case CardType.Order:
                ShowOrderCard(card, denyCallback, confirmCallback);
                break;
            default:
                break;
        }
    }

    private void AddButtonListenner(PlayingCard card, Button btn, Action callback)
    {
        // The same buttons are reused for every card, so listeners are cleared first; otherwise
        // one click would also fire callbacks left by earlier cards.
        btn.onClick.RemoveAllListeners();

        // A null callback hides the button. For example, a data card shown without a deny callback
        // offers only confirm.
        if (callback != null)
        {
            btn.gameObject.SetActive(true);

            btn.onClick.AddListener(() => 
            {
                // The visuals container is looked up by tag on each click. The visual is moved
                // back before the callback runs, so the callback finds it there.
                card.ChangeVisualContainer(GameObject.FindGameObjectWithTag("PlayingCardsVisuals"));
                callback?.Invoke();
            });
        }
        else
        {
            btn.gameObject.SetActive(false);
        }
    }

    #region Types Handler

    private void ShowDataCard(PlayingCard card, Action denyCallback, Action confirmCallback)
    {
        // The cost is appended in brackets; a cost of 3 gives the localised confirm text followed
        // by " [3]".
        var confirmMessage = _confirmDataMessage.value + string.Format(" [{0}]", card.CardSO.Cost.ToString());
        var denyMessage = _denyDataMessage.value;
        // The deny button's parent is shown here but hidden for chance cards, so each type that
        // offers a deny choice must switch it back on.
        _denyBtn.transform.parent.gameObject.SetActive(true);

        _confirmBtn.GetComponent<CustomAnimatedButton>().UpdateButtonText(confirmMessage);
        _denyBtn.GetComponent<CustomAnimatedButton>().UpdateButtonText(denyMessage);

        AddButtonListenner(card, _denyBtn, denyCallback);
        AddButtonListenner(card, _confirmBtn, confirmCallback);
    }

    private void ShowChanceCard(PlayingCard card, Action confirmCallback)
    {
        var confirmMessage = _confirmMessage.value;
        // Chance cards offer no deny choice: the deny button's parent is hidden and denyCallback
        // is not read.
        _denyBtn.transform.parent.gameObject.SetActive(false);

        _confirmBtn.GetComponent<CustomAnimatedButton>().UpdateButtonText(confirmMessage);

        AddButtonListenner(card, _confirmBtn, confirmCallback);
    }    
    
    private void ShowOrderCard(PlayingCard card, Action denyCallback, Action confirmCallback)
    {
        var confirmMessage = _acceptOrderMessage.value;
        var denyMessage = _refuseOrderMessage.value;
        _denyBtn.transform.parent.gameObject.SetActive(true);

        _confirmBtn.GetComponent<CustomAnimatedButton>().UpdateButtonText(confirmMessage);
        _denyBtn.GetComponent<CustomAnimatedButton>().UpdateButtonText(denyMessage);

        AddButtonListenner(card, _denyBtn, denyCallback);
        AddButtonListenner(card, _confirmBtn, confirmCallback);
    }

    #endregion

    /// <summary>
    /// The check counts any child of the slot, so a card still parented there keeps the display
    /// active.
    /// </summary>
    public void Disable()
    {
        // To disable takeCardDisplay only when white card slot is empty
        if (_cardSlot.childCount != 0)
            return;

        gameObject.SetActive(false);
    }
}
