/*
 * Holds a transform's position, scale and rotation quaternion as ten floats. The constructor
 * captures them from a Unity Transform in local or world space, and the Get methods turn them back
 * into vectors and a quaternion. Equality compares all ten fields exactly.
 */
using UnityEngine;

namespace OldLabData
{
    public struct TransformInfo
    {
        /// <summary>
        /// 是否相等
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        /// <returns></returns>
        public static bool operator ==(TransformInfo lhs, TransformInfo rhs)
        {
            // Floats are compared exactly, so values that differ only by rounding compare unequal,
            // and a NaN field makes a value unequal to itself. A quaternion q and -q describe the
            // same rotation but differ here, for example (0,0,0,1) and (0,0,0,-1).
            return lhs.PositionX == rhs.PositionX
                && lhs.PositionY == rhs.PositionY
                && lhs.PositionZ == rhs.PositionZ
                && lhs.ScaleX == rhs.ScaleX
                && lhs.ScaleY == rhs.ScaleY
                && lhs.ScaleZ == rhs.ScaleZ
                && lhs.RotateX == rhs.RotateX
                && lhs.RotateY == rhs.RotateY
                && lhs.RotateZ == rhs.RotateZ
                && lhs.RotateW == rhs.RotateW;
        }

        /// <summary>
        /// 是否不相等
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        /// <returns></returns>
        public static bool operator !=(TransformInfo lhs, TransformInfo rhs)
        {
            // Written field by field as the exact negation of ==, so the two operators always give
            // opposite answers, NaN included.
            return lhs.PositionX != rhs.PositionX ||
                lhs.PositionY != rhs.PositionY ||
                lhs.PositionZ != rhs.PositionZ ||
                lhs.ScaleX != rhs.ScaleX ||
                lhs.ScaleY != rhs.ScaleY ||
                lhs.ScaleZ != rhs.ScaleZ ||
                lhs.RotateX != rhs.RotateX ||
                lhs.RotateY != rhs.RotateY ||
                lhs.RotateZ != rhs.RotateZ ||
                lhs.RotateW != rhs.RotateW;
        }

        /// <summary>
        /// Rotation is stored as a quaternion in RotateX to RotateW, not as Euler angles.
        /// </summary>
        public float PositionX;
        public float PositionY;
        public float PositionZ;
        public float ScaleX;
        public float ScaleY;
        public float ScaleZ;
        public float RotateX;
        public float RotateY;
        public float RotateZ;
        public float RotateW;

        /// <summary>
        /// isLocal chooses local or world position and rotation; scale is always localScale,
        /// whatever the flag.
        /// </summary>
        public TransformInfo(Transform t, bool isLocal = false)
        {
            //如果是 UI的transform那么用isLocal
            //实验设备的transform用isWorld
            if (!isLocal)
            {
                // World position is used when isLocal is false, which is the default.
                this.PositionX = t.position.x;
                this.PositionY = t.position.y;
                this.PositionZ = t.position.z;
            }
            else
            {
                this.PositionX = t.localPosition.x;
                this.PositionY = t.localPosition.y;
                this.PositionZ = t.localPosition.z;
            }

            // Scale inherited from a scaled parent is not captured.
            this.ScaleX = t.localScale.x;
            this.ScaleY = t.localScale.y;
            this.ScaleZ = t.localScale.z;

            // Local rotation is stored when isLocal is true, world rotation otherwise.
            Quaternion rotation = isLocal ? t.localRotation : t.rotation;
            this.RotateX = rotation.x;
            this.RotateY = rotation.y;
            this.RotateZ = rotation.z;
            this.RotateW = rotation.w;
        }

        public Vector3 GetPos()
        {
            return new Vector3(this.PositionX, this.PositionY, this.PositionZ);
        }

        public Vector3 GetScale()
        {
            return new Vector3(this.ScaleX, this.ScaleY, this.ScaleZ);
        }

        public Quaternion GetRotation()
        {
            // Builds the quaternion from the stored components without normalising them.
            return new Quaternion(this.RotateX, this.RotateY, this.RotateZ, this.RotateW);
        }

        /// <summary>
        /// Only changes this value, so calling it on a copy of the struct leaves the original
        /// untouched.
        /// </summary>
        public void SetPositionY(float positionY)
        {
            this.PositionY = positionY;
        }
    }
}
