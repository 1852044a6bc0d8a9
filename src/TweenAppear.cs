/*
 * Pops an object in by scaling it from zero to one and hides it by scaling it back to zero. The
 * same completion event fires at the end of both.
 */
using UnityEngine;
using UnityEngine.Events;

public class TweenAppear : MonoBehaviour
{
    /// <summary>
    /// _ignoreTimeScale defaults to true, so the tweens still play while Time.timeScale is 0, for
    /// example in a paused menu.
    /// </summary>
    [SerializeField] private float tweenTime = 0.1f;
    [SerializeField] private LeanTweenType inType = default;
    [SerializeField] private LeanTweenType outType = default;
    [SerializeField]
    private bool _ignoreTimeScale = true;
    [SerializeField]
    private bool _startHidden = default;
    [SerializeField]
    private bool waitForCallback = default;
    [SerializeField] 
    private UnityEvent onCompleteCallback = default;

    private void OnEnable()
    {
        // The scale is always zeroed on enable, so an object that waits for a callback or starts
        // hidden stays invisible until Tween is called.
        transform.localScale = Vector3.zero;

        if(!waitForCallback && !_startHidden)
        {
            Tween();
        }
    }

    public void OnComplete()
    {
        if(onCompleteCallback != null)
        {
            onCompleteCallback.Invoke();
        }
    }

    public void Tween()
    {
        gameObject.SetActive(true);
        // Enabling an inactive object runs OnEnable, which may already have started this tween;
        // it is cancelled so only one runs and the callback fires once.
        LeanTween.cancel(gameObject);
        LeanTween.scale(gameObject, Vector3.one, tweenTime).setOnComplete(OnComplete).setEase(inType).setIgnoreTimeScale(_ignoreTimeScale);
    }

    /// <summary>
    /// The object is deactivated only after the shrink and the completion event finish, so
    /// listeners run while it is still active.
    /// </summary>
    public void TweenHide()
    {
        LeanTween.scale(gameObject, Vector3.zero, tweenTime).setOnComplete(() => {
            OnComplete();
            gameObject.SetActive(false);
        }).setEase(outType).setIgnoreTimeScale(_ignoreTimeScale);
    }
}
