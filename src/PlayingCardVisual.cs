/*
 * Renders the visible counterpart of a PlayingCard, which trails behind the logical card. After
 * Initialize, each frame lerps the visual toward the card's position and tilts it around Z
 * according to how far it lags. Initialize picks the backside sprite for the card's type and shows
 * one face, and FlipCard later swaps faces in a two-half Y rotation. The visual also manages its
 * own draw order among sibling visuals and a single cancellable scaling tween. Update does nothing
 * until Initialize has supplied a card, and each face refresh reads the card's data again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayingCardVisual : MonoBehaviour
{
    #region Properties

    #region Visuals Properties
    [Header("Visuals")]
    [SerializeField] private RectTransform _front;
    [SerializeField] private TextMeshProUGUI _titleText;
    [SerializeField] private TextMeshProUGUI _descriptionText;
    [SerializeField] private TextMeshProUGUI _costText;

    [Space, SerializeField] private RectTransform _back;
    [SerializeField] private TextMeshProUGUI _cardTypeText;
    [SerializeField] private Image _backsideImage;
    [SerializeField] private RectTransform _backCreditsContainer;
    [SerializeField] private TextMeshProUGUI _backCreditsText;
    /// <summary>
    /// Set by Initialize from the first configuration whose CardType matches the card; it stays
    /// null if none matches.
    /// </summary>
    private Sprite _backsideSprite;

    [Space, SerializeField] private CardVisualConfig[] _cardVisualConfigurations;    

    /// <summary>
    /// True after ShowFrontSide and false after ShowBackSide; FlipCard reads it to choose the next
    /// face.
    /// </summary>
    public bool IsFacedUp { get; private set; }
    #endregion

    #region Movement Properties

    [Header("Movement")]
    [SerializeField] private float _positionInterpolationRatio = .2f;

    #endregion

    #region Rotation Properties

    [Header("Rotation Parameters")]
    [SerializeField] private float _rotationAmount = 20;
    [SerializeField] private float _rotationSpeed = 20;

    #endregion

    #region Flip Properties

    [Header("Flip Parameters")]
    [SerializeField] private float _flipTime = .5f;

    #endregion

    #region Functional Properties

    private PlayingCard _card;
    private Vector3 _movementDelta;
    private Vector3 _rotationDelta;

    /// <summary>
    /// Update returns early until Initialize sets this.
    /// </summary>
    private bool _initialized = false;

    #endregion

    #region Helper Properties

    /// <summary>
    /// Sibling index saved by BringToFront or UpdateIndex, so that SendToPreviousOrderPosition can
    /// restore it.
    /// </summary>
    private int _previousIndex = 0;
    /// <summary>
    /// Id of the running scale tween, or -1 when none runs. ScaleVisual uses it to cancel a
    /// previous scale before starting a new one.
    /// </summary>
    private int _scalingTweenId = -1;

    #endregion

    #endregion

    #region Unity Event Functions

    private void Update()
    {
        if (!_initialized || _card == null)
            return;

        FollowCard();
        FollowRotation();
    }

    #endregion

    /// <summary>
    /// Records the current draw position, then moves this visual to the sibling index of the card's
    /// parent, so the visual order follows the slot order. It needs _card to be set by Initialize.
    /// </summary>
    public void UpdateIndex(int length)
    {
        _previousIndex = transform.GetSiblingIndex();
        transform.SetSiblingIndex(_card.transform.parent.GetSiblingIndex());
    }

    #region Card Update Functions

    public void Initialize(PlayingCard playingCard, bool showContents)
    {
        _card = playingCard;
        transform.position = playingCard.transform.position;

        // Only the first matching configuration is used; with no match, the backside image later
        // receives a null sprite.
        for (int i = 0; i < _cardVisualConfigurations.Length; i++)
        {
            if (_cardVisualConfigurations[i].CardType == _card.CardSO.Type)
            {
                _backsideSprite = _cardVisualConfigurations[i].BacksideSprite;
                break;
            }
        }

        if (showContents)
            ShowFrontSide();
        else
            ShowBackSide();

        _initialized = true;
    }

    /// <summary>
    /// Moves the representation to the card's position, resulting in movement lag
    /// </summary>
    private void FollowCard()
    {
        transform.position = Vector3.Lerp(transform.position, _card.transform.position, _positionInterpolationRatio * Time.deltaTime);
    }

    /// <summary>
    /// Rotates the representation to match the movement, resulting in the rotation feeling
    /// </summary>
    private void FollowRotation()
    {
        // Inverting the movement result to get the rotation effect
        var movement = transform.position - _card.transform.position;

        // Lerping the downward movement to nothing
        _movementDelta = Vector3.Lerp(_movementDelta, movement, 25 * Time.deltaTime);

        // Lerping the rotation to the movement using the factor
        var rotationMovementReference = _card.IsDragging ? _movementDelta : movement;
        // While the card is being dragged, the smoothed delta drives the tilt; otherwise the raw
        // lag does. For example, a visual 0.5 units right of the card gives movement.x = 0.5, and
        // times 20 that is a target tilt of 10 degrees. Vector3.Lerp clamps t to 1, so below 25
        // fps the smoothed delta jumps straight to movement.
        var movementRotation = rotationMovementReference * _rotationAmount;
        // _rotationSpeed * deltaTime is the lerp fraction, so at 60 fps the default 20 closes a
        // third of the gap to the target tilt each frame.
        _rotationDelta = Vector3.Lerp(_rotationDelta, movementRotation, _rotationSpeed * Time.deltaTime);

        // Clamping the rotation to sane values
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Mathf.Clamp(_rotationDelta.x, -60, 60));
    }

    private void ShowBackSide()
    {
        if (_card == null)
            return;

        _front.gameObject.SetActive(false);
        _back.gameObject.SetActive(true);

        // The back shows the card's backside title and the sprite chosen for its type.
        _cardTypeText.text = _card.CardSO.BacksideTitle.value;
        _backsideImage.sprite = _backsideSprite;

        // Updates value to display if is order card type
        if (_card.CardSO.Type == CardType.Order)
        {            
            _backCreditsContainer.gameObject.SetActive(true);
            _backCreditsText.text = _card.CardSO.Cost.ToString();
        }
        else
        {
            _backCreditsContainer.gameObject.SetActive(false);
        }

        IsFacedUp = false;
    }

    private void ShowFrontSide()
    {
        if (_card == null)
            return;

        _back.gameObject.SetActive(false);
        _front.gameObject.SetActive(true);

        _titleText.text = _card.CardSO.Title.value;
        // For example, a non-Order card costing 5 shows "5 Credits", and one costing 0 or less
        // shows an empty cost label.
        var price = _card.CardSO.Cost;

        // Updates value to display if is order card type
        if (_card.CardSO.Type == CardType.Order)
        {
            _descriptionText.text = price.ToString();
            _costText.text = string.Empty;
        }
        else // In all other cases, description should display card's description
        {
            _descriptionText.text = _card.CardSO.Description.value;

            // Only displays price within cost text if greater than 0
            if (price > 0)
                _costText.text = string.Format("{0} Credits", price);
            else
                _costText.text = string.Empty;
        }

        IsFacedUp = true;
    }

    public void FlipCard()
    {
        // Rotates to 90 degrees on Y, where the card is edge-on, swaps faces based on IsFacedUp,
        // then rotates back to 0. Each half takes _flipTime / 2, which is 0.25 s by default.
        LeanTween.rotateY(gameObject, 90, _flipTime / 2).setOnComplete(() =>
        {
            if(IsFacedUp)
                ShowBackSide();
            else
                ShowFrontSide();

            LeanTween.rotateY(gameObject, 0, _flipTime / 2);
        });
    }

    #endregion

    public void ScaleVisual(Vector3 scale, float tweenTime = .3f, LeanTweenType tweenType = LeanTweenType.easeInOutCubic, System.Action callback = null)
    {
        // Cancelling the previous scale tween makes the latest request win, for example a
        // hover-out that arrives in the middle of a hover-in.
        if (_scalingTweenId != -1)
            LeanTween.cancel(_scalingTweenId);

        _scalingTweenId = LeanTween.scale(gameObject, scale, tweenTime).setOnComplete(() => {
            // Reset on completion so the next call finds no tween to cancel.
            _scalingTweenId = -1;
            callback?.Invoke();
        }).setEase(tweenType).id;
    }

    #region HelperMethods

    public void BringToFront()
    {
        // The last sibling is drawn on top in a UI hierarchy, and the old index is kept for
        // SendToPreviousOrderPosition.
        _previousIndex = transform.GetSiblingIndex();
        transform.SetAsLastSibling();
    }

    public void SendToPreviousOrderPosition()
    {
        // Restores the index saved by the most recent BringToFront or UpdateIndex; before either
        // call it is 0.
        transform.SetSiblingIndex (_previousIndex);
    }

    #endregion

	#region structs

	/// <summary>
	/// Serializable so the configurations can be edited in the inspector as an array pairing a card
	/// type with its backside sprite.
	/// </summary>
	[System.Serializable]
	public struct CardVisualConfig
	{
        public CardType CardType;
        public Sprite BacksideSprite;
	}

    #endregion
}
