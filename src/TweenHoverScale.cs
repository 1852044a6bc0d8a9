/*
 * Scales an element up while the pointer is over it and back to its starting scale when the
 * pointer leaves. Non-interactable selectables are left alone.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TweenHoverScale : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private float _hoverScaleAmount = 1.1f;

    private LTDescr _scaleTweenDescr;
    
    private Vector3 _baseScale;
    private bool _isHovered;
    private Selectable _selectableComponent;

    private void Awake()
    {
        // The scale in Awake is taken as the rest scale, and pointer exit returns to it.
        _baseScale = transform.localScale;
        _isHovered = false;
        TryGetComponent<Selectable>(out _selectableComponent);
    }

    private void TweenScale()
    {
        // When the element is not interactable, the method returns without cancelling, so any
        // running tween finishes as it is.
        if (_selectableComponent != null && !_selectableComponent.interactable)
        {
            return;
        }
        
        // The previous tween is cancelled by its id, so rapid enter and exit events do not leave
        // two tweens fighting over the scale.
        if(_scaleTweenDescr != null)
        {
            LeanTween.cancel(_scaleTweenDescr.uniqueId);
        }

        Vector3 newScale;

        if(_isHovered)
        {
            // The hover target is absolute. With the default of 1.1, every axis goes to 1.1,
            // whatever the base scale is.
            newScale = Vector3.one * _hoverScaleAmount;
        }
        else
        {
            newScale = _baseScale;
        }

        _scaleTweenDescr = LeanTween.scale(gameObject, newScale, 0.2f).setEaseInOutCubic();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        _isHovered = true;
        TweenScale();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _isHovered = false;
        TweenScale();
    }
}
