/*
 * Moves the sun to the point the sun spline gives for a slider value t.
 */
using UnityEngine;

public class ControlableSun : MonoBehaviour
{
    [SerializeField]
    private SunSplineLine _splineLine;
    
    public void OnSunSliderChanged(float t)
    {
        gameObject.transform.localPosition = _splineLine.GetPointAlongSpline(t);
    }
}
