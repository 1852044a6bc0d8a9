/*
 * Singleton that keeps the placed Debris in step with a slider: more pieces are put at random
 * spots inside a circle, and fewer are removed at random and shrunk back to the pool.
 * StartDebrisMovement sends every listed piece toward the earth. Split pieces become children of
 * this object without joining the list, which is why DestroyAllDebris walks the children and then
 * refills the list to the slider value. GenerateDebrisParticles puts broken pieces' particles on
 * the front orbit.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebrisSpawner : MonoBehaviour
{
    #region Singleton

    public static DebrisSpawner Instance;

    #endregion

    #region Serialized Fields

    [SerializeField] private Transform _earth;
    [SerializeField] private Debris _debrisPrefab;
    [SerializeField] private CustomSlider _debrisSlider;
    /// <summary>
    /// Used only for its radius and offset as the spawn circle; Awake disables it.
    /// </summary>
    [SerializeField] private CircleCollider2D _spawnArea;
    [SerializeField] private float _spawnDistance = 0.5f;

    [Space]
    [Header("Particles")]
    [SerializeField] private DebrisOrbit _frontOrbit;
    [SerializeField] private DebrisOrbit _backOrbit;

    #endregion

    #region Private Fields

    private Vector3 _spawnCenter;
    private float _spawnRadius;
    /// <summary>
    /// Placed pieces only; splits made by collisions are not added.
    /// </summary>
    private List<Debris> _debrisList;

    #endregion

    #region Monobehvaiour Methods

    private void Awake()
    {
        if (Instance != null)
        {
            // A duplicate destroys itself, so only the first instance subscribes to the slider (in
            // OnEnable).
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            _spawnArea.enabled = false;
            _spawnRadius = _spawnArea.radius;
            _spawnCenter = transform.position + (Vector3)_spawnArea.offset;
            _debrisList = new List<Debris>();
        }
    }

    private void OnEnable()
    {
        if (Instance == this)
        {
            _debrisSlider.OnSliderValueUpdated += DebrisSliderUpdated;
        }
    }

    private void Start()
    {
        // Places one piece before any slider event arrives.
        AddDebris(1);
    }

    private void OnDisable()
    {
        _debrisSlider.OnSliderValueUpdated -= DebrisSliderUpdated;
    }

    #endregion

    #region Debris Slider updates

    private void DebrisSliderUpdated(float value)
    {
        // The value is truncated: with 3 pieces, 3.7 calls AddDebris(3) and adds none, and an
        // equal value goes to RemoveDebris and removes none.
        if (value > _debrisList.Count)
        {
            AddDebris((int)value);
        }
        else
        {
            RemoveDebris((int)value);
        }
    }

    #endregion

    #region Debris Methods

    private void AddDebris(int debrisAmmount)
    {
        while (debrisAmmount > _debrisList.Count)
        {
            bool validSpawnPosition;
            Vector3 finalPosition;
            var attempts = 0;

            do
            {
                validSpawnPosition = true;
                // The square root spreads points evenly over the disk's area instead of bunching
                // them at the centre.
                var radius = _spawnRadius * Mathf.Sqrt(Random.value);
                var theta = Random.value * 2 * Mathf.PI;

                var x = _spawnCenter.x + radius * Mathf.Cos(theta);
                var y = _spawnCenter.y + radius * Mathf.Sin(theta);
                finalPosition = new Vector3(x, y);

                foreach (var spawned in _debrisList)
                {
                    if (Vector3.Distance(spawned.transform.position, finalPosition) < _spawnDistance)
                    {
                        validSpawnPosition = false;
                        break;
                    }
                }

                attempts++;
            } while (!validSpawnPosition && attempts <= 100);

            var pooledObject = ObjectPool.Instance.GetGameObject();
            pooledObject.TryGetComponent(out Debris debris);
            if (debris == null)
            {
                // A pooled object without Debris stops the filling early.
                return;
            }

            debris.transform.parent = transform;
            debris.transform.position = finalPosition;
            // A piece back from the pool may still be moving, on the back layer or without its
            // collider from a run; a placed piece waits still on the front layer, collider on.
            debris.Initialize(-1, 2);
            debris.IsMoving = false;
            debris.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            debris.Appear();

            _debrisList.Add(debris);
        }
    }

    private void RemoveDebris(int debrisAmmount)
    {
        while (debrisAmmount < _debrisList.Count)
        {
            var index = Random.Range(0, _debrisList.Count);

            var toRemove = _debrisList[index];
            // Taken off the list first; Destroy then shrinks it and returns it to the pool after
            // 0.4 s.
            _debrisList.Remove(toRemove);
            toRemove.Destroy();
        }
    }

    #endregion

    #region Simulation methods

    public void StartDebrisMovement()
    {
        foreach (var debris in _debrisList)
        {
            debris.StartMovement(_earth.position);
        }
    }

    public void GenerateDebrisParticles(DebrisParticleDTO debrisParticleData, int amount)
    {
        for (var i = 0; i < amount; i++)
        {
            _frontOrbit.EmitDebris(debrisParticleData);
        }
    }

    public void DestroyAllDebris()
    {
        foreach (Transform child in transform)
        {
            if (child.TryGetComponent<Debris>(out var debris))
            {
                // Inactive children are already back in the pool.
                if (debris != null && debris.gameObject.activeSelf)
                {
                    debris.Destroy();
                }
            }
        }

        _debrisList.Clear(); 
        // Refills to the current slider value; pieces still shrinking are not in the list, so new
        // ones ignore them when spacing.
        AddDebris((int)_debrisSlider.CurrentValue);
    }

    #endregion
}
