using UnityEngine;

/// <summary>
/// What a debris piece hands on when it breaks into particles.
/// </summary>
public struct DebrisParticleDTO
{
    public Vector3 Position;
    public Vector3 Direction;
    public float MaxScale;
    public float MaxSpeed;
}
