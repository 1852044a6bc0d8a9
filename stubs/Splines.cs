// Stand-in for the splines package: piecewise linear splines (written for this project, not Unity's code).
using System;
using System.Collections.Generic;

namespace UnityEngine.Splines
{
    /// <summary>
    /// Imitates Unity's splines as straight segments between knot positions, with t taken as a
    /// fraction of the total polyline length, unlike Unity's Bezier splines, which curve between
    /// knots by their tangents.
    /// </summary>
    [Serializable]
    public struct BezierKnot
    {
        public Vector3 Position;

        public BezierKnot(Vector3 position)
        {
            Position = position;
        }
    }

    [Serializable]
    public class Spline
    {
        [SerializeField] private List<BezierKnot> m_Knots = new List<BezierKnot>();

        private List<BezierKnot> Knots => m_Knots ??= new List<BezierKnot>();

        public int Count => Knots.Count;

        public BezierKnot this[int index] => Knots[index];

        public void Add(BezierKnot knot)
        {
            Knots.Add(knot);
        }

        public float GetLength()
        {
            float length = 0;
            for (int i = 1; i < Count; i++)
            {
                length += Vector3.Distance(Knots[i - 1].Position, Knots[i].Position);
            }
            return length;
        }

        public Vector3 EvaluatePosition(float t)
        {
            if (Count == 0)
            {
                return Vector3.zero;
            }
            float left = Mathf.Clamp01(t) * GetLength();
            for (int i = 1; i < Count; i++)
            {
                Vector3 a = Knots[i - 1].Position, b = Knots[i].Position;
                float d = Vector3.Distance(a, b);
                if (left <= d && d > 0)
                {
                    return a + (b - a) * (left / d);
                }
                left -= d;
            }
            return Knots[Count - 1].Position;
        }
    }

    public class SplineContainer : MonoBehaviour
    {
        [SerializeField] private Spline m_Spline = new Spline();

        public Spline Spline => m_Spline ??= new Spline();

        public Vector3 EvaluatePosition(float t)
        {
            return transform.TransformPoint(Spline.EvaluatePosition(t));
        }
    }

    public static class SplineUtility
    {
        public static float GetNearestPoint(Spline spline, Vector3 point, out Vector3 nearest, out float t)
        {
            nearest = spline.Count > 0 ? spline[0].Position : Vector3.zero;
            t = 0;
            float best = Vector3.Distance(point, nearest), total = spline.GetLength(), along = 0;
            for (int i = 1; i < spline.Count; i++)
            {
                Vector3 a = spline[i - 1].Position, ab = spline[i].Position - a;
                float d = ab.magnitude;
                float u = d > 0 ? Mathf.Clamp01(Vector3.Dot(point - a, ab) / (d * d)) : 0;
                Vector3 q = a + ab * u;
                float dist = Vector3.Distance(point, q);
                if (dist < best)
                {
                    best = dist;
                    nearest = q;
                    t = total > 0 ? (along + d * u) / total : 0;
                }
                along += d;
            }
            return best;
        }
    }
}
