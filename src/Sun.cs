/*
 * A sun sprite that pops in with a bounce each time it is enabled and shrinks before destroying
 * itself; a guess sun is the same object made translucent.
 */
using UnityEngine;

public class Sun : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer _spriteRenderer;
    [SerializeField]
    private float _appearTweenTime = 0.5f;
    [SerializeField]
    public Vector3 SolarPanelPosition = new Vector3(0, -2);

    [SerializeField]
    public Transform LeftLightPoint;
    [SerializeField]
    public Transform RightLightPoint;

    private void OnEnable()
    {
        var baseScale = transform.localScale;
        transform.localScale = Vector3.zero;
        // Turns its up axis toward SolarPanelPosition, which defaults to (0, -2).
        transform.up = SolarPanelPosition - transform.position;
        LeanTween.scale(gameObject, baseScale, _appearTweenTime).setEaseOutBounce();
    }

    public void ChangeToGuessingSun()
    {
        _spriteRenderer.color = new Color(1, 1, 1, 0.4f);
    }

    public void DestroySun()
    {
        // The object lingers for the tween's length, 0.5 s by default, before it is removed.
        LeanTween.scale(gameObject, Vector3.zero, _appearTweenTime).setEaseInOutCubic().setOnComplete(() =>
        {
            Destroy(gameObject);
        });
    }
}
