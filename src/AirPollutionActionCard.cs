/*
 * Drives one UI card for an air pollution action. InitializeActionCard fills both faces from an
 * AirPollutionActionSO, adds one icon per pollution point and registers the card with
 * AirPollutionManager. Pointer hover or UI selection enlarges the card and flips it to its back
 * face, and leaving or deselecting shrinks it and flips it to the front. Toggle switches between
 * the toggled and untoggled colours and raises OnActionCardToggle with the signed points to add or
 * remove. InitializeActionCard must run before Toggle, because Toggle reads the stored action.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AirPollutionActionCard : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
{
    /// <summary>
    /// Raised by Toggle with the change in pollution points: the action's PollutionPoints when
    /// switching on, and its negation when switching off.
    /// </summary>
    public System.Action<int> OnActionCardToggle;

    #region Selection Properties

    [Space, Header("Selection")]
    [SerializeField] private float _turningSpeed = .3f;
    [SerializeField] private float _selectedScale = 1.05f;

    #endregion

    #region Components Properties

    [Space, Header("Components")]
    [SerializeField] private RectTransform _cardBorder;
    [SerializeField] private RectTransform _cardBackground;
    [SerializeField] private GameObject _sustainableIconPrefab;
    [SerializeField] private GameObject _pollutionIconPrefab;

    [Header("Card Front")]
    [SerializeField] private RectTransform _cardFront;
    [SerializeField] private TextMeshProUGUI _actionNameFront;
    [SerializeField] private RectTransform _pollutionPoints;

    [Header("Card Back")]
    [SerializeField] private RectTransform _cardBack;
    [SerializeField] private TextMeshProUGUI _actionNameBack;
    [SerializeField] private TextMeshProUGUI _actionDescription;

    #endregion

    #region Toggling Properties

    [Space, Header("Toggling")]
    [SerializeField] private Color _untoggledBackgroundColor;
    [SerializeField] private Color _untoggledTextColor;
    [Space]
    [SerializeField] private Color _toggledBackgroundColor;
    [SerializeField] private Color _toggledTextColor;

    #endregion

    #region Functional Properties

    private AirPollutionActionSO _actionSO;

    private bool _isToggled = false;

    #endregion

    public void InitializeActionCard(AirPollutionActionSO actionSO)
    {
        _actionSO = actionSO;

        _actionNameFront.text = actionSO.Name.value;

        // Instanciating Sustainable/Pollution icon based on the Action Card's PollutionPoints value
        for (int i = 0; i < Mathf.Abs(actionSO.PollutionPoints); i++)
        {
            // The loop runs |PollutionPoints| times and the sign picks the icon: 3 gives three
            // pollution icons, -2 gives two sustainable icons and 0 gives none. Existing children
            // of _pollutionPoints are not cleared first.
            if (actionSO.PollutionPoints > 0)
                Instantiate(_pollutionIconPrefab, _pollutionPoints);
            else
                Instantiate(_sustainableIconPrefab, _pollutionPoints);
        }

        _actionNameBack.text = actionSO.Name.value;
        _actionDescription.text = actionSO.Description.value;

        // When the action has a label prefab, it is placed on the front face only.
        if (actionSO.HasLabel())
            Instantiate(actionSO.Label, _cardFront);

        AirPollutionManager.Instance.SubscribeToAction(this);
    }

    private void SelectCard(bool selected)
    {
        // Scales the whole card to _selectedScale (1.05 by default) when selected and back to 1
        // otherwise, over _turningSpeed seconds.
        var scale = selected ? Vector3.one * _selectedScale : Vector3.one;
        LeanTween.scale(gameObject, scale, _turningSpeed);
    }

    private void TurnCard(bool showFront)
    {
        // Cancelling any running tween on the border keeps a flip started by an earlier hover from
        // completing later and swapping the faces back.
        LeanTween.cancel(_cardBorder.gameObject);

        // The flip squeezes the border to zero width in half the turning time and swaps the active
        // face while it is invisible. It then widens the border again in the other half, so with
        // 0.3 the whole flip takes 0.3 seconds.
        LeanTween.scaleX(_cardBorder.gameObject, 0 , _turningSpeed/2).setOnComplete(() =>
        {
            if (showFront)
            {
                _cardFront.gameObject.SetActive(true);
                _cardBack.gameObject.SetActive(false);
            }
            else
            {
                _cardBack.gameObject.SetActive(true);
                _cardFront.gameObject.SetActive(false);
            }

            LeanTween.scaleX(_cardBorder.gameObject, 1, _turningSpeed/2);
        });
    }

    public void Toggle()
    {
        var toggleValue = 0;

        // toggleValue is the change to apply. A card with 2 points reports +2 when switched on and
        // -2 when switched off, so an on and off pair cancels out.
        if(_isToggled)
        {
            toggleValue = -_actionSO.PollutionPoints;
            ChangeColors(_untoggledTextColor, _untoggledBackgroundColor);
        }
        else
        {
            toggleValue = _actionSO.PollutionPoints;
            ChangeColors(_toggledTextColor, _toggledBackgroundColor);
        }

        _isToggled = !_isToggled;
        OnActionCardToggle?.Invoke(toggleValue);
    }

    private void ChangeColors(Color textColor, Color backgroundColor)
    {
        // The background must carry an Image component, which is fetched on every colour change.
        _cardBackground.GetComponent<Image>().color = backgroundColor;
        _actionNameFront.color = textColor;
        _actionNameBack.color = textColor;
        _actionDescription.color = textColor;
    }

    #region Event Handlers

    public void OnSelect(BaseEventData eventData)
    {
        SelectCard(true);
        TurnCard(false);
    }

    public void OnDeselect(BaseEventData eventData)
    {
        SelectCard(false);
        TurnCard(true);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Setting selectedObject goes through the EventSystem. The previously selected card
        // therefore receives OnDeselect and flips back, and this card's own OnSelect also runs,
        // which is why TurnCard cancels earlier tweens.
        eventData.selectedObject = this.gameObject;

        SelectCard(true);
        TurnCard(false);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Clearing the selection through the EventSystem also deselects this card, so OnDeselect
        // runs as well.
        eventData.selectedObject = null;

        SelectCard(false);
        TurnCard(true);
    }

    #endregion
}
