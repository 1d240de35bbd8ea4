// Stand-in of the Curvy splines package's CurvySplineSegment (not its source): one control point,
// a child of its spline.
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    public class CurvySplineSegment : MonoBehaviour
    {
        // World position
        public Vector3 position
        {
            get { return transform.position; }
        }

        public CurvySpline Spline
        {
            get { return transform.parent != null ? transform.parent.GetComponent<CurvySpline>() : null; }
        }
    }
}
