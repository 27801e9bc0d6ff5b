/*
 * Geometry tests and measurements for blueprint nodes: whether a point lies in a box, in a sphere
 * or on a line, distances, and the angle between vectors. IsPointOnLine builds on PointToLineDist,
 * which builds on ProjectPointOnLine, and Vector2Angle lifts its inputs into the z = 0 plane and
 * reuses Vector3Angle. Angles come back in radians, not degrees.
 */
using Welrazo.MessageHelper;
using System;
using UnityEngine;

namespace BluePrint {
    public class BPGeometry : IBluePrintCom, IBluePrintMath {
        public string bpMngGuid { get; set; }

        /// <summary>
        /// 判断点是否在长方体内（aabb）
        /// </summary>
        /// <param name="point">点position</param>
        /// <param name="center">中心</param>
        /// <param name="size">尺寸</param>
        [BluePrint("IsPointInBounds", "075F5269-909D-4048-B5A6-0CEDE80671AF", "工具类/几何运算类/IsPointInBounds", "判断点是否在长方体内（aabb）")]
        public bool IsPointInBounds(Vector3 point, Vector3 center, Vector3 size){
            // The box is axis-aligned with half of size on each side of center, so center (0,0,0)
            // and size (2,2,2) span -1 to 1 on every axis.
            var bounds = new Bounds(center, size);
			return bounds.Contains(point);
        }

        /// <summary>
        /// 判断点是否在球体内
        /// </summary>
        /// <param name="point">点position</param>
        /// <param name="center">中心</param>
        /// <param name="radius">半径</param>
        [BluePrint("IsPointInSphere", "0080C4ED-9FAB-4196-8954-D38C4374E909", "工具类/几何运算类/IsPointInSphere", "判断点是否在球体内")]
        public bool IsPointInSphere(Vector3 point, Vector3 center, float radius = 0.0f){
			var dist = Vector3.Distance(point, center);
            var delta = dist - radius; 
            // A point exactly on the surface gives delta 0 and counts as inside; with the default
            // radius of 0 only the center itself passes.
            return delta < float.Epsilon;
        }

        /// <summary>
        /// 判断点是否在线上
        /// </summary>
        /// <param name="point">点position</param>
        /// <param name="linePt">直线上任意一点</param>
        /// <param name="lineDir">直线方向</param>
        /// <param name="tolerance">容差</param>
        [BluePrint("IsPointOnLine", "6FAB1404-EB4F-4F64-907D-0A24A74F3752", "工具类/几何运算类/IsPointOnLine", "判断点是否在线上")]
        public bool IsPointOnLine(Vector3 point, Vector3 linePt, Vector3 lineDir, float tolerance = 0.0001f){
			var dist = PointToLineDist(point, linePt, lineDir);
			// Passes when the perpendicular distance is at most tolerance, including a distance
			// exactly equal to it.
			if(dist > tolerance){
				return false;
			}
			return true;
        }

        /// <summary>
        /// 求两点之间的距离
        /// </summary>
        /// <param name="point1">点1</param>
        /// <param name="point2">点2</param>
        [BluePrint("Distance", "55DCD2F9-C889-4DA9-BB72-CC0F6156D758", "工具类/几何运算类/Distance", "计算两点之间距离")]
        public float Distance(Vector3 point1, Vector3 point2){
            return Vector3.Distance(point1, point2);
        }

        /// <summary>
        /// 求vector夹角
        /// </summary>
        [BluePrint("Vector3Angle", "087BE917-69A5-4348-AA3C-2CC2418A18FD", "工具类/几何运算类/Vector3Angle", "计算Vector3的夹角")]
        public float Vector3Angle(Vector3 vector1, Vector3 vector2)
        {
			// A zero vector has no direction, so the node reports the problem to the console
			// channel and the Unity log and returns 0.
			if(vector1 == Vector3.zero || vector2 == Vector3.zero)
			{
				string msg = "向量角度计算错误：参数中存在零向量，请重新输入参数。";
                MessageHelper.BroadcastMsg("Debug_Print2Console", msg);
                Debug.LogWarning(msg);
				return 0;
			}
            vector1.Normalize();
            vector2.Normalize();
            var dot = Vector3.Dot(vector1, vector2);
            // Parallel inputs return exactly 0 or PI: (1,0,0) and (-2,0,0) normalize to opposite
            // unit vectors with dot -1 and give PI.
            if (Math.Abs(Math.Abs(dot) - 1) < float.Epsilon){
                return dot > 0 ? 0 : Mathf.PI;
            }
			// Clamping keeps rounding error beyond ±1 from making Acos return NaN; (1,0,0) and
			// (0,1,0) give dot 0 and about 1.5708, which is PI/2.
			return (float)Math.Acos(Mathf.Clamp(dot, -1f, 1f));
        }

        /// <summary>
        /// 求vector夹角
        /// </summary>
        [BluePrint("Vector2Angle", "B575E7C5-0792-48DF-8CB1-CA083DC8DA23", "工具类/几何运算类/Vector2Angle", "计算Vector2的夹角")]
        public float Vector2Angle(Vector2 vector1, Vector2 vector2)
        {
            return Vector3Angle(new Vector3(vector1.x, vector1.y, 0), new Vector3(vector2.x, vector2.y, 0));
        }

        /// <summary>
        /// 求点到直线上的距离
        /// </summary>
        public float PointToLineDist(Vector3 point, Vector3 linePt, Vector3 lineDir){
		    var vec = ProjectPointOnLine(point, linePt, lineDir);
		    return Vector3.Distance(point, vec);
        }
	
        /// <summary>
        /// 求点在直线上的投影
        /// </summary>
        public Vector3 ProjectPointOnLine(Vector3 point, Vector3 linePt, Vector3 lineDir){
            // Normalizing makes the dot product a signed length along the line: linePt (0,0,0),
            // lineDir (2,0,0) and point (3,4,0) project to (3,0,0), so PointToLineDist gives 4. A
            // zero lineDir stays zero, and the projection collapses onto linePt.
            lineDir.Normalize();
            return linePt + lineDir * Vector3.Dot(point - linePt, lineDir);
        }
    }
}
