/*
 * Tracks hit points for an object. Each accepted damage call lowers health and raises OnTookDamage
 * with the new value, and raises OnDied once health is zero or below. It can also shake the
 * camera, flash the sprite and start an immunity window that drops further damage.
 */
using Cinemachine;
using UnityEngine;

public class Health : MonoBehaviour
{
    // Events
    public event System.Action<int> OnTookDamage;
    public event System.Action OnDied;

    [SerializeField] private int _maxHealth = 3;

    [SerializeField] private bool _hasImmunityTime = true;
    [Range(0, 5)]
    [SerializeField] private float _immunityTime = 2f;

    [Header("Visuals")]
    [SerializeField] private bool _flashWhenDamaged;
    [SerializeField] private HitFlash _hitFlashComponent;

    [Header("Camera Shake")]
    [SerializeField] private bool _shakeWhenDamaged;
    private CinemachineImpulseSource _impulseSource;

    private bool _isImmune;
    private int _currentHealth;

    private void Awake()
    {
        _currentHealth = _maxHealth;
    }

    private void Start()
    {
        _impulseSource = GetComponent<CinemachineImpulseSource>();
    }

    public void TakeDamage()
    {
        TakeDamage(1);
    }

    public void TakeDamage(int damage)
    {
        if (_hasImmunityTime)
        {
            // During immunity all damage is dropped; with the defaults, a second hit within 2
            // seconds does nothing.
            if (_isImmune) return;
        }

        // With 3 health, three accepted hits give 2, 1 and 0, and the third one raises OnDied.
        _currentHealth -= damage;

        HandleCameraShake();
        HandleDamageEvents();
        HandleImmunityFrames();
        HandleVisuals();
    }

    private void HandleCameraShake()
    {
        if (_shakeWhenDamaged)
            CameraShakeManager.Instance.CameraShake(_impulseSource);
    }

    private void HandleDamageEvents()
    {
        OnTookDamage?.Invoke(_currentHealth);

        // This isn't limited to one call: every later accepted hit at zero or below raises it
        // again.
        if (_currentHealth <= 0)
            OnDied?.Invoke();
    }

    private void HandleImmunityFrames()
    {
        if (_hasImmunityTime)
        {
            _isImmune = true;
            Invoke(nameof(RemoveImmunity), _immunityTime);
        }
    }

    private void HandleVisuals()
    {
        // There is no flash on the killing hit.
        if (_flashWhenDamaged && _currentHealth > 0)
            _hitFlashComponent.CallHitFlash();
    }

    public void ResetHealth()
    {
        // Any active immunity is left in place.
        _currentHealth = _maxHealth;
    }

    private void RemoveImmunity()
    {
        _isImmune = false;
    }

    public int GetMaxHealth()
    {
        return _maxHealth;
    }
}
