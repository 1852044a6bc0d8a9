/*
 * Scales this object's sprite to fill the main orthographic camera's view. Without aspect keeping,
 * each axis is stretched on its own. With it, both axes get the larger factor, so the view is
 * covered and the sprite may overflow. Scaling runs once in Start and again whenever Update sees
 * the screen size change.
 */
using UnityEngine;

public class StretchToCameraView : MonoBehaviour
{
    [SerializeField] private bool _keepAspectRatio = false;
    private Camera _mainCamera;
    private SpriteRenderer _spriteRenderer;
    private Vector2 _screenSize;
    void Start()
    {
        _mainCamera = Camera.main;
        _spriteRenderer = GetComponent<SpriteRenderer>();
        if(_mainCamera == null || _spriteRenderer == null)
        {
            Debug.LogError("SpriteRenderer or Camera not found!");
            return;
        }
        StretchSprite();
        _screenSize = new Vector2(Screen.width, Screen.height);
    }

    public void StretchSprite()
    {
        // Scale is reset first so that bounds give the sprite's unscaled world size; otherwise
        // each rescale would compound on the last.
        transform.localScale = new Vector3(1, 1, 1);
        float spriteWorldWidth = _spriteRenderer.bounds.size.x;
        float spriteWorldHeight = _spriteRenderer.bounds.size.y;

        // Orthographic size is half the view height. For example, size 5 and aspect 16/9 give a
        // view of 10 by about 17.8 units.
        float height = 2f * _mainCamera.orthographicSize;
        float width = height * _mainCamera.aspect;
        float widthScale = width / spriteWorldWidth;
        float heigthScale = height / spriteWorldHeight;

        if (_keepAspectRatio)
        {
            float scale = Mathf.Max(widthScale, heigthScale);
            transform.localScale = new Vector3(scale, scale, 1f);
        }
        else
        {
            transform.localScale = new Vector3(widthScale, heigthScale, 1f);
        }
    }

    void Update()
    {
        if(_screenSize.x != Screen.width || _screenSize.y != Screen.height)
        {
            StretchSprite();
            _screenSize = new Vector2(Screen.width, Screen.height);
        }
    }
}
