/*
 * Turns rope endpoints into point arrays for rendering. PointList pads the input with phantom end
 * points. It then samples a Catmull-Rom spline through them and raises each sample to at least the
 * lowest input y. CirclePointList instead sweeps a circular arc in the XY plane between two
 * points, reusing one static list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalvoRo.ForceEngine
{
    public class PointController
    {

        /// <summary>
        /// Takes path.Length * pointSize samples at t = i/len for i = 1..len, so the first sample
        /// sits at t = 1/len and the last lands exactly on the final input point. Example: two
        /// points with pointSize 1 give len 2, with samples at t 0.5 and 1, and the second equals
        /// path[1].
        /// </summary>
        public static Vector3[] PointList(Vector3[] path, int pointSize)
        {
            Vector3[] pts = null;
            // Check for a minimum controller point
            float minControllerPoint = GetMinControllerPoint(path);

            pts = PathControlPointGenerator(path);

            var len = path.Length * pointSize;
            var result = new Vector3[len];

            for (var i = 1; i <= len; i++)
            {
                var pt = Interp(pts, i / (float)len);
                if (pt.y < minControllerPoint)
                    pt = new Vector3(pt.x, minControllerPoint, pt.z);
                result[i - 1] = pt;
            }

            return result;
        }

        /// <summary>
        /// Cleared at the start of every CirclePointList call and copied out with ToArray, so each
        /// caller gets its own array.
        /// </summary>
        static List<Vector3> controlPointList = new List<Vector3>();

        public static Vector3[] CirclePointList(Vector3[] input, Vector3 _center, float _radius, int step, RopeLineType _type, string _id)
        {
            controlPointList.Clear();

            Vector3 _start_path = Vector3.zero;
            Vector3 _end_path = Vector3.zero;
            // The input with the larger x becomes _start_path, and on a tie input[1] does.
            // startpos and startangle below are measured from _end_path, the smaller-x point.
            if (input[0].x > input[1].x)
            {
                _start_path = input[0];
                _end_path = input[1];
            }
            else
            {
                _start_path = input[1];
                _end_path = input[0];
            }

            Vector3 startpos = _end_path - _center;
            startpos = new Vector3(startpos.x, startpos.y, 0);
            Vector3 endpos = _start_path - _center;
            endpos = new Vector3(endpos.x, endpos.y, 0);

            float startangle = 0;
            float endangle = 0;
            // Angle around the centre in degrees, counterclockwise from +X; the sign of the cross
            // product's z picks the upper or lower half. For example, (0,1) gives 90 and (0,-1)
            // gives 270. Points exactly on the axis take the else branch, so +X yields 360 and -X
            // yields 180.
            if (Vector3.Cross(Vector3.right, startpos).z > 0)
            {
                startangle = Mathf.Acos(Vector3.Dot(startpos.normalized, Vector3.right)) * Mathf.Rad2Deg;
            }
            else
            {
                startangle = 360 - Mathf.Acos(Vector3.Dot(startpos.normalized, Vector3.right)) * Mathf.Rad2Deg;
            }
            if (Vector3.Cross(Vector3.right, endpos).z > 0)
            {
                endangle = Mathf.Acos(Vector3.Dot(endpos.normalized, Vector3.right)) * Mathf.Rad2Deg;
            }
            else
            {
                endangle = 360 - Mathf.Acos(Vector3.Dot(endpos.normalized, Vector3.right)) * Mathf.Rad2Deg;
            }

            var _startradian = startangle * Mathf.Deg2Rad;
            var _endradian = endangle * Mathf.Deg2Rad;

            //x = r * cosA;y = r * sinA;

            var x0 = 0f;

            var y0 = 0f;

            // With step 120 this is 3 degrees per sample.
            float dRadian = Mathf.PI * 2 / step; //每一等份的弧度

            Vector3 _end_point = Vector3.zero;

            // Sweeps from the smaller-x point's angle to the larger-x point's angle, adding 2π to
            // the end when it is below π. Example: centre at the origin, ends (-1,0) and (1,0):
            // the angles are 180 and 360 degrees, so the arc passes through 270, the lower half,
            // and ends at (1,0).
            if (_type == RopeLineType.SHemiSphere)
            {
                if(_endradian < Mathf.PI)
                {
                    _endradian = (2 * Mathf.PI) + _endradian;
                }
                x0 = _startradian;
                y0 = _endradian;
                _end_point = _start_path;
            }
            else
            {
                if (_endradian > 4.71238911151886)   //DoubleArcRope过较大半圆直径会出现半圆为2份起终点转折，暂时先这样用if规避下
                {
                    _endradian = _endradian - (2 * Mathf.PI);
                }
                // Sweeps the other way, from the larger-x point's angle to the smaller-x point's,
                // and finishes at _end_path.
                x0 = _endradian;
                y0 = _startradian;
                _end_point = _end_path;
            }

            var x = x0;
            // If the start angle exceeds the end angle, no arc points are added and only the
            // endpoint is returned.
            while (x <= y0)
            {

                var point = new Vector3(_radius * Mathf.Cos(x), _radius * Mathf.Sin(x), 0);
                point += _center;
                controlPointList.Add(point);
                x += dRadian;
            }


            controlPointList.Add(_end_point);

            return controlPointList.ToArray();
        }

        static float GetMinControllerPoint(Vector3[] path)
        {
            var result = path[0].y;
            for (int i = 0; i < path.Length; i++)
            {
                if (result > path[i].y)
                {
                    result = path[i].y;
                }
            }
            return result;
        }

        /// <summary>
        /// True only for three or more points whose first and last points lie more than 0.04 in
        /// total from the element at index Length/2.
        /// </summary>
        public static bool CheckLineUseBezierCurve(Vector3[] path)
        {
            if (path != null && path.Length >= 3)
            {
                int middleIndex = Mathf.FloorToInt(path.Length / 2);
                float d1 = Vector3.Distance(path[0], path[middleIndex]);
                float d2 = Vector3.Distance(path[path.Length - 1], path[middleIndex]);
                if ((d1 + d2) > 0.04f)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Copies the path with one extra point at each end, reflected through the neighbouring
        /// end: [A,B] becomes [2A−B, A, B, 2B−A]. When the first and last points are equal, the
        /// extras wrap to the second-to-last and second real points so the spline closes. Requires
        /// at least two points.
        /// </summary>
        static Vector3[] PathControlPointGenerator(Vector3[] path)
        {
            int offset = 2;

            // Transpose array and add first position and last point to [0] and [n] to as control points
            Vector3[] points = path;
            Vector3[] vector3s = new Vector3[points.Length + offset];
            System.Array.Copy(points, 0, vector3s, 1, points.Length);

            // Set up control points
            vector3s[0] = vector3s[1] + (vector3s[1] - vector3s[2]);
            vector3s[vector3s.Length - 1] = vector3s[vector3s.Length - 2] + (vector3s[vector3s.Length - 2] - vector3s[vector3s.Length - 3]);

            //Is this a closed, continuous loop? 
            if (vector3s[1] == vector3s[vector3s.Length - 2])
            {
                Vector3[] tmpLoopSpline = new Vector3[vector3s.Length];
                System.Array.Copy(vector3s, tmpLoopSpline, vector3s.Length);
                tmpLoopSpline[0] = tmpLoopSpline[tmpLoopSpline.Length - 3];
                tmpLoopSpline[tmpLoopSpline.Length - 1] = tmpLoopSpline[2];
                vector3s = new Vector3[tmpLoopSpline.Length];
                System.Array.Copy(tmpLoopSpline, vector3s, tmpLoopSpline.Length);
            }

            return (vector3s);
        }

        /// <summary>
        /// Catmull-Rom evaluation with pts.Length−3 sections. t picks a section and a local u in
        /// [0,1]. The Min clamp maps t = 1 to the last section with u = 1, which returns that
        /// section's third point. Example: five padded points give two sections, and t 0.75 gives
        /// section 1 with u 0.5.
        /// </summary>
        static Vector3 Interp(Vector3[] pts, float t)
        {
            var numSections = pts.Length - 3;
            var currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
            var u = t * numSections - currPt;

            var a = pts[currPt];
            var b = pts[currPt + 1];
            var c = pts[currPt + 2];
            var d = pts[currPt + 3];

            return .5f * (
                            (-a + 3f * b - 3f * c + d) * (u * u * u)
                            + (2f * a - 5f * b + 4f * c - d) * (u * u)
                            + (-a + c) * u
                            + 2f * b
                        );
        }
    }
}
