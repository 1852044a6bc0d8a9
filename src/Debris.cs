/*
 * A physics piece of debris that waits still until started, then is pushed toward or away from an
 * earth position and turns back when it passes _orbitRange heading outward. At each turn it swaps
 * between sorting order 0 (back, collider off) and 2 (front, collider on). On a collision it
 * breaks into smaller pooled copies that keep its heading and layer but start without colliders.
 * It then asks DebrisSpawner for particles and returns itself to ObjectPool. Initialize draws the
 * speed the pushes use, and Start runs it for a piece nobody initialized.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D), typeof(BoxCollider2D))]
public class Debris : MonoBehaviour
{
    #region Serialized Fields

    [Header("Components"), SerializeField]
    private SpriteRenderer _visuals;

    /// <summary>
    /// How many smaller pieces a collision breaks this one into, unless it is already small.
    /// </summary>
    [SerializeField] private int _debrisWithCollision = 3;

    [SerializeField] private int _debrisWithoutCollision = 40;

    [Header("Orbit"), SerializeField]
    private float _orbitRange;

    [Header("Speed"), SerializeField]
    private float _minSpeed;

    [SerializeField] private float _maxSpeed;

    [Header("Size"), SerializeField]
    private float _minSpawnSize;

    [SerializeField] private float _maxSpawnSize;
    [SerializeField] private float _minSize;

    [Header("Collisions"), SerializeField]
    private LayerMask _backLayerMask;

    [SerializeField] private LayerMask _frontLayerMask;

    #endregion

    #region Public Fields

    /// <summary>
    /// Gates FixedUpdate; set by StartMovement or SetDirection, cleared by Destroy and by Start.
    /// </summary>
    public bool IsMoving;

    #endregion

    #region Private Fields

    private Rigidbody2D _rigidBody;
    private BoxCollider2D _boxCollider;
    private Vector3 _earthPosition;
    /// <summary>
    /// Not normalized: it is set to earth minus position, so its length is the start distance from
    /// the earth; splits and particles inherit it.
    /// </summary>
    private Vector3 _direction;
    private float _speed;
    /// <summary>
    /// Set from _speed by ValueMapper; the top speed AdjustVelocity aims at right next to the
    /// earth.
    /// </summary>
    private float _maxMappedSpeed;
    private float _size;
    private bool _initialized;
    private bool _disabledCollisions;

    #endregion

    #region Monobehaviour Methods

    private void Awake()
    {
        _rigidBody = GetComponent<Rigidbody2D>();
        _boxCollider = GetComponent<BoxCollider2D>();
        _size = Random.Range(_minSpawnSize, _maxSpawnSize);
    }

    private void Start()
    {
        if (_initialized)
        {
            return;
        }

        Initialize(-1, -1);
        IsMoving = false;
    }

    private void FixedUpdate()
    {
        if (!IsMoving)
        {
            return;
        }

        var currentPos = transform.position;
        Vector3 particleVelocity = _rigidBody.velocity;
        var distanceFromEarthSqr = (currentPos - _earthPosition).sqrMagnitude;
        // Outward means the velocity points away from the earth by more than a small margin, so a
        // piece moving sideways is not turned back.
        var movingAway = Vector3.Dot(particleVelocity, _earthPosition - currentPos) < -0.1;

        if (distanceFromEarthSqr >= _orbitRange * _orbitRange && movingAway)
        {
            ReverseDirection();
        }

        // Only a back-layer piece within distance 2 of the earth (squared 4) is left alone,
        // keeping whatever velocity physics gave it.
        if (_visuals.sortingOrder == 2 || distanceFromEarthSqr > 4)
        {
            AdjustVelocity(Mathf.Sqrt(distanceFromEarthSqr));
        }
    }

    #endregion

    #region Debris methods

    public void Initialize(float scale, int layer = -1)
    {
        // -1 keeps the current scale, and for layer the current sorting order, as Start does.
        if (scale != -1)
        {
            transform.localScale = Vector3.one * scale;
        }

        // Drawn anew on each call, so a pooled piece gets a fresh speed each time it is reused.
        _speed = Random.Range(_minSpeed, _maxSpeed);
        _maxMappedSpeed = ValueMapper.LinearValueMapper(_speed, _minSpeed, _maxSpeed, 0.2f, 1);

        if (layer != -1)
        {
            ChangeToLayer(layer);
        }

        _initialized = true;
    }

    public void Appear()
    {
        transform.localScale = Vector3.zero;
        LeanTween.scale(gameObject, _size * Vector3.one, 0.4f);
    }

    public void StartMovement(Vector3 earthPosition)
    {
        _direction = earthPosition - transform.position;

        // About 35% of pieces head away from the earth first.
        if (Random.value > 0.65)
        {
            _direction *= -1;
        }

        _rigidBody.AddForce(_direction.normalized * _speed);
        _earthPosition = earthPosition;

        IsMoving = true;
        if (transform.localScale == Vector3.zero)
        {
            Appear();
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // A piece no larger than twice _minSize splits into nothing and only emits particles.
        // Splits are drawn between _minSize and their piece's scale, so they never reach _minSize
        // itself; this bound is what ends the splitting.
        var debrisAmmount = transform.localScale.x <= 2 * _minSize ? 0 : _debrisWithCollision;

        for (var i = 0; i < debrisAmmount; i++)
        {
            var pooledObject = ObjectPool.Instance.GetGameObject();
            pooledObject.TryGetComponent(out Debris split);
            if (split == null)
            {
                // A pooled object without Debris ends the loop here, skipping the particles and
                // this piece's return to the pool.
                return;
            }

            var scale = Random.Range(_minSize, transform.localScale.x);

            split.transform.parent = transform.parent;
            split.transform.position = transform.position;
            // Splits take this piece's sorting order, and SetDirection pushes them and sets them
            // moving at once.
            split.Initialize(scale, _visuals.sortingOrder);
            split.SetDirection(_direction, _earthPosition);
            // Must follow Initialize: ChangeToLayer(2) turns the collider on, and splits stay
            // without one until a later flip to the front.
            split.DisableColisions();
        }

        GenerateDebrisParticles();

        ObjectPool.Instance.ReturnObject(gameObject);
    }

    #endregion

    #region Layers Methods

    private void ReverseDirection()
    {
        _rigidBody.velocity = -_rigidBody.velocity;

        // Any order other than 0 goes to 0, so the piece alternates between back and front at each
        // turn.
        var newLayer = _visuals.sortingOrder == 0 ? 2 : 0;
        ChangeToLayer(newLayer);

        if (!_disabledCollisions)
        {
            if (!_boxCollider.enabled && _visuals.sortingOrder == 2)
            {
                _boxCollider.enabled = true;
            }
        }
    }

    private void ChangeToLayer(int layer)
    {
        // Layer 2 is the front and collides only with _frontLayerMask; any other value is treated
        // as the back, with the collider off.
        _visuals.sortingOrder = layer;
        if (layer == 2)
        {
            _boxCollider.includeLayers = _frontLayerMask;
            _boxCollider.excludeLayers = _backLayerMask;
            EnableColisions();
        }
        else
        {
            _boxCollider.includeLayers = _backLayerMask;
            _boxCollider.excludeLayers = _frontLayerMask;
            DisableColisions();
        }
    }

    #endregion

    #region Velocity Methods

    private void AdjustVelocity(float distanceFromEarth)
    {
        // Worked case: _orbitRange 4 and distance 3 give proportion 0.25, so speed is a quarter of
        // the way from 0.2 to _maxMappedSpeed; at 4 or beyond it is 0.2.
        var proportion = Mathf.Clamp01(1 - (distanceFromEarth / _orbitRange));
        var adjustedSpeed = Mathf.Lerp(0.2f, _maxMappedSpeed, proportion);

        Vector3 newVelocity = _rigidBody.velocity.normalized * adjustedSpeed;
        newVelocity.z = 0;

        _rigidBody.velocity = newVelocity;
    }

    private void GenerateDebrisParticles()
    {
        var debrisparticlesDTO = new DebrisParticleDTO()
        {
            Position = transform.position,
            Direction = _direction,
            MaxScale = transform.localScale.x,
            MaxSpeed = _speed,
        };

        DebrisSpawner.Instance.GenerateDebrisParticles(debrisparticlesDTO, _debrisWithoutCollision);
    }

    public void SetDirection(Vector3 direction, Vector3 earthPosition, bool startMoving = true)
    {
        if (startMoving)
        {
            _rigidBody.AddForce(direction.normalized * _speed);
            IsMoving = true;
        }

        _earthPosition = earthPosition;
        _direction = direction;
    }

    public void DisableColisions()
    {
        _boxCollider.enabled = false;
    }

    public void EnableColisions()
    {
        _boxCollider.enabled = true;
    }

    #endregion

    #region Destroy

    public void Destroy()
    {
        // A piece already back in the pool stays there once. Otherwise it shrinks over 0.4 s without
        // its collider and no longer steered (so no layer flip turns the collider back on), then
        // returns to the pool once, even if destroyed again meanwhile.
        if (!gameObject.activeSelf)
        {
            return;
        }

        IsMoving = false;
        DisableColisions();
        LeanTween.cancel(gameObject);
        LeanTween.scale(gameObject, Vector3.zero, 0.4f).setOnComplete(
            () => { ObjectPool.Instance.ReturnObject(gameObject); });
    }

    #endregion
}
