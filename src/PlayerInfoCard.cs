/*
 * Shows a player's card, order and credit counts and an animated turn indicator. Each count update
 * tweens from the number currently shown in its text to the new value. Showing the turn pops the
 * map icon in and then, for the main player only, widens the label background to its Awake size.
 * Hiding runs this in reverse and deactivates the indicator last, while _hidingTurn lets a show
 * interrupt a hide that is still running.
 */
using UnityEngine;
using TMPro;

public class PlayerInfoCard : MonoBehaviour
{
    [Header("Player Turn")]
    [SerializeField] private bool _isMainPlayer;
    [SerializeField] private Transform _playerTurn;
    [SerializeField] private Transform _mapPointIcon;
    [SerializeField] private RectTransform _turnLabelBackground;
    private Vector2 _turnLabelSize;
    private bool _hidingTurn;

    [Header("Resources")]
    [SerializeField] private TextMeshProUGUI _cardAmountText;
    [SerializeField] private TextMeshProUGUI _orderAmountText;
    [SerializeField] private TextMeshProUGUI _creditAmountText;

    private void Awake()
    {
        // Full label size, kept so shows can grow back to it and hides can shrink the width to
        // zero at the same height.
        _turnLabelSize = _turnLabelBackground.sizeDelta;
        _playerTurn.gameObject.SetActive(false);
    }

    public void UpdateValues(int cardAmount, int creditsAmount, int ordersAmount)
    {
        UpdateCardAmount(cardAmount);
        UpdateCreditsAmount(creditsAmount);
        UpdateOrdersAmount(ordersAmount);
    }

    public void UpdateCardAmount(int cardAmount)
    {
        UpdateAmountText(_cardAmountText, cardAmount);
    }

    public void UpdateOrdersAmount(int ordersAmount)
    {
        UpdateAmountText(_orderAmountText, ordersAmount);
    }

    public void UpdateCreditsAmount(int creditsAmount)
    {
        UpdateAmountText(_creditAmountText, creditsAmount);
    }

    private void UpdateAmountText(TextMeshProUGUI text, int amount)
    {
        if (text == null)
        {
            return;
        }

        // The shown text is the tween's start, so it must hold a plain integer.
        int originalAmount = int.Parse(text.text);

        if (originalAmount == amount)
        {
            return;
        }
        
        LeanTween.value(originalAmount, amount, 0.5f).setEaseInOutCubic().setOnUpdate((float x) =>
        {
            // Rounded up at each step: from 3 to 5 the text reads 4 once x passes 3 and 5 once x
            // passes 4.
            string formattedValue = Mathf.CeilToInt(x).ToString();
            text.text = formattedValue;
        });
    }

    public void ShowPlayerTurn()
    {
        // Already shown; restarting would replay the pop-in. A running hide is cancelled instead.
        if (_playerTurn.gameObject.activeSelf && !_hidingTurn)
        {
            return;
        }

        // Stops running show or hide tweens on both objects without their completion callbacks, so
        // an old hide cannot deactivate this show.
        LeanTween.cancel(_turnLabelBackground.gameObject);
        LeanTween.cancel(_mapPointIcon.gameObject);
        _hidingTurn = false;
        
        _playerTurn.gameObject.SetActive(true);
        _mapPointIcon.localScale = Vector3.zero;
        // Width zero at full height, so the label grows only sideways, and only after the icon's
        // bounce ends.
        _turnLabelBackground.sizeDelta = new Vector2(0, _turnLabelSize.y);
        // Ignores time scale, so this plays even while the game's time scale is zero.
        LeanTween.scale(_mapPointIcon.gameObject, Vector3.one, 0.5f).setEaseOutBounce().setIgnoreTimeScale(true).setOnComplete(() =>
        {
            if (_isMainPlayer)
            {
                LeanTween.size(_turnLabelBackground, _turnLabelSize, 0.5f).setEaseInOutCubic().setIgnoreTimeScale(true);
            }
        });
    }

    public void HidePlayerTurn()
    {
        // Only an inactive indicator is skipped; a second call during a hide starts the hide
        // tweens again.
        if (!_playerTurn.gameObject.activeSelf)
        {
            return;
        }

        _hidingTurn = true;
        if (_isMainPlayer)
        {
            // The main player reverses the show: the label shrinks in 0.3 s, then the icon in 0.2
            // s.
            LeanTween.size(_turnLabelBackground, new Vector2(0f, _turnLabelSize.y), 0.3f).setEaseInOutCubic().setIgnoreTimeScale(true).setOnComplete(() =>
            {
                LeanTween.scale(_mapPointIcon.gameObject, Vector3.zero, 0.2f).setEaseInOutCubic().setIgnoreTimeScale(true).setOnComplete(() =>
                {
                    // Deactivated last; ShowPlayerTurn cancels this while hiding runs.
                    _playerTurn.gameObject.SetActive(false);
                });
            });
        }
        else
        {
            // Other players' labels were never widened, so only the icon shrinks.
            LeanTween.scale(_mapPointIcon.gameObject, Vector3.zero, 0.2f).setEaseInOutCubic().setIgnoreTimeScale(true).setOnComplete(() =>
            {
                _playerTurn.gameObject.SetActive(false);
            });
        }
    }
}
