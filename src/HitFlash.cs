using UnityEngine;

/// <summary>
/// Tints the sprite with the flash colour for a short time, in scaled time.
/// </summary>
public class HitFlash : MonoBehaviour
{
    [SerializeField] private SpriteRenderer _spriteRenderer;
    [SerializeField] private Color _flashColor = Color.red;
    [SerializeField] private float _flashTime = 0.1f;

    private Color _baseColor;
    private float _flashTimeLeft;

    private void Awake()
    {
        _baseColor = _spriteRenderer.color;
    }

    public void CallHitFlash()
    {
        _spriteRenderer.color = _flashColor;
        _flashTimeLeft = _flashTime;
    }

    private void Update()
    {
        if (_flashTimeLeft <= 0f)
        {
            return;
        }

        _flashTimeLeft -= Time.deltaTime;
        if (_flashTimeLeft <= 0f)
        {
            _spriteRenderer.color = _baseColor;
        }
    }
}
