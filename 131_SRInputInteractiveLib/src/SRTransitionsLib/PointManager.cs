/*
 * Stateless geometry and easing helpers for the camera actions. They interpolate between two
 * points, move a fixed distance along a segment, and measure a polyline. Evaluate turns elapsed
 * time into an eased progress fraction. DefaultTrajectoryAction combines Evaluate, GetLength and
 * GetCustomPoint to place its target along a path.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SRTransitionsLib
{
    public class PointManager
    {
        /// <summary>
        /// π/2, used by the sine eases to map progress 0..1 onto a quarter turn; the OutSine case
        /// writes the same value as a literal.
        /// </summary>
        private const float PiOver2 = 1.5707964f;

        #region 获取点位置的算法
        /// <summary>
        /// 根据百分比获取当前两点之间的某一点的位置
        /// </summary>
        public static Vector3 GetPoint(Vector3 startPoint, Vector3 endPoint, float percent)
        {

            // Equivalent to a lerp: the unit direction times percent times length is percent of
            // the offset, so (0,0,0)→(10,0,0) at 0.25 gives (2.5,0,0). percent is not clamped, so
            // values outside 0..1 extrapolate. Equal points give a zero direction and return
            // startPoint.
            Vector3 direction = (endPoint - startPoint).normalized;
            var length = Vector3.Distance(startPoint, endPoint);
            Vector3 pos = (direction * percent * length) + startPoint;

            return pos;
        }


        public static Vector3 GetCustomPoint(Vector3 startPoint, Vector3 endPoint, float distance)
        {
            // distance is in world units rather than a fraction, so a distance longer than the
            // segment lands past endPoint.
            Vector3 direction = (endPoint - startPoint).normalized;

            Vector3 pos = direction * distance + startPoint;

            return pos;


        }


        public static float GetLength(Vector3 startPoint, Vector3 endPoint)
        {
            return Vector3.Distance(startPoint, endPoint);
        }


        public static float GetLength(List<Vector3> points)
        {
            // Sums consecutive segment lengths, so an empty or single-point list yields 0.
            float len = 0;
            if (points.Count > 1)
            {
                for (int i = 0; i < points.Count - 1; i++)
                {
                    len = len + Vector3.Distance(points[i], points[i + 1]);
                }
            }
            return len;
        }

        /// <summary>
        /// tween 重写自己简单的算法
        /// </summary>
        public static float Evaluate(Ease easeType, float time, float duration)
        {
            // Returns eased progress for time elapsed out of duration, normally 0 at time 0 and 1
            // at time duration. The formulas divide by duration, so it must be non-zero. Several
            // cases normalise time in place, as in (time /= duration) * time, where the assignment
            // runs before the multiplication. At time 3 of 6, Linear gives 0.5, InQuad 0.25 and
            // OutQuad 0.75.
            switch (easeType)
            {
                case Ease.Linear:
                    return  time / duration;
                case Ease.InSine:
                    return -(float)Math.Cos(time / duration * PiOver2) + 1f;
                case Ease.OutSine:
                    return (float)Math.Sin(time / duration * 1.5707964f);
                case Ease.InOutSine:
                    return -0.5f * ((float)Math.Cos(Math.PI * time / duration) - 1f);
                case Ease.InQuad:
                    return (time /= duration) * time;
                case Ease.OutQuad:
                    return -(time /= duration) * (time - 2);
                case Ease.InOutQuad:
                    // InOut variants rescale time to 0..2 against half the duration, using the
                    // in-curve below 1 and the mirrored out-curve after it. InOutQuad at 4.5 of 6
                    // gives time 1.5, which --time makes 0.5, and −0.5 × (0.5 × −1.5 − 1) = 0.875.
                    if ((time /= duration * 0.5f) < 1f)
                        return 0.5f * time * time;
                    return -0.5f * ((--time) * (time - 2) - 1);
                case Ease.InCubic:
                    return (time /= duration) * time * time;
                case Ease.OutCubic:
                    return ((time = time / duration - 1) * time * time + 1);
                case Ease.InOutCubic:
                    if ((time /= duration * 0.5f) < 1f)
                        return 0.5f * time * time * time;
                    return 0.5f * ((time -= 2) * time * time + 2);
                case Ease.InQuart:
                    return (time /= duration) * time * time * time;
                case Ease.OutQuart:
                    return -((time = time / duration - 1) * time * time * time - 1);
                case Ease.InOutQuart:
                    if ((time /= duration * 0.5f) < 1f)
                        return 0.5f * time * time * time * time;
                    return -0.5f * ((time -= 2) * time * time * time - 2);
                case Ease.InQuint:
                    return (time /= duration) * time * time * time * time;
                case Ease.OutQuint:
                    return ((time = time / duration - 1) * time * time * time * time + 1);
                case Ease.InOutQuint:
                    if ((time /= duration * 0.5f) < 1f)
                        return 0.5f * time * time * time * time * time;
                    return 0.5f * ((time -= 2) * time * time * time * time + 2);
                case Ease.InExpo:
                    // At time 0 this formula would give 2^−10 ≈ 0.001, and the OutExpo formula at
                    // time duration would give 1 − 2^−10, so those endpoints are returned exactly.
                    return (time == 0) ? 0 : (float)Math.Pow(2, 10 * (time / duration - 1));
                case Ease.OutExpo:
                    return (time == duration) ? 1 : -(float)Math.Pow(2, -10 * time / duration) + 1;
                case Ease.InOutExpo:
                    if (time == 0)
                        return 0;
                    if (time == duration)
                        return 1;
                    if ((time /= duration * 0.5f) < 1f)
                        return 0.5f * (float)Math.Pow(2, 10 * (time - 1));
                    return 0.5f * (-(float)Math.Pow(2, -10 * --time) + 2);
                case Ease.InCirc:
                    return -((float)Math.Sqrt(1 - (time /= duration) * time) - 1);
                case Ease.OutCirc:
                    return (float)Math.Sqrt(1 - (time = time / duration - 1) * time);
                case Ease.InOutCirc:
                    if ((time /= duration * 0.5f) < 1)
                        return -0.5f * ((float)Math.Sqrt(1 - time * time) - 1);
                    return 0.5f * ((float)Math.Sqrt(1 - (time -= 2) * time) + 1);
                // Any ease not listed above falls back to the OutQuad formula.
                default:
                    return -(time /= duration) * (time - 2);
            }
        }
        #endregion 
    }

}
