/*
 * Animates one shrub's scale with LeanTween. Hover grows it a little, or previews it when hidden,
 * and show and hide tween it between zero and a base scale the caller passes in. IsShowing is
 * tracked apart from the GameObject's active flag, so a hover preview can activate a hidden shrub
 * without counting it as shown. Every tween reports completion through OnTweenFinished.
 */
using UnityEngine;

public class GreenShrubVisuals : MonoBehaviour, INatureBasedSolutionVisuals
{
    [SerializeField] private float _appearTweenTime = 0.2f;
    [SerializeField] private float _hideTweenTime = 0.2f;

    [Space]

    [SerializeField] private float _hoverTweenTime = 0.2f;
    [SerializeField] private float _hoverTweenScale = 0.1f;
    [SerializeField] private float _hoverShowingTweenScale = 0.2f;

    [SerializeField] private LeanTweenType _appearTweenType;
    [SerializeField] private LeanTweenType _hoverTweenType;

    private bool _isInitalized = false;
    public System.Action OnTweenFinished { get; set; }

    public bool IsShowing { get; private set; }

    public void Init(bool hidden)
    {
        // Init runs only once; later calls keep the state set by the first call.
        if (_isInitalized)
        {
            return;
        }

        IsShowing = !hidden;

        if (hidden)
        {
            gameObject.transform.localScale = Vector3.zero;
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

        Vector3 newScale;

        if (IsShowing)
        {
            // Adds to the current scale: a base of 1 becomes 1.2 with the default 0.2. Hover exit
            // then tweens back to baseScale.
            newScale = gameObject.transform.localScale + (Vector3.one * _hoverShowingTweenScale);
        }
        else
        {
            // A hidden shrub grows from zero to an absolute preview size, 0.1 by default,
            // regardless of its base scale.
            newScale = Vector3.one * _hoverTweenScale;
        }

        LeanTween.scale(gameObject, newScale, _hoverTweenTime).setEase(_hoverTweenType).setOnComplete(() => OnTweenFinished?.Invoke());
    }

    public void TweenOnHoverExit(Vector3 baseScale)
    {
        if (IsShowing)
        {
            LeanTween.scale(gameObject, baseScale, _hoverTweenTime).setEase(_hoverTweenType).setOnComplete(() => OnTweenFinished?.Invoke());
        }
        else
        {
            // The preview shrinks back to zero, and the object is deactivated only after the tween
            // finishes, so the shrink stays visible.
            LeanTween.scale(gameObject, Vector3.zero, _hoverTweenTime).setEase(_hoverTweenType).setOnComplete(() =>
            {
                OnTweenFinished?.Invoke();
                gameObject.SetActive(false);
            });
        }
    }

    public void TweenShow(Vector3 baseScale)
    {
        SetActive(true);
        Vector3 newScale = baseScale;
        // Flattening y first makes the shrub grow upward from zero height while x and z are
        // already at base scale.
        newScale.y = 0;
        transform.localScale = newScale;
        LeanTween.scaleY(gameObject, baseScale.y, _appearTweenTime).setEase(_appearTweenType).setOnComplete(() => OnTweenFinished?.Invoke());
    }

    public void TweenHide()
    {
        LeanTween.scale(gameObject, Vector3.zero, _hideTweenTime).setEaseInOutCubic().setOnComplete(() =>
        {
            OnTweenFinished?.Invoke();
            SetActive(false);
        });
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
}
