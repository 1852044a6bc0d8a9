/*
 * Controls the player satellite. Direction input events set held flags in an input struct, and the
 * active ISatelliteMovement component turns those flags into rotation in Update and thrust in
 * FixedUpdate. The thruster particles follow whether thrust was applied. Collisions cost health,
 * and the Health death event hides the visuals, plays the explosion and raises OnPlayerDied once.
 * ChangeMovementController swaps the attached movement component, and the cached reference to it
 * is refreshed one frame later.
 */
using System.Collections;
using UnityEngine;

public class AsteroidsPlayer : MonoBehaviour
{
    // Uses an enum to define direction motions.
    public enum Direction
    {
        // These directions correspond to the axis directions.
        Up,
        Down,
        Right,
        Left
    }

    [Header("Satellite Parameters")]
    [SerializeField] private float _satelliteAcceleration = 10f;
    [SerializeField] private float _satelliteMaxVelocity = 10f;
    [SerializeField] private float _satelliteRotationSpeed = 180f;

    [Header("Visuals")]
    [SerializeField] private ParticleSystem _thrusterParticles;
    [SerializeField] private ParticleSystem _explosionParticles;
    [SerializeField] private GameObject _playerVisuals;

    // Singleton
    public static AsteroidsPlayer Instance { get; private set; }

    /// <summary>
    /// Raised by HealthComponent_OnDied at most once per player, because _isAlive guards it.
    /// </summary>
    public event System.Action OnPlayerDied;

    private bool _isAlive = true;

    private InputManager _inputManager;
    private AsteroidsInputStruct _inputStruct;
    private Health _healthComponent;
    private Rigidbody2D _satelliteRigidBody;
    private ISatelliteMovement _movementComponent;

    private void Awake()
    {
        // Only the first player becomes the instance; any later one returns before caching its
        // components.
        if (Instance != null) return;
        Instance = this;
        _inputStruct = new AsteroidsInputStruct(false);

        GetComponents();
    }

    private void Start()
    {
        InputManager.PlayerInput.SwitchCurrentActionMap("Asteroids");
    }

    private void OnEnable()
    {
        HandleEventsConnection(true);
    }

    private void OnDisable()
    {
        HandleEventsConnection(false);
    }

    private void GetComponents()
    {
        _inputManager = InputManager.Instance;
        _satelliteRigidBody = GetComponent<Rigidbody2D>();
        _healthComponent = GetComponent<Health>();
        _movementComponent = GetComponent<ISatelliteMovement>();
    }

    private void HandleEventsConnection(bool connect)
    {
        if (connect)
        {
            _inputManager.OnAsteroidsDirectionAction += InputManager_OnAsteroidsDirectionAction;
            _healthComponent.OnDied += HealthComponent_OnDied;
        }
        else
        {
            _inputManager.OnAsteroidsDirectionAction -= InputManager_OnAsteroidsDirectionAction;
            _healthComponent.OnDied -= HealthComponent_OnDied;
        }
    }

    private void HealthComponent_OnDied()
    {
        // Health raises OnDied on every accepted hit at zero or below, so this flag limits the
        // death handling to the first one.
        if (!_isAlive) return;
        _isAlive = false;

        _playerVisuals.SetActive(false);
        _explosionParticles.Play();
        OnPlayerDied?.Invoke();
    }

    private void InputManager_OnAsteroidsDirectionAction(Direction inputDirection, bool held)
    {
        switch (inputDirection)
        {
            case Direction.Up:
                // Each flag keeps the last held value reported for its direction.
                _inputStruct.UpInput = held;
                break;
            case Direction.Down:
                _inputStruct.DownInput = held;
                break;
            case Direction.Right:
                _inputStruct.RightInput = held;
                break;
            case Direction.Left:
                _inputStruct.LeftInput = held;
                break;
        }
    }

    private void Update()
    {
        if (_isAlive)
            HandleShipRotation();
    }

    private void FixedUpdate()
    {
        if (!_isAlive) return;

        // Returns whether force was applied this step, which decides the thruster particles below.
        bool movingSatellite = _movementComponent.moveSatellite(_inputStruct, _satelliteAcceleration, _satelliteMaxVelocity);

        // The effect is played only when it isn't already emitting and stopped only when it is
        // playing, so it isn't restarted every physics step.
        if (movingSatellite && !_thrusterParticles.isEmitting)
            _thrusterParticles.Play();
        else if (!movingSatellite && _thrusterParticles.isPlaying)
            _thrusterParticles.Stop();
    }

    private void HandleShipRotation()
    {
        _movementComponent.HandleRotation(_inputStruct, _satelliteRotationSpeed);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // With the default Health settings, further hits within the immunity window are ignored;
        // movement is reset one second after the bounce.
        _healthComponent.TakeDamage();

        // Small amount of time to apply the neat effect of the satellite bouncing from the walls.
        Invoke(nameof(ResetMovement), 1f);
    }

    private void ResetMovement()
    {
        // Clears the spin that the bounce gave the rigidbody.
        _movementComponent.resetMovement();
    }

    public void ChangeMovementController(AsteroidsPreferencesSystem.ControlSchemes controlSchemes)
    {
        // Both schemes are removed so that only the newly added one remains; Destroy takes effect
        // at the end of the frame.
        Destroy(GetComponent<DirectionalMovement>());
        Destroy(GetComponent<DynamicManeuveringMovement>());

        switch (controlSchemes)
        {
            case AsteroidsPreferencesSystem.ControlSchemes.DirectionalMovement:
                gameObject.AddComponent<DirectionalMovement>();
                break;
            case AsteroidsPreferencesSystem.ControlSchemes.DynamicManeuvering:
                gameObject.AddComponent<DynamicManeuveringMovement>();
                break;
            default:
                gameObject.AddComponent<DirectionalMovement>();
                break;
        }

        // To ensure the new component has been added and the getComponent is updated...
        StartCoroutine(UpdateMovementComponent());
    }

    private IEnumerator UpdateMovementComponent()
    {
        // Wait one frame to ensure the new component has been added and the getComponent is updated...
        yield return null;
        // By this point the removed components are gone, so this finds the new one; until then,
        // the old reference stays in use.
        _movementComponent = GetComponent<ISatelliteMovement>();
    }
}
