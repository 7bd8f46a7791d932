// Stand-in for Dreamteck Splines (Dreamteck.Splines): a B-spline through its control points, evaluated for position and direction.
using System;
using UnityEngine;

namespace Dreamteck.Splines
{
    public struct SplinePoint
    {
        public Vector3 position;

        public SplinePoint(Vector3 p)
        {
            position = p;
        }
    }

    public class SplineResult
    {
        public Vector3 position;
        public Vector3 direction;
    }

    public class Spline
    {
        public enum Type
        {
            BSpline = 1,
        }

        public SplinePoint[] points = new SplinePoint[0];

        // Only B-splines are made; the precision is for the product's length sampling, which is not used.
        public Spline(Type t, double p)
        {
        }

        // percent runs from 0 to 1 over the whole spline. The uniform cubic B-spline has one span per pair of
        // neighbouring points, the end points repeated; it runs near the points, not through them. The direction is
        // the normalized derivative.
        public SplineResult Evaluate(double percent)
        {
            SplineResult result = new SplineResult();
            if (points.Length == 0)
            {
                return result;
            }
            if (points.Length == 1)
            {
                result.position = points[0].position;
                return result;
            }
            percent = Math.Max(0.0, Math.Min(1.0, percent));
            int spans = points.Length - 1;
            double scaled = percent * spans;
            int span = Math.Min((int)Math.Floor(scaled), spans - 1);
            float t = (float)(scaled - span);
            Vector3 a = PointAt(span - 1);
            Vector3 b = PointAt(span);
            Vector3 c = PointAt(span + 1);
            Vector3 d = PointAt(span + 2);
            float t2 = t * t;
            float t3 = t2 * t;
            result.position = ((-a + 3f * b - 3f * c + d) * t3 + (3f * a - 6f * b + 3f * c) * t2 + (-3f * a + 3f * c) * t + (a + 4f * b + c)) / 6f;
            Vector3 derivative = (3f * (-a + 3f * b - 3f * c + d) * t2 + 2f * (3f * a - 6f * b + 3f * c) * t + (-3f * a + 3f * c)) / 6f;
            result.direction = derivative.normalized;
            return result;
        }

        private Vector3 PointAt(int index)
        {
            return points[Math.Max(0, Math.Min(points.Length - 1, index))].position;
        }
    }
}
