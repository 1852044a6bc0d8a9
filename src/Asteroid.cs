/*
 * Moves one asteroid and breaks it into half-size copies of itself on any collision, as long as
 * half its size stays at or above the minimum. Whoever instantiates it must call SetSize or
 * SetRandomRange and SetTrajectory right away, before Start runs, because Start turns the size
 * into scale and mass.
 */
using UnityEngine;

public class Asteroid : MonoBehaviour
{
    [SerializeField] private Sprite[] _sprites;

    [Range(2, 5)] [SerializeField] private int _minNumberOfSplits = 2;
    [Range(2, 5)] [SerializeField] private int _maxNumberOfSplits = 5;

    [Range(0f, 5f)] [SerializeField] private float _minSize = 0.5f;
    [Range(0f, 5f)] [SerializeField] private float _maxSize = 3.5f;
    [Range(0f, 100f)] [SerializeField] private float _speed = 30f;

    [Space]
    [Range(0, 120)] [SerializeField] private float _lifeTime;

    [Space]
    [SerializeField] private LayerMask _layersAsteroidsCannotSpawnOn;

    [SerializeField] private ParticleSystem _destroyedParticles;

    private SpriteRenderer _spriteRenderer;
    private Rigidbody2D _rigidbody;
    private BoxCollider2D _boxCollider;

    private float _size = 3f;

    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _rigidbody = GetComponent<Rigidbody2D>();
        _boxCollider = GetComponent<BoxCollider2D>();
    }

    private void Start()
    {
        _spriteRenderer.sprite = _sprites[Random.Range(0, _sprites.Length)];
        transform.eulerAngles = new Vector3(0f, 0f, Random.value * 360f);
        transform.localScale = Vector2.one * _size;

        // Size 3 gives mass 6.
        _rigidbody.mass = _size * 2;

        HandleLifeTime(_lifeTime);
    }

    public void SetTrajectory(Vector2 direction)
    {
        _rigidbody.AddForce(direction * _speed);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // A split gets half the size: 3 gives 1.5, but 0.8 gives 0.4, which is under the 0.5
        // default, so nothing happens.
        if (_size * 0.5f < _minSize) return;

        CreateSplits();
    }

    private void CreateSplits()
    {
        // Disabled first so the overlap checks don't find the parent itself; clones copy this
        // disabled state, which is why EnableCollider is called on each one.
        _boxCollider.enabled = false;

        // The int overload excludes the upper bound, so 2 and 5 give 2, 3 or 4 splits.
        int randomNumberOfSplits = Random.Range(_minNumberOfSplits, _maxNumberOfSplits);
        for (int i = 0; i < randomNumberOfSplits; i++)
        {
            // Pick random position near asteroid
            Vector2 position = Vector2.zero;
            bool positionFound = false;
            int loopAmount = 100, index = 0;
            // Up to 100 random points within one unit are tried; if none is clear of the masked
            // layers, this split is skipped.
            while (!positionFound && index < loopAmount)
            {
                index++;
                position = transform.position;
                position += Random.insideUnitCircle;

                positionFound = (Physics2D.OverlapCircleAll(
                    position, _boxCollider.size.x * 0.4f, _layersAsteroidsCannotSpawnOn).Length == 0);
            }

            // Handle asteroid instantiation
            if (positionFound)
            {
                Asteroid asteroidCopy = Instantiate(this, position, transform.rotation);
                Vector2 trajectory = new Vector2(position.x - transform.position.x,
                    position.y - transform.position.y).normalized;

                asteroidCopy.SetSize(_size * 0.5f);
                // The unit direction times 2 times speed 30 gives an outward force of 60.
                asteroidCopy.SetTrajectory(trajectory * 2);

                asteroidCopy.EnableCollider();
            }
        }

        Transform particlesTransform = Instantiate(_destroyedParticles, transform.position, Quaternion.identity).transform;
        // Size 3.5 gives particles at scale 1.
        particlesTransform.localScale = transform.localScale / 3.5f;
        Destroy(gameObject);
    }

    public void SetSize(float size)
    {
        // Out-of-range sizes are ignored, and the current size is kept.
        if (size < _minSize || size > _maxSize) return;

        _size = size;
    }

    public void SetRandomRange()
    {
        _size = Random.Range(_minSize, _maxSize);
    }

    public void EnableCollider()
    {
        _boxCollider.enabled = true;
    }

    public void HandleLifeTime(float lifeTime)
    {
        // A value of zero or less means no timed destruction.
        if (lifeTime > 0) Destroy(gameObject, lifeTime);
    }
}
