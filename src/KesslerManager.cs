/*
 * Singleton that starts and stops a run. Starting sets every placed debris piece moving and starts
 * both particle orbits. Stopping destroys all debris, lets DebrisSpawner refill from its slider,
 * and clears and stops both orbits.
 */
using UnityEngine;

public class KesslerManager : MonoBehaviour
{
    #region Singleton

    public static KesslerManager Instance;

    #endregion
    
    #region Serialized Fields

    [Header("Particles")]
    [SerializeField] private DebrisOrbit _frontOrbit;
    [SerializeField] private DebrisOrbit _backOrbit;

    #endregion

    #region Monobehvaiour Methods

    private void Awake()
    {
        if (Instance != null)
        {
            // A second instance removes itself, keeping the first.
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }
    }
    #endregion

    #region Simulation methdos

    public void StartSimulation()
    {
        DebrisSpawner.Instance.StartDebrisMovement();
        _frontOrbit.StartEmitting();
        _backOrbit.StartEmitting();
    }

    public void StopSimulation()
    {
        DebrisSpawner.Instance.DestroyAllDebris();
        _frontOrbit.DestroyAllParticles();
        _backOrbit.DestroyAllParticles();
    }

    #endregion
}
