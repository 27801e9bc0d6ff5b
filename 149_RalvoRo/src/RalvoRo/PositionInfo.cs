/*
 * Stores a Transform's position, rotation and scale as doubles so they can be held and copied
 * apart from the Transform, then turns them back into Unity's float Vector3 and Quaternion. Values
 * come from the constructor or from one of the two Set methods, which differ only in whether x, y,
 * z are read from world or local position.
 */
using UnityEngine;

namespace RalvoRo
{
    public struct PositionInfo
    {
        public double x, y, z;
        public double rotateX, rotateY, rotateZ, rotateW;
        public double scaleX, scaleY, scaleZ;

        /// <summary>
        /// isLocal only chooses between position and localPosition; rotation is always the world
        /// rotation and scale is always localScale.
        /// </summary>
        public PositionInfo(Transform tran, bool isLocal = false)
        {
            if (!isLocal)
            {
                this.x = tran.position.x;
                this.y = tran.position.y;
                this.z = tran.position.z;
            }
            else
            {
                this.x = tran.localPosition.x;
                this.y = tran.localPosition.y;
                this.z = tran.localPosition.z;
            }

            this.rotateX = tran.rotation.x;
            this.rotateY = tran.rotation.y;
            this.rotateZ = tran.rotation.z;
            this.rotateW = tran.rotation.w;

            this.scaleX = tran.localScale.x;
            this.scaleY = tran.localScale.y;
            this.scaleZ = tran.localScale.z;
        }

        public void SetPositionInfo(Transform tran)
        {
            this.x = tran.position.x;
            this.y = tran.position.y;
            this.z = tran.position.z;

            this.rotateX = tran.rotation.x;
            this.rotateY = tran.rotation.y;
            this.rotateZ = tran.rotation.z;
            this.rotateW = tran.rotation.w;

            this.scaleX = tran.localScale.x;
            this.scaleY = tran.localScale.y;
            this.scaleZ = tran.localScale.z;
        }

        /// <summary>
        /// Same as SetPositionInfo except that x, y, z come from localPosition; rotation is still
        /// read from tran.rotation.
        /// </summary>
        public void SetLocalPositionInfo(Transform tran)
        {
            this.x = tran.localPosition.x;
            this.y = tran.localPosition.y;
            this.z = tran.localPosition.z;

            this.rotateX = tran.rotation.x;
            this.rotateY = tran.rotation.y;
            this.rotateZ = tran.rotation.z;
            this.rotateW = tran.rotation.w;

            this.scaleX = tran.localScale.x;
            this.scaleY = tran.localScale.y;
            this.scaleZ = tran.localScale.z;
        }

        /// <summary>
        /// Copies all ten fields one by one; because this is a struct, calling it on a copy held in
        /// a local variable leaves the original untouched.
        /// </summary>
        public void Copy(PositionInfo other)
        {
            this.x = other.x;
            this.y = other.y;
            this.z = other.z;

            this.rotateX = other.rotateX;
            this.rotateY = other.rotateY;
            this.rotateZ = other.rotateZ;
            this.rotateW = other.rotateW;

            this.scaleX = other.scaleX;
            this.scaleY = other.scaleY;
            this.scaleZ = other.scaleZ;
        }

        /// <summary>
        /// The getters cast each double back to float, so precision beyond float is rounded away,
        /// e.g. 0.1234567891 comes back as about 0.12345679.
        /// </summary>
        public Vector3 GetPos()
        {
            return new Vector3((float)x, (float)y, (float)z);
        }

        public Vector3 GetScale()
        {
            return new Vector3((float)scaleX, (float)scaleY, (float)scaleZ);
        }

        public Quaternion GetRotation()
        {
            return new Quaternion((float)rotateX, (float)rotateY, (float)rotateZ, (float)rotateW);
        }
    }
}
