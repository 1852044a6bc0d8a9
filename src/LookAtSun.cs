/*
 * Turns the object's up axis toward the sun each frame, then caps its tilt at 35 degrees either
 * side of upright.
 */
using UnityEngine;
using UnityEngine.Splines;

public class LookAtSun : MonoBehaviour
{
    [SerializeField]
    private ControlableSun _sun;

    public void Update()
    {
        if (_sun != null)
        {
            transform.up = _sun.transform.position - transform.position;
            var angle = transform.localEulerAngles.z;
            // A z of 50 becomes 35, and 300 (minus 60) becomes 325; angles from 90 to 270 pass
            // unchanged.
            if (angle > 35 && angle < 90)
            {
                angle = 35;
            }

            if (angle < 325 && angle > 270)
            {
                angle = 325;
            }

            transform.localRotation = Quaternion.Euler(0, 0, angle);
        }
    }
}
