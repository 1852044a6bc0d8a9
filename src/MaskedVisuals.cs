/*
 * Reveals a masked sprite by tweening a SpriteMask's scale along one axis, chosen by
 * _maskDirection, instead of scaling the object itself. Init records the mask's base scale and,
 * when the object starts hidden, collapses that axis to zero. TweenShow grows the axis back to the
 * recorded base, TweenHide collapses it, and hover shows a thin sliver only while hidden.
 * IsShowing is tracked apart from the GameObject's active flag, and tweens report completion
 * through OnTweenFinished.
 */
using UnityEngine;

public class MaskedVisuals : MonoBehaviour, INatureBasedSolutionVisuals
{
    [Space]
    [SerializeField] private float _appearTweenTime = 0.2f;
    [SerializeField] private float _hideTweenTime = 0.2f;

    [Space]

    [SerializeField] private float _hoverTweenTime = 0.2f;
    [SerializeField] private float _hoverTweenScale = 0.025f;

    [SerializeField] private SpriteMask _mask;
    [SerializeField] private Direction _maskDirection;
    [SerializeField] private LeanTweenType _appearTweenType;
    [SerializeField] private LeanTweenType _hoverTweenType;

    private bool _isInitalized = false;

    private Vector3 _maskBaseScale;

    public System.Action OnTweenFinished { get; set; }

    public bool IsShowing { get; private set; }

    public void Init(bool hidden)
    {
        if (_isInitalized)
        {
            return;
        }

        IsShowing = !hidden;
        // Captured before any collapsing, so TweenShow always has the full mask scale to return
        // to. For that reason Init must run before TweenShow.
        _maskBaseScale = _mask.transform.localScale;

        if (hidden)
        {
            switch (_maskDirection)
            {
                case Direction.Vertical:
                    // Only the animated axis becomes 0. The other axis keeps its base value, and z
                    // is set to 1.
                    _mask.transform.localScale = new Vector3(_maskBaseScale.x, 0, 1);
                    break;
                case Direction.Horizontal:
                    _mask.transform.localScale = new Vector3(0, _maskBaseScale.y, 1);
                    break;
                default:
                    return;
            }

            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }

        _isInitalized = true;
    }

    public void TweenOnHover()
    {
        gameObject.SetActive(true);

        // Hover only previews a hidden object. A shown object gets no hover tween, though it is
        // still activated.
        if (!IsShowing)
        {
            switch (_maskDirection)
            {
                case Direction.Vertical:
                    // The sliver is an absolute scale, 0.025 by default, and not a fraction of the
                    // mask's base scale.
                    LeanTween.scaleY(_mask.gameObject, _hoverTweenScale, _hoverTweenTime).setEase(_hoverTweenType).setOnComplete(() => OnTweenFinished?.Invoke());
                    break;
                case Direction.Horizontal:
                    LeanTween.scaleX(_mask.gameObject, _hoverTweenScale, _hoverTweenTime).setEase(_hoverTweenType).setOnComplete(() => OnTweenFinished?.Invoke());
                    break;
                default:
                    return;
            }
        }
    }

    public void TweenOnHoverExit(Vector3 baseScale)
    {
        if (!IsShowing)
        {
            switch (_maskDirection)
            {
                case Direction.Vertical:
                    // baseScale goes unused here. The mask collapses to 0 on its own axis, and the
                    // object is deactivated once that finishes.
                    LeanTween.scaleY(_mask.gameObject, 0, _hoverTweenTime).setEase(_hoverTweenType).setOnComplete(() =>
                    {
                        OnTweenFinished?.Invoke();
                        gameObject.SetActive(false);
                    });
                    break;
                case Direction.Horizontal:
                    LeanTween.scaleX(_mask.gameObject, 0, _hoverTweenTime).setEase(_hoverTweenType).setOnComplete(() => 
                    {
                        OnTweenFinished?.Invoke();
                        gameObject.SetActive(false);
                    });
                    break;
                default:
                    return;
            }
        }
    }

    public void TweenShow(Vector3 baseScale)
    {
        SetActive(true);

        // The target comes from the scale recorded in Init, not from the baseScale argument.
        Vector3 newScale = _maskBaseScale;
        // Cancelling stops any unfinished hover or hide tween on the mask. This includes a hide
        // whose completion callback would otherwise deactivate the object after this show.
        LeanTween.cancel(_mask.gameObject);

        switch (_maskDirection)
        {
            case Direction.Vertical:
                // The other axes snap to base, while the animated axis starts from its current
                // value. For example, a hover sliver at 0.025 continues growing from there.
                newScale.y = _mask.transform.localScale.y;
                _mask.transform.localScale = newScale;
                LeanTween.scaleY(_mask.gameObject, _maskBaseScale.y, _appearTweenTime).setEase(_appearTweenType).setOnComplete(() => OnTweenFinished?.Invoke());
                break;
            case Direction.Horizontal:
                newScale.x = _mask.transform.localScale.x;
                _mask.transform.localScale = newScale;
                LeanTween.scaleX(_mask.gameObject, _maskBaseScale.x, _appearTweenTime).setEase(_appearTweenType).setOnComplete(() => OnTweenFinished?.Invoke());
                break;
        }
    }

    public void TweenHide()
    {
        // Cancelling first stops a running show tween from continuing to grow the mask during the
        // collapse.
        LeanTween.cancel(_mask.gameObject);

        switch (_maskDirection)
        {
            case Direction.Vertical:
                LeanTween.scaleY(_mask.gameObject, 0, _hideTweenTime).setEaseInOutCubic().setOnComplete(() =>
                {
                    OnTweenFinished?.Invoke();
                    SetActive(false);
                });
                break;
            case Direction.Horizontal:
                LeanTween.scaleX(_mask.gameObject, 0, _hideTweenTime).setEaseInOutCubic().setOnComplete(() => 
                {
                    OnTweenFinished?.Invoke();
                    SetActive(false);
                });
                break;
        }
    }

    public void SetActive(bool active)
    {
        IsShowing = active;
        gameObject.SetActive(active);
    }

    public bool IsActive()
    {
        return gameObject.activeSelf;
    }

    /// <summary>
    /// Selects the mask axis that is animated; the other axis stays at its base scale.
    /// </summary>
    [System.Serializable]
    enum Direction
    {
        Vertical,
        Horizontal
    }
}
