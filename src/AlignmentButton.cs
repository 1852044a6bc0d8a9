/*
 * Animates one option button in and out of view. Awake records the button's resting local
 * position, then collapses it to zero scale at its parent's origin and hides it. Show and Hide run
 * matching scale and move tweens between that collapsed state and the resting one, so each button
 * grows out of and shrinks back into a shared centre point, on unscaled time.
 */
using UnityEngine;

public class AlignmentButton : MonoBehaviour
{
    [SerializeField]
    private CustomAnimatedButton _animatedButtonComponent;
    
    [Header("Scale Tween")]
    [SerializeField]
    private LeanTweenType _scaleTweenType;
    [SerializeField]
    private float scaleTweenTime = 0.1f;

    [Header("Move Tween")]
    [SerializeField]
    private LeanTweenType _moveTweenType;
    [SerializeField]
    private float moveTweenTime = 0.1f;
    
    private Vector3 _baseScale;
    private Vector3 _startLocation;

    private void Awake()
    {
        // The target scale is fixed at one rather than read from the transform, so a button scaled
        // differently in the scene still shows at unit scale.
        _baseScale = Vector3.one;
        _startLocation = transform.localPosition;

        transform.localScale = Vector3.zero;
        transform.localPosition = Vector3.zero;
        _animatedButtonComponent.interactable = false;
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);

        // Clicks stay disabled until the grow tween finishes, so a half-grown button cannot be
        // pressed.
        LeanTween.scale(gameObject, _baseScale, scaleTweenTime).setOnComplete(() =>
        {
            _animatedButtonComponent.interactable = true;
        }).setEase(_scaleTweenType).setIgnoreTimeScale(true);
        
        LeanTween.moveLocal(gameObject, _startLocation, moveTweenTime).setEase(_moveTweenType).setIgnoreTimeScale(true);
    }

    public void Hide()
    {
        LeanTween.scale(gameObject, Vector3.zero, scaleTweenTime).setOnComplete(() => gameObject.SetActive(false)).
            setEase(_scaleTweenType).setIgnoreTimeScale(true);
        
        LeanTween.moveLocal(gameObject, Vector3.zero, moveTweenTime).setEase(_moveTweenType).setIgnoreTimeScale(true);
    }
}
