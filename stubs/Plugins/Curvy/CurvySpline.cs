// Stand-in of the Curvy splines package's CurvySpline (not its source). The control points are the
// child CurvySplineSegments in sibling order; the curve is a Catmull-Rom through them. A TF of 0..1
// runs over the whole spline, each segment taking an equal share. Besides the members the game
// names, it offers the few a spline follower needs: Interpolate, GetTangent, Length and
// GetNearestPointTF.
using System.Collections.Generic;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    public class CurvySpline : MonoBehaviour
    {
        private const int SAMPLES_PER_SEGMENT = 20;

        public bool Closed;

        public List<CurvySplineSegment> ControlPoints
        {
            get
            {
                List<CurvySplineSegment> points = new List<CurvySplineSegment>();
                foreach (CurvySplineSegment point in GetComponentsInChildren<CurvySplineSegment>(true))
                {
                    if (point.transform.parent == transform)
                    {
                        points.Add(point);
                    }
                }
                return points;
            }
        }

        public CurvySplineSegment FirstVisibleControlPoint
        {
            get
            {
                List<CurvySplineSegment> points = ControlPoints;
                return points.Count > 0 ? points[0] : null;
            }
        }

        // World position at tf
        public Vector3 Interpolate(float tf)
        {
            return Evaluate(Positions(), tf, false);
        }

        // Normalized direction of travel at tf
        public Vector3 GetTangent(float tf)
        {
            return Evaluate(Positions(), tf, true);
        }

        // Length of the curve in world units
        public float Length
        {
            get
            {
                List<Vector3> points = Positions();
                int steps = SegmentCount(points.Count) * SAMPLES_PER_SEGMENT;
                float length = 0f;
                for (int i = 1; i <= steps; i++)
                {
                    length += Vector3.Distance(Evaluate(points, (float)(i - 1) / steps, false), Evaluate(points, (float)i / steps, false));
                }
                return length;
            }
        }

        // TF of the sampled curve point nearest to pos
        public float GetNearestPointTF(Vector3 pos)
        {
            List<Vector3> points = Positions();
            int steps = SegmentCount(points.Count) * SAMPLES_PER_SEGMENT;
            float bestTF = 0f;
            float bestDis = float.MaxValue;
            for (int i = 0; i <= steps; i++)
            {
                float tf = steps > 0 ? (float)i / steps : 0f;
                float dis = (Evaluate(points, tf, false) - pos).sqrMagnitude;
                if (dis < bestDis)
                {
                    bestDis = dis;
                    bestTF = tf;
                }
            }
            return bestTF;
        }

        private List<Vector3> Positions()
        {
            List<Vector3> positions = new List<Vector3>();
            foreach (CurvySplineSegment point in ControlPoints)
            {
                positions.Add(point.position);
            }
            return positions;
        }

        private int SegmentCount(int pointCount)
        {
            if (pointCount < 2)
            {
                return 0;
            }
            return Closed ? pointCount : pointCount - 1;
        }

        // Catmull-Rom position (or normalized tangent) at tf. With fewer than two points: the only
        // point (or zero), and the spline's forward as tangent.
        private Vector3 Evaluate(List<Vector3> points, float tf, bool tangent)
        {
            int count = points.Count;
            int segments = SegmentCount(count);
            if (segments == 0)
            {
                return tangent ? transform.forward : (count > 0 ? points[0] : Vector3.zero);
            }

            float f = Mathf.Clamp01(tf) * segments;
            int index = Mathf.Min(Mathf.FloorToInt(f), segments - 1);
            float t = f - index;
            Vector3 p0 = points[PointIndex(index - 1, count)];
            Vector3 p1 = points[PointIndex(index, count)];
            Vector3 p2 = points[PointIndex(index + 1, count)];
            Vector3 p3 = points[PointIndex(index + 2, count)];
            Vector3 a = p2 - p0;
            Vector3 b = 2f * p0 - 5f * p1 + 4f * p2 - p3;
            Vector3 c = 3f * p1 - p0 - 3f * p2 + p3;
            if (tangent)
            {
                return (a + 2f * b * t + 3f * c * t * t).normalized;
            }
            return p1 + 0.5f * (a * t + b * t * t + c * t * t * t);
        }

        // Wraps on a closed spline, clamps to the end points on an open one.
        private int PointIndex(int index, int count)
        {
            if (Closed)
            {
                return (index % count + count) % count;
            }
            return Mathf.Clamp(index, 0, count - 1);
        }
    }
}
