/*
 * Moves the satellite like a ship: Up thrusts along the satellite's facing, Left and Right spin
 * it, and Down is not read.
 */
using UnityEngine;

public class DynamicManeuveringMovement : MonoBehaviour, ISatelliteMovement
{
    private Rigidbody2D _satelliteRigidBody;
    private AsteroidsPlayer _satellite;

    private void Awake()
    {
        _satelliteRigidBody = GetComponent<Rigidbody2D>();
        _satellite = GetComponent<AsteroidsPlayer>();
    }

    public bool moveSatellite(AsteroidsInputStruct inputStruct, float satelliteAcceleration, float satelliteMaxVelocity)
    {
        // Speed is clamped after each push, so holding Up levels off at the maximum velocity.
        if (!inputStruct.UpInput) return false;

        _satelliteRigidBody.AddForce(satelliteAcceleration * (Vector2)_satellite.transform.up);
        _satelliteRigidBody.velocity = Vector2.ClampMagnitude(_satelliteRigidBody.velocity, satelliteMaxVelocity);

        return true;
    }

    public bool HandleRotation(AsteroidsInputStruct inputStruct, float satelliteRotationSpeed)
    {
        if (!inputStruct.LeftInput && !inputStruct.RightInput) return false;

        // Left turns counterclockwise and Right turns clockwise about the forward axis; holding
        // both cancels out within the frame.
        if (inputStruct.LeftInput)
            _satellite.transform.Rotate(satelliteRotationSpeed * Time.deltaTime * _satellite.transform.forward);
        if (inputStruct.RightInput)
            _satellite.transform.Rotate(-satelliteRotationSpeed * Time.deltaTime * _satellite.transform.forward);

        return true;
    }

    public void resetMovement()
    {
        _satelliteRigidBody.angularVelocity = 0;
    }
}
