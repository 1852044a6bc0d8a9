using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base of world objects clicked with the mouse through their Collider2D. A click hides the hint
/// and invokes _onClick; hovering grows the object a little.
/// </summary>
public class InteractableObject : MonoBehaviour
{
    [SerializeField] private UnityEvent _onClick = new UnityEvent();
    [SerializeField] private GameObject _hint;

    [Header("Tweening")]
    [SerializeField] private float _hoverScale = 1.05f;
    [SerializeField] private float _pulseScale = 1.15f;
    [SerializeField] private float _tweenTime = 0.2f;

    protected Vector3 _baseScale;
    private Collider2D _collider;

    protected virtual void Awake()
    {
        _baseScale = transform.localScale;
        _collider = GetComponent<Collider2D>();
    }

    protected virtual void OnMouseDown()
    {
        HideHint(true);
        _onClick.Invoke();
    }

    protected virtual void OnMouseEnter()
    {
        TweenScale(_baseScale * _hoverScale);
    }

    protected virtual void OnMouseExit()
    {
        TweenScale(_baseScale);
    }

    protected virtual void EnableCollider()
    {
        _collider.enabled = true;
    }

    protected void DisableCollider()
    {
        _collider.enabled = false;
    }

    /// <summary>
    /// A short pulse: the object jumps to a larger scale and shrinks back.
    /// </summary>
    public void ChangeTween()
    {
        transform.localScale = _baseScale * _pulseScale;
        TweenScale(_baseScale);
    }

    public void HideHint(bool tween)
    {
        if (_hint == null || !_hint.activeSelf)
        {
            return;
        }

        if (tween)
        {
            LeanTween.scale(_hint, Vector3.zero, _tweenTime).setOnComplete(() => _hint.SetActive(false));
        }
        else
        {
            _hint.SetActive(false);
        }
    }

    private void TweenScale(Vector3 scale)
    {
        LeanTween.cancel(gameObject);
        LeanTween.scale(gameObject, scale, _tweenTime);
    }
}
