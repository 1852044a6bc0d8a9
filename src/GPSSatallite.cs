/*
 * Animates one GPS satellite. It idly drifts and tilts the satellite sprite around its starting
 * pose, and on request sends a signal: a wireframe ring grows and fades, a timer label counts up,
 * and a filled zone then grows to finish together with the ring. DisableSignal shrinks the zone
 * away. OnAnimationEnd reports true when a send finishes and false when a disable finishes, and
 * the step controller waits for these reports.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;

public class GPSSatallite : MonoBehaviour
{
    [SerializeField] private Color _signalColor = Color.white;

    [Space, SerializeField] private SpriteRenderer _satelliteSprite;

    [Header("Signals"), Space, SerializeField] private GPSSignalInfo _signalWireframe;
    [Space, SerializeField] private GPSSignalInfo _signalZone;

    [SerializeField] private RectTransform _timeLabel;  
    [SerializeField] private TextMeshProUGUI _timeText;

    [Header("Timer")]
    [SerializeField] private float _signalTime = 70f;

    /// <summary>
    /// Invoked with true after the zone finishes growing and with false after it has shrunk and
    /// been deactivated.
    /// </summary>
    public Action<bool> OnAnimationEnd = null;

    /// <summary>
    /// Built once in Awake, so the same wait object is yielded on every send.
    /// </summary>
    private WaitForSeconds _signalWireframeTimeBeforeDisappear;
    private Vector3 _signalWireframeScale;
    private Vector3 _signalZoneScale;

    private Vector3 _satelliteBasePosition;
    private float _satelliteBaseZRotation;

    /// <summary>
    /// The base scales and pose are captured before anything changes them, because sends start from
    /// zero scale and tween back to these values.
    /// </summary>
    void Awake()
    {
        _signalWireframe.Sprite.color = _signalColor;
        _signalZone.Sprite.color = _signalColor;

        _signalWireframeScale = _signalWireframe.GameObject.transform.localScale;
        _signalZoneScale = _signalZone.GameObject.transform.localScale;

        _signalWireframe.GameObject.SetActive(false);
        _signalZone.GameObject.SetActive(false);

        _signalWireframeTimeBeforeDisappear = new WaitForSeconds(_signalWireframe.TimeBeforeDisappear);

        _satelliteBasePosition = _satelliteSprite.transform.localPosition;
        _satelliteBaseZRotation = _satelliteSprite.transform.localRotation.eulerAngles.z;
    }
    void Start()
    {
        Animate();
    }

    public void SendSignal()
    {
        // A send is ignored while either signal object is still tweening, so calls that overlap
        // are dropped.
        if (LeanTween.isTweening(_signalWireframe.GameObject) || LeanTween.isTweening(_signalZone.GameObject))
            return;

        _signalWireframe.GameObject.SetActive(true);
        _signalWireframe.GameObject.transform.localScale = Vector3.zero;

        // Alpha is reset to 1 because the previous send faded the wireframe to 0.
        var color = _signalWireframe.Sprite.color;
        color.a = 1;
        _signalWireframe.Sprite.color = color;

        LTDescr tween = LeanTween.scale(_signalWireframe.GameObject, _signalWireframeScale, _signalWireframe.SendSignalTweenTime).setEase(_signalWireframe.SendSignalTweenType);

        _timeLabel.gameObject.SetActive(true);
        _timeLabel.transform.localScale = Vector3.zero;
        // After the label pops in over 0.25 s, the timer runs from 0 to _signalTime with the
        // wireframe's duration and easing. The "{0:00}" format gives at least two digits, so 7.3
        // shows as "07ns".
        LeanTween.scale(_timeLabel.gameObject, Vector3.one, 0.25f).setEaseInOutCubic().setOnComplete(() =>
        {
            LeanTween.value(0f, _signalTime, _signalWireframe.SendSignalTweenTime).setEase(_signalWireframe.SendSignalTweenType).setOnUpdate((float x) => {
                _timeText.text = string.Format("{0:00}ns", x);
            });
        });

        StartCoroutine(StartSignalZoneCoroutine(tween));
        StartCoroutine(AlphaCoroutine(_signalWireframeTimeBeforeDisappear, _signalWireframe.DisappearingTime, _signalWireframe.Sprite));
    }
    /// <summary>
    /// Waits frame by frame until the squared XY distance from the wireframe's radius point to this
    /// satellite reaches the zone's squared XY distance from the world origin. Only then does the
    /// zone start to grow.
    /// </summary>
    private IEnumerator StartSignalZoneCoroutine(LTDescr wireframeTween)
    {
        int iterations = 0;
        float expectedRadius = Mathf.Pow(_signalZone.GameObject.transform.position.x, 2f) + Mathf.Pow(_signalZone.GameObject.transform.position.y, 2f);
        // Capped at about 1001 frames, so the zone still starts if the radius never reaches the
        // value.
        while (iterations <= 1000)
        {
            var a = _signalWireframe.RadiusPoint.position;
            a.z = 0;
            var b = this.transform.position;
            b.z = 0;

            float actualRadius = Mathf.Pow(Vector3.Distance(a, b), 2f);

            // Tolerance of 0.05 below the squared value; with expected 4 (a distance of 2), a match
            // needs 3.95 or more, so a radius that grows past the value in one frame still counts.
            if (actualRadius >= expectedRadius - 0.05)
                break;

            iterations++;
            yield return null;
        }

        _signalZone.GameObject.SetActive(true);
        _signalZone.GameObject.transform.localScale = Vector3.zero;

        // The zone gets only the time the wireframe tween has left, so both end together. For
        // example, a total of 2 s with 1.5 s passed gives 0.5 s.
        float duration = wireframeTween.time - wireframeTween.passed;

        LeanTween.scale(_signalZone.GameObject, _signalZoneScale, duration)
                 .setEase(_signalZone.SendSignalTweenType)
                 .setOnComplete(() => OnAnimationEnd?.Invoke(true));
    }
    /// <summary>
    /// Waits the configured delay and then tweens the sprite's alpha from 1 to 0, keeping its
    /// color.
    /// </summary>
    private IEnumerator AlphaCoroutine(WaitForSeconds waitingTime, float disappearingTime, SpriteRenderer spriteRenderer)
    {
        yield return waitingTime;

        LeanTween.value(1f, 0f, disappearingTime).setOnUpdate((alphaValue) =>
        {
            var col = spriteRenderer.color;
            col.a = alphaValue;
            spriteRenderer.color = col;
        });
    }

    /// <summary>
    /// The same tween guard as in SendSignal applies. Only the zone and the time label are scaled
    /// away, and each is deactivated when its tween completes.
    /// </summary>
    public void DisableSignal()
    {
        if (LeanTween.isTweening(_signalWireframe.GameObject) || LeanTween.isTweening(_signalZone.GameObject))
            return;

        LeanTween.scale(_signalZone.GameObject, Vector3.zero, _signalZone.SendSignalTweenTime)
                     .setEase(_signalZone.SendSignalTweenType)
                     .setOnComplete(() =>
                     {
                         _signalZone.GameObject.SetActive(false);
                         OnAnimationEnd?.Invoke(false);
                     });
        LeanTween.scale(_timeLabel.gameObject, Vector3.zero, 0.25f).setEaseInOutCubic().setOnComplete(() => _timeLabel.gameObject.SetActive(false));
    }

    private void Animate()
    {
        AnimatePosition();
        AnimateRotation();
    }
    /// <summary>
    /// Targets lie within ±0.2 of the base X and Y, and each tween takes 2–4 s. The completion
    /// callback starts the next tween, so the drift runs without end.
    /// </summary>
    private void AnimatePosition()
    {
        float randomX = UnityEngine.Random.Range(-1f, 1f) * 0.2f + _satelliteBasePosition.x;
        float randomY = UnityEngine.Random.Range(-1f, 1f) * 0.2f + _satelliteBasePosition.y;

        Vector3 newPos = new Vector3(randomX, randomY, _satelliteBasePosition.z);

        LeanTween.moveLocal(_satelliteSprite.gameObject, newPos, UnityEngine.Random.Range(2f, 4f)).setEaseInOutSine().setOnComplete(() => AnimatePosition());
    }
    /// <summary>
    /// Tilts to a random angle within ±15° of the base Z rotation over 2–4 s, then picks a new
    /// angle on completion.
    /// </summary>
    private void AnimateRotation()
    {
        float randomAngleZ = UnityEngine.Random.Range(-15f, 15f) + _satelliteBaseZRotation;

        Vector3 newRotation = new Vector3(0, 0, randomAngleZ);

        LeanTween.rotateLocal(_satelliteSprite.gameObject, newRotation, UnityEngine.Random.Range(2f, 4f)).setOnComplete(() => AnimateRotation());
    }

    /// <summary>
    /// Inspector settings for one signal visual: the object to scale, the point that marks its
    /// edge, the sprite to tint and fade, and its timings.
    /// </summary>
    [Serializable]
    public struct GPSSignalInfo
    {
        [SerializeField] public GameObject GameObject;
        [SerializeField] public Transform RadiusPoint;
        [SerializeField] public SpriteRenderer Sprite;
        [SerializeField] public float SendSignalTweenTime;
        [SerializeField] public LeanTweenType SendSignalTweenType;
        [SerializeField] public float TimeBeforeDisappear;
        [SerializeField] public float DisappearingTime;
    }
}
