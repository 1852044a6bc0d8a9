/*
 * Moves the satellite in screen directions. The held keys add up to a direction vector that the
 * rigidbody is pushed along, while the transform turns to face that vector at a capped rate.
 */
using UnityEngine;

public class DirectionalMovement : MonoBehaviour, ISatelliteMovement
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
        Vector2 direction = GetMovementDirection(inputStruct);

        if (direction == Vector2.zero) return false;

        // The vector isn't normalized, so diagonals push with the square root of 2 times the
        // acceleration; the clamp then caps the speed at the maximum.
        _satelliteRigidBody.AddForce(satelliteAcceleration * direction);
        _satelliteRigidBody.velocity = Vector2.ClampMagnitude(
            _satelliteRigidBody.velocity,
            satelliteMaxVelocity);

        return true;
    }

    public bool HandleRotation(AsteroidsInputStruct inputStruct, float satelliteRotationSpeed)
    {
        Vector2 direction = GetMovementDirection(inputStruct);

        if (direction == Vector2.zero) return false;

        // Builds the rotation whose up axis points along the input direction.
        Quaternion targetRotation = Quaternion.LookRotation(Vector3.forward, direction);

        // At 180 degrees per second and 60 frames per second, this turns at most 3 degrees per
        // frame.
        _satellite.transform.rotation = Quaternion.RotateTowards(
            _satellite.transform.rotation,
            targetRotation,
            satelliteRotationSpeed * Time.deltaTime);

        return true;
    }

    public void resetMovement()
    {
        _satelliteRigidBody.angularVelocity = 0;
    }

    private Vector2 GetMovementDirection(AsteroidsInputStruct inputStruct)
    {
        Vector2 direction = Vector2.zero;

        // Each axis ends at -1, 0 or 1, and opposite keys cancel; for example, Up and Down
        // together give y 0.
        direction.y += inputStruct.UpInput ? 1 : 0;
        direction.x += inputStruct.LeftInput ? -1 : 0;

        direction.y += inputStruct.DownInput ? -1 : 0;
        direction.x += inputStruct.RightInput ? 1 : 0;

        return direction;
    }
}
