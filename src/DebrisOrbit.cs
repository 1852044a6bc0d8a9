/*
 * Steers every live particle of its ParticleSystem each physics step, on the x-z plane. Speed
 * falls from MaxSpeed at the earth to MinSpeed at OrbitRange. A particle past OrbitRange heading
 * outward is reversed and handed to the paired _otherLayerDebrisOrbit, so particles swap between
 * the front and back systems as Debris swaps sorting layers. EmitDebris adds single particles for
 * a broken Debris.
 */
using System.Collections;
using UnityEngine;

public class DebrisOrbit : MonoBehaviour
{
    #region Public Fields

    public Transform Earth;
    public float OrbitRange = 3.5f;
    public float MaxSpeed = 5;
    public float MinSpeed = 1;

    #endregion

    #region Private Fields

    private ParticleSystem _particleSystem;
    /// <summary>
    /// Reused buffer sized to maxParticles in Start; GetParticles fills it each step.
    /// </summary>
    private ParticleSystem.Particle[] _particles;

    [SerializeField] private DebrisOrbit _otherLayerDebrisOrbit;


    #endregion

    #region Monobheaviour Methods

    private void Start()
    {
        _particleSystem = GetComponent<ParticleSystem>();
        _particles = new ParticleSystem.Particle[_particleSystem.main.maxParticles];
    }

    private void FixedUpdate()
    {
        var numParticlesAlive = _particleSystem.GetParticles(_particles);

        for (var i = 0; i < numParticlesAlive; i++)
        {
            var dirEarth = Earth.position - _particles[i].position;
            var distEarth = dirEarth.magnitude;

            // Worked case with the defaults: distance 1.75 is halfway to 3.5, giving a speed of 3
            // between 1 and 5.
            var speed = Mathf.Lerp(MinSpeed, MaxSpeed, 1 - distEarth / OrbitRange);
            speed = Mathf.Clamp(speed, MinSpeed, MaxSpeed);
            _particles[i].velocity = _particles[i].totalVelocity.normalized * speed;
            // Dropping y keeps particles in the x-z plane.
            _particles[i].velocity = new Vector3(_particles[i].velocity.x, 0, _particles[i].velocity.z);

            if (distEarth >= OrbitRange && Vector3.Dot(_particles[i].totalVelocity, dirEarth) < -0.1)
            {
                _particles[i].velocity *= -1;

                var particle = _particles[i];

                // The handed-off particle is swapped to the end and the count shrinks, so
                // SetParticles drops it, and i-- rechecks the particle swapped in. For example,
                // with 5 alive and index 1 leaving, index 4 moves to 1 and the count becomes 4.
                if (i != numParticlesAlive - 1)
                {
                    _particles[i] = _particles[numParticlesAlive - 1];
                    _particles[numParticlesAlive - 1] = particle;
                    i--;
                }

                StartCoroutine(_otherLayerDebrisOrbit.AddParticle(particle));
                numParticlesAlive--;
            }
        }

        _particleSystem.SetParticles(_particles, numParticlesAlive);
    }

    #endregion

    #region Particle methods

    public IEnumerator AddParticle(ParticleSystem.Particle particle)
    {
        // Waits until the frame ends before reading this system's particles; if the system is
        // full, the particle is lost.
        yield return new WaitForEndOfFrame();
        var numParticlesAlive = _particleSystem.GetParticles(_particles);

        if (numParticlesAlive < _particleSystem.main.maxParticles)
        {
            _particles[numParticlesAlive] = particle;
            _particleSystem.SetParticles(_particles, numParticlesAlive + 1);
        }
    }

    public void EmitDebris(DebrisParticleDTO debrisParticleData)
    {
        ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams();

        emitParams.position = debrisParticleData.Position;
        emitParams.startSize = Random.Range(0.01f, 0.25f);

        Vector3 direction = debrisParticleData.Direction.normalized;
        // The heading is read in the x-y plane, turned by up to 10 degrees either way, then laid
        // onto x-z.
        float rotationAngle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        float randomOffset = Random.Range(-10f, 10f);
        float finalAngle = rotationAngle + randomOffset;

        Vector3 newDirection = new Vector3(
            Mathf.Cos(finalAngle * Mathf.Deg2Rad),
            0,
            Mathf.Sin(finalAngle * Mathf.Deg2Rad)
        );

        // Speed scales with the length of Direction, which for Debris is its distance from the
        // earth when it started moving.
        emitParams.velocity = newDirection * debrisParticleData.Direction.magnitude *
                              Random.Range(MinSpeed, MaxSpeed);

        _particleSystem.Emit(emitParams, 1);
    }

    public void StartEmitting()
    {
        _particleSystem.Play();
    }
    public void DestroyAllParticles()
    {
        _particleSystem.Clear();
        _particleSystem.Stop();
    }
    #endregion
}
