/*
 * Generates random point sets for brush placement: points spread over a brush's square footprint,
 * or points uniform inside a circle. The circle methods also store their result in a shared static
 * list, which OnDrawGizmos draws as red spheres.
 */
using System.Collections;
using UnityEngine;
namespace VoxTerrainLogic
{
	/// <summary>
	/// 生成随机点
	/// </summary>
	public class RandomPointsDistribute
	{
		private static ArrayList randomPoints;

		private Vector3 ToVector3(Vector2 point2D, float valueY)
		{
			return new Vector3(point2D.x, valueY, point2D.y);
		}
        /// <summary>
        /// Each point takes x and z in [-size, size] from the current brush size and halves them to
        /// a local offset. It is then transformed through cube, which applies its position,
        /// rotation and scale, and its y is set to yValue. For example, size 10 gives local offsets
        /// within ±5 before the transform.
        /// </summary>
        public static ArrayList GeneratePoints3DInCube(Transform cube,float yValue, int pointNum)
        {
            var points = new ArrayList();
            for (var i = 0; i < pointNum; i++)
            {
                float size = BrushManager.Instance.GetCurBrushSize().x;
                var point = new Vector3(
                    x: Random.Range(-size, size),
                    y: 0f,
                    z: Random.Range(-size, size));
                point = cube.TransformPoint(point * .5f);
                point.y = yValue;
                points.Add(point);
            }
            return points;
        }


		/// <summary>
		/// 以僵球为原点半径一定范围内随机点
		/// </summary>
		/// <param name="centerPosition"></param>
		/// <param name="radius"></param>
		/// <param name="pointNum"></param>
		/// <returns></returns>
		public static ArrayList GeneratePoints3D(Vector3 centerPosition, float radius, int pointNum)
		{
			var points = new ArrayList();
			for (var i = 0; i < pointNum; i++)
			{
				// The angle runs from 0 to about 2π radians.
				var rad_circle = Random.Range(0f, 6.28318f);
				// Taking the square root makes points uniform over the disc area; without it they
				// would crowd the centre. About half the points fall within 0.707 × radius.
				var length = Mathf.Sqrt(Random.Range(0, 1f)) * radius;
				var x = length * Mathf.Cos(rad_circle) + centerPosition.x;
				var y = centerPosition.y;
				var z = length * Mathf.Sin(rad_circle) + centerPosition.z;
				var point = new Vector3(x, y, z);
				points.Add(point);
			}
			randomPoints = points;
			return points;
		}

		private ArrayList GeneratePoints2D(Vector2 centerPosition, float radius, int pointNum)
		{
			var points = new ArrayList();
			for (var i = 0; i < pointNum; i++)
			{
				var rad_circle = Random.Range(0f, 6.28318f);
				var length = Mathf.Sqrt(Random.Range(0, 1f)) * radius;
				var x = length * Mathf.Cos(rad_circle) + centerPosition.x;
				var y = length * Mathf.Sin(rad_circle) + centerPosition.y;
				var point = new Vector2(x, y);
				points.Add(point);
			}
			randomPoints = points;
			return points;
		}

		/// <summary>
		/// Draws each stored point as a red sphere of radius 0.1; does nothing until a point set
		/// has been stored.
		/// </summary>
		void OnDrawGizmos()
		{
			if (randomPoints == null)
			{
				return;
			}

			foreach (var v in randomPoints)
			{
				Gizmos.color = Color.red;
				Gizmos.DrawSphere((Vector3)v, 0.1f);
			}
		}
	}
}
