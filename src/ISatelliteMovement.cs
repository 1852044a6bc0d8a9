/// <summary>
/// A control scheme for the satellite; AsteroidsPlayer uses whichever one is attached.
/// </summary>
public interface ISatelliteMovement
{
    /// <summary>
    /// Returns true while thrust is applied.
    /// </summary>
    bool moveSatellite(AsteroidsInputStruct inputStruct, float satelliteAcceleration, float satelliteMaxVelocity);

    bool HandleRotation(AsteroidsInputStruct inputStruct, float satelliteRotationSpeed);

    void resetMovement();
}
