/*
 * Spawns asteroids on a ring around this object at a fixed interval, each randomly sized, pushed
 * back toward the centre with a random angular deviation, and optionally timed to expire.
 */
using UnityEngine;

public class AsteroidSpawner : MonoBehaviour
{
    [SerializeField] private Asteroid _asteroidPrefab;

    [Space]
    [Header("Spawn Settings")]
    [Range(12, 20)] [SerializeField] private float _trajectoryVarience = 15f;
    [Range(12, 20)] [SerializeField] private float _spawnDistance = 15f;
    [Range(0.5f, 30f)] [SerializeField] private float _spawnRate = 2f;
    [Range(1, 5)] [SerializeField] private int _spawnAmount = 1;

    [Range(0, 120)] [SerializeField] private float _asteroidLifeTime;

    private void Start()
    {
        InvokeRepeating(nameof(SpawnAsteroid), _spawnRate, _spawnRate);
    }

    private void SpawnAsteroid()
    {
        for (int i = 0; i < _spawnAmount; i++)
        {
            // Normalizing places every spawn exactly _spawnDistance away, for example 15 units.
            Vector3 positionOffset = Random.insideUnitCircle.normalized * _spawnDistance;
            Vector3 spawnPosition = transform.position + positionOffset;

            Quaternion trajectoryRotation = Quaternion.AngleAxis(Random.Range(-_trajectoryVarience, _trajectoryVarience), Vector3.forward);

            Asteroid asteroid = Instantiate(_asteroidPrefab, spawnPosition, trajectoryRotation);
            asteroid.SetRandomRange();
            // The reversed offset aims at the spawner, and rotating it by up to the variance in
            // degrees bends the path; its length 15 times speed 30 gives a force of 450.
            asteroid.SetTrajectory(trajectoryRotation * -positionOffset);

            asteroid.HandleLifeTime(_asteroidLifeTime);
        }
    }
}
