/*
 * Pops a map marker in by scaling it from zero to the scale captured in Awake, and out by scaling
 * it to zero and then deactivating it. Show is skipped while the object is already active, and
 * Hide while it is already inactive.
 */
using UnityEngine;

public class MapMarker : MonoBehaviour
{
    [SerializeField] private float _tweenTime;
    [SerializeField] private LeanTweenType _tweenType;

    private Vector3 _baseScale;

    private void Awake()
    {
        _baseScale = transform.localScale;
    }
    
    public void Show()
    {
        if (gameObject.activeSelf)
            return;

        gameObject.SetActive(true);
        transform.localScale = Vector3.zero;

        LeanTween.scale(gameObject, _baseScale, _tweenTime).setEase(_tweenType);
    }
    public void Hide()
    {
        if (!gameObject.activeSelf)
            return;

        LeanTween.scale(gameObject, Vector3.zero, _tweenTime).setEase(_tweenType).setOnComplete(() => gameObject.SetActive(false));
    }
}
