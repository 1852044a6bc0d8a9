/*
 * Slides a drawer panel between an open and a closed local position, turning an optional arrow
 * icon by 180° with each move. The tweens ignore time scale, so the drawer still moves while the
 * game is paused. When the solar-panel setting changes, the drawer swaps its header and content:
 * at once if it is closed, or by closing, swapping and reopening if it is open.
 */
using TMPro;
using UnityEngine;

public class UIDrawerMenu : MonoBehaviour
{
    [SerializeField] private bool _startClosed = true;
    [SerializeField] private Vector3 _openPosition = Vector3.zero;
    [SerializeField] private Vector3 _closedPosition = Vector3.zero;
    [SerializeField] private float _tweenTime = 0.5f;
    [SerializeField] private LeanTweenType _tweenType;

    [SerializeField] private Transform _arrowIcon;
    [SerializeField] private bool _invertArrowRotationOnStart = false;

    [SerializeField] private TextMeshProUGUI _header;
    [SerializeField] private StatsDrawerContent _content;

    private bool _isClosed = false;

    /// <summary>
    /// The panel is placed directly at its start position without tweening, and the arrow can be
    /// flipped once to match that state.
    /// </summary>
    void Awake()
    {
        _isClosed = _startClosed;
        transform.localPosition = _isClosed ? _closedPosition : _openPosition;

        if (_arrowIcon != null && _invertArrowRotationOnStart)
            _arrowIcon.Rotate(new Vector3(0f, 0f, 180f));
    }

    public void HandleDrawerInteraction()
    {
        if (_isClosed)
        {
            OpenDrawer();
            return;
        }
        CloseDrawer();
    }

    public void OpenDrawer()
    {
        // A toggle that arrives while the panel is still moving is ignored, and _isClosed is left
        // unchanged.
        if (LeanTween.isTweening(gameObject))
            return;

        LeanTween.moveLocal(gameObject, _openPosition, _tweenTime).setEase(_tweenType).setIgnoreTimeScale(true);
        // The arrow turns -180° on open and +180° on close, so one full open-close cycle brings it
        // back to its starting angle.
        if (_arrowIcon != null)
            LeanTween.rotateZ(_arrowIcon.gameObject, _arrowIcon.rotation.eulerAngles.z - 180f, _tweenTime).setEase(_tweenType).setIgnoreTimeScale(true);

        _isClosed = false;
    }
    public void CloseDrawer()
    {
        if (LeanTween.isTweening(gameObject))
            return;

        LeanTween.moveLocal(gameObject, _closedPosition, _tweenTime).setEase(_tweenType).setIgnoreTimeScale(true);
        if (_arrowIcon != null)
            LeanTween.rotateZ(_arrowIcon.gameObject, _arrowIcon.rotation.eulerAngles.z + 180f, _tweenTime).setEase(_tweenType).setIgnoreTimeScale(true);
        _isClosed = true;
    }

    /// <summary>
    /// For an open drawer, the close tween's completion callback swaps the content and calls
    /// OpenDrawer, so the new content slides back in.
    /// </summary>
    public void HandleSolarPanelChanged(SolarAlignmentSettingSO solarAlignSO)
    {
        if (_isClosed)
        {
            ChangeContent(solarAlignSO);
            return;
        }

        LeanTween.moveLocal(gameObject, _closedPosition, _tweenTime)
            .setEase(_tweenType)
            .setOnComplete(() => ChangeContent(solarAlignSO, true))
            .setIgnoreTimeScale(true);

        if (_arrowIcon != null)
            LeanTween.rotateZ(_arrowIcon.gameObject, _arrowIcon.rotation.eulerAngles.z + 180f, _tweenTime).setEase(_tweenType).setIgnoreTimeScale(true);
    }

    /// <summary>
    /// The header comes from the setting's name value, and the body from its advantages and
    /// disadvantages.
    /// </summary>
    private void ChangeContent(SolarAlignmentSettingSO solarAlignSO, bool openOnFinish = false)
    {
        _header.text = solarAlignSO.SettingName.value;
        _content.UpdateContent(solarAlignSO.Advantages, solarAlignSO.Disadvantages);

        if (openOnFinish)
            OpenDrawer();
    }
}
