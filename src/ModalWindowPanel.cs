/*
 * Runs a reusable modal dialog. The ShowAsHero overloads and ShowConfirmPrompt fill in the title,
 * an optional image, the message and up to three buttons, and store each button's callback. They
 * then call Show, which activates the panel and scales it up from zero. The public Confirm,
 * Decline and Alternate methods run the stored callback and call Close, which scales the panel
 * back to zero and deactivates it once that tween completes. Only the vertical layout area is
 * activated here, and both show paths switch the horizontal one off.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ModalWindowPanel : MonoBehaviour
{
    [Header("Header")]
    [SerializeField] private Transform _headerArea;
    [SerializeField] private TextLocaliserUI _titleField;

    [Header("Content")]
    [SerializeField] private Transform _contentArea;
    /// <summary>
    /// Show compares GetTextSize of the vertical text against this limit to switch on the vertical
    /// text's LayoutElement; the comparison is strict, so with a limit of 80 a size of 80 leaves it
    /// off and 81 turns it on.
    /// </summary>
    [SerializeField] private int _characterWrapLimit;

    [Space]
    [SerializeField] private Transform _verticalLayoutArea;
    [SerializeField] private Image _verticalImage;
    [SerializeField] private TextLocaliserUI _verticalText;
    [SerializeField] private LayoutElement _verticalTextLayoutElement;

    [Space]
    [SerializeField] private Transform _horizontalLayoutArea;
    [SerializeField] private Image _horizontalImage;
    [SerializeField] private TextLocaliserUI _horizontalText;

    [Header("Footer")]
    [SerializeField] private Transform _footerArea;
    [SerializeField] private CustomAnimatedButton _confirmButton;
    [SerializeField] private CustomAnimatedButton _declineButton;
    [SerializeField] private CustomAnimatedButton _alternateButton;
    
    [Header("Tweening Options")]
    [SerializeField] private Transform _tweenTarget;
    [SerializeField] private LeanTweenType _inType = LeanTweenType.easeInOutSine;
    [SerializeField] private float _tweenTime = 0.1f;
    /// <summary>
    /// Passed to every open and close tween so that, when set, they run on unscaled time, for
    /// example while Time.timeScale is zero.
    /// </summary>
    [SerializeField] private bool _ignoreTimeScale;

    /// <summary>
    /// Set by the Update*Button helpers on each show and read by Confirm, Decline and Alternate; a
    /// null entry is allowed and simply skipped.
    /// </summary>
    private Action _onConfirmAction;
    private Action _onDeclineAction;
    private Action _onAlternateAction;

    /// <summary>
    /// Runs the callback before the close tween starts, so the panel is still active and visible
    /// while the callback executes.
    /// </summary>
    public void Confirm()
    {
        _onConfirmAction?.Invoke();
        Close();
    }

    public void Decline()
    {
        _onDeclineAction?.Invoke();
        Close();
    }

    public void Alternate()
    {
        _onAlternateAction?.Invoke();
        Close();
    }

    public void Show()
    {
        // Decided before activation, from whatever message the calling show path has just written
        // into the vertical text.
        _verticalTextLayoutElement.enabled = _verticalText.GetTextSize() > _characterWrapLimit;

        gameObject.SetActive(true);
        // Starts from zero scale each time, so opening always grows from nothing; a close tween
        // still running is cancelled, so it does not deactivate the reopened window.
        LeanTween.cancel(_tweenTarget.gameObject);
        _tweenTarget.localScale = new Vector3(0f, 0f, 0f);
        LeanTween.scale(_tweenTarget.gameObject, new Vector3(1f, 1f, 1f), _tweenTime).setEase(_inType).setIgnoreTimeScale(_ignoreTimeScale);
    }
    
    /// <summary>
    /// Uses the same ease and duration as opening; Deactivate is reached only when the scale-down
    /// tween completes.
    /// </summary>
    public void Close()
    {
        LeanTween.scale(_tweenTarget.gameObject, new Vector3(0f, 0f, 0f), _tweenTime).setOnComplete(Deactivate).setEase(_inType).setIgnoreTimeScale(_ignoreTimeScale);
    }

    private void Deactivate()
    {
        gameObject.SetActive(false);
    }


    /// <summary>
    /// Confirm-only form: empty decline and alternate labels with no callbacks leave those two
    /// buttons hidden.
    /// </summary>
    public void ShowAsHero(LocalisedString title, Sprite imageToShow, LocalisedString message, Action confirmAction)
    {
        ShowAsHero(title, imageToShow, message, "confirm_ui", "", "", confirmAction);
    }

    public void ShowAsHero(LocalisedString title, Sprite imageToShow, LocalisedString message, Action confirmAction, Action declineAction)
    {
        ShowAsHero(title, imageToShow, message, "confirm_ui", "cancel_ui", "", confirmAction, declineAction);
    }

    /// <summary>
    /// A button is hidden only when its label value is empty and its callback is null, so an empty
    /// label with a callback still shows the button.
    /// </summary>
    public void ShowAsHero(LocalisedString title, Sprite imageToShow, LocalisedString message, LocalisedString confirmText,
        LocalisedString declineText, LocalisedString alternateText, Action confirmAction, Action declineAction = null, Action alternateAction = null)
    {
        _horizontalLayoutArea.gameObject.SetActive(false);
        _verticalLayoutArea.gameObject.SetActive(true);
        
        UpdateHeader(title);
        UpdateImage(imageToShow);
        _verticalText.UpdateText(message);
        
        UpdateConfirmButton(confirmText, confirmAction);
        UpdateDeclineButton(declineText, declineAction);
        UpdateAlternateButton(alternateText, alternateAction);
        
        Show();
    }
    
    /// <summary>
    /// Unlike ShowAsHero, this always hides the image container and the alternate button. It always
    /// passes a decline label, so the decline button is set visible even with a null declineAction
    /// and then only closes the window.
    /// </summary>
    public void ShowConfirmPrompt(LocalisedString title, LocalisedString message, Action confirmAction, Action declineAction = null)
    {
        LocalisedString confirmText = "confirm_ui";
        LocalisedString declineText = "cancel_ui";
        
        _horizontalLayoutArea.gameObject.SetActive(false);
        _verticalLayoutArea.gameObject.SetActive(true);
        
        UpdateHeader(title);
        _verticalText.UpdateText(message);
        _verticalImage.transform.parent.gameObject.SetActive(false);
        
        UpdateConfirmButton(confirmText, confirmAction);
        UpdateDeclineButton(declineText, declineAction);
        
        _alternateButton.gameObject.SetActive(false);
        
        Show();
    }

    /// <summary>
    /// A null or empty title hides the whole header area, but the title field is still updated.
    /// </summary>
    private void UpdateHeader(LocalisedString title)
    {
        bool hasTitleText = !string.IsNullOrEmpty(title.value);
        _headerArea.gameObject.SetActive(hasTitleText);
        _titleField.UpdateText(title);
    }

    /// <summary>
    /// Toggling the image's parent hides the container around it too; with a null sprite the
    /// previous sprite stays assigned but is not shown.
    /// </summary>
    private void UpdateImage(Sprite imageToShow)
    {
        if (imageToShow != null)
        {
            _verticalImage.transform.parent.gameObject.SetActive(true);
            _verticalImage.sprite = imageToShow;
        }
        else
        {
            _verticalImage.transform.parent.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// The confirm button is never hidden here, so it keeps whatever active state it already has.
    /// </summary>
    private void UpdateConfirmButton(LocalisedString confirmText, Action confirmAction)
    {
        _onConfirmAction = confirmAction;
        _confirmButton.UpdateButtonText(confirmText);
    }
    
    /// <summary>
    /// The stored callback and label change only when the button is shown; a hidden button keeps
    /// its earlier values.
    /// </summary>
    private void UpdateDeclineButton(LocalisedString declineText, Action declineAction)
    {
        bool hasDeclineText = !string.IsNullOrEmpty(declineText.value);
        bool hasDeclineAction = declineAction != null;
        bool showDeclineButton = hasDeclineAction || hasDeclineText;
        
        _declineButton.gameObject.SetActive(showDeclineButton);
        
        if (!showDeclineButton)
            return;
        
        _onDeclineAction = declineAction;
        _declineButton.UpdateButtonText(declineText);
    }

    /// <summary>
    /// Same visibility rule as the decline button: it is shown when it has a non-empty label or a
    /// callback.
    /// </summary>
    private void UpdateAlternateButton(LocalisedString alternateText, Action alternateAction)
    {
        bool hasAlternateText = !string.IsNullOrEmpty(alternateText.value);
        bool hasAlternateAction = alternateAction != null;
        bool showAlternateButton = hasAlternateAction || hasAlternateText;
        
        _alternateButton.gameObject.SetActive(showAlternateButton);
        
        if (!showAlternateButton)
            return;
        
        _onAlternateAction = alternateAction;
        _alternateButton.UpdateButtonText(alternateText);
    }
}
