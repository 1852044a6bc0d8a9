/*
 * Wraps the spline container the sun moves on. It turns normalized t values into world positions,
 * finds the nearest spline point to a world point, and draws the stretch of spline between two
 * points with the line renderer.
 */
using UnityEngine;
using UnityEngine.Splines;

[RequireComponent(typeof(SplineContainer))]
public class SunSplineLine : MonoBehaviour
{
    [SerializeField]
    private LineRenderer _lineRenderer;

    private SplineContainer _splineContainer;

    private void Awake()
    {
        _splineContainer = GetComponent<SplineContainer>();
    }

    public Vector3 GetPointAlongSpline(float t)
    {
        return _splineContainer.EvaluatePosition(t);
    }

    public Vector3 GetRandomPointAlongSpline(out float t)
    {
        t = Random.value;
        return _splineContainer.EvaluatePosition(t);
    }

    public float GetDistanceBetweenPoints(Vector3 pointA, Vector3 pointB)
    {
        if (pointA == pointB)
            return 0;

        return 0;
    }

    public Vector3 GetClosestPointInSpline(Vector3 point, out float t)
    {
        // The nearest-point search works in the spline's own space, so the world point is
        // converted in, and the container evaluates the result back to world space.
        var splineLocalPoint = _splineContainer.transform.InverseTransformPoint(point);
        SplineUtility.GetNearestPoint(_splineContainer.Spline, splineLocalPoint, out var nearest, out t);
        return _splineContainer.EvaluatePosition(t);
    }

    public float GetClosestPointTInSpline(Vector3 point)
    {
        var splineLocalPoint = _splineContainer.transform.InverseTransformPoint(point);
        SplineUtility.GetNearestPoint(_splineContainer.Spline, splineLocalPoint, out var nearest, out var t);
        return t;
    }

    public void DrawLineBetweenPoints(Vector3 pointA, Vector3 pointB)
    {
        var tA = GetClosestPointTInSpline(pointA);
        var tB = GetClosestPointTInSpline(pointB);

        if (tB > tA)
        {
            (tA, tB) = (tB, tA);
        }

        // One vertex per 0.01 of t, truncated: t values of 0.6 and 0.45 give 15 vertices running
        // from 0.6 to 0.46, and a gap under 0.01 draws nothing.
        _lineRenderer.positionCount = (int)((tA - tB) * 100);
        for (int i = 0; i < _lineRenderer.positionCount; i++)
        {
            float t = Mathf.Lerp(tA, tB, i/(float)_lineRenderer.positionCount);
            _lineRenderer.SetPosition(i, _splineContainer.EvaluatePosition(t));
        }
    }

    public void ClearLine()
    {
        _lineRenderer.positionCount = 0;
    }
}
