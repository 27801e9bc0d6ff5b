/*
 * Static helpers for straight-line interpolation, polyline length and easing curves. The
 * trajectory and orbit actions use Evaluate to turn elapsed time into a progress value and
 * multiply it by GetLength of their path. They then use GetCustomPoint to place a point at the
 * leftover distance inside one segment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SRRpgCameraControlLib
{
    public class PointManager
    {

        private const float PiOver2 = (float)Math.PI / 2f;

        /// <summary>
        /// Moves along the unit direction by percent times the segment length, which is the same as
        /// a linear interpolation. Example: from (0,0,0) to (4,0,0) at 0.25, the result is (1,0,0).
        /// Values outside 0..1 go past the ends, and equal points return startPoint, because their
        /// normalized direction is zero.
        /// </summary>
        public static Vector3 GetPoint(Vector3 startPoint, Vector3 endPoint, float percent)
        {
            var dir = (endPoint - startPoint).normalized;
            var distance = Vector3.Distance(startPoint, endPoint);
            return dir * percent * distance + startPoint;
        }
        /// <summary>
        /// Unlike GetPoint, this takes distance in world units. Example: 1.5 from (0,0,0) toward
        /// (4,0,0) gives (1.5,0,0).
        /// </summary>
        public static Vector3 GetCustomPoint(Vector3 startPoint, Vector3 endPoint, float distance)
        {
            var dir = (endPoint - startPoint).normalized;
            return dir * distance + startPoint;
        }

        public static float GetLength(Vector3 startPoint, Vector3 endPoint)
        {
            return Vector3.Distance(startPoint, endPoint);
        }

        /// <summary>
        /// Fewer than two points give 0.
        /// </summary>
        public static float GetLength(List<Vector3> points)
        {
            float total = 0;
            if (points.Count > 1)
            {
                for (int i = 0; i < (points.Count - 1); ++i)
                {
                    total += Vector3.Distance(points[i], points[i + 1]);
                }
            }

            return total;
        }

        /// <summary>
        /// Maps time over duration to progress; each curve gives 0 at time 0 and 1 at time equal to
        /// duration. Callers handle a duration of 0 or less before they call this. Example for
        /// InOutQuad with a duration of 4: time 1 becomes 0.5 against half the duration, giving
        /// 0.5·0.25 = 0.125, and time 3 gives 0.875.
        /// </summary>
        public static float Evaluate(Ease easeType, float time, float duration)
        {
            switch (easeType)
            {
                case Ease.Linear:
                    return time / duration;
                case Ease.InSine:
                    return -(float)Math.Cos(time / duration * PiOver2) + 1;
                case Ease.OutSine:
                    return (float)Math.Sin(time / duration * PiOver2);
                case Ease.InOutSine:
                    return -0.5f * ((float)Math.Cos((float)Math.PI * time / duration) - 1);
                case Ease.InQuad:
                    // The compound assignments reuse time as the normalized value inside the same
                    // expression.
                    return (time /= duration ) * time;
                case Ease.OutQuad:
                    return -(time /= duration) * (time - 2);
                case Ease.InOutQuad:
                    if ((time /= duration * 0.5f) < 1) return 0.5f * time * time;
                    return -0.5f * ((--time) * (time - 2) - 1);
                case Ease.InCubic:
                    return (time /= duration) * time * time;
                case Ease.OutCubic:
                    return (time = time / duration - 1) * time * time + 1;
                case Ease.InOutCubic:
                    if ((time /= duration * 0.5f) < 1) return 0.5f * time * time * time;
                    return 0.5f * ((time -= 2)  * time * time + 2);
                case Ease.InQuart:
                    return (time /= duration) * time * time * time;
                case Ease.OutQuart:
                    return -((time = time / duration - 1) * time * time * time - 1);
                case Ease.InOutQuart:
                    if ((time /= duration * 0.5f) < 1) return 0.5f * time * time * time * time;
                    return -0.5f * ((time -= 2) * time * time * time - 2);
                case Ease.InQuint:
                    return (time /= duration) * time * time * time * time;
                case Ease.OutQuint:
                    return (time = time / duration - 1) * time * time * time * time + 1;
                case Ease.InOutQuint:
                    if ((time /= duration * 0.5f) < 1) return 0.5f * time * time * time * time * time;
                    return 0.5f * ((time -= 2) * time * time * time * time + 2);
                case Ease.InExpo:
                    // At time 0 the formula would give 2^-10, so 0 is returned instead to start
                    // exactly at 0.
                    return (time != 0) ? (float)Math.Pow(2, 10 * ((time / duration) - 1)) : 0;
                case Ease.OutExpo:
                    // At the end the formula would give 1 − 2^-10, so exactly 1 is returned.
                    return (time == duration) ? 1 : -(float)Math.Pow(2, -10 * time / duration) + 1;
                case Ease.InOutExpo:
                    if (time == 0)
                        return 0;
                    if (time == duration)
                        return 1;
                    if ((time /= duration * 0.5f) < 1)
                        return 0.5f * (float)Math.Pow(2, 10 * (time - 1));
                    return 0.5f * (-(float)Math.Pow(2, -10 * --time) + 2);
                case Ease.InCirc:
                    return -((float)Math.Sqrt(1 - (time /= duration) * time) - 1);
                case Ease.OutCirc:
                    return (float)Math.Sqrt(1 - (time = time / duration - 1) * time);
                case Ease.InOutCirc:
                    if ((time /= duration * 0.5f) < 1) return -0.5f * ((float)Math.Sqrt(1 - time * time) - 1);

                    return 0.5f * ((float)Math.Sqrt(1 - (time -= 2) * time) + 1);
                // Any Ease value without its own case, such as Unset, falls through to the OutQuad
                // formula.
                default:
                    return -(time /= duration) * (time - 2);
            }
        }


    }
}
