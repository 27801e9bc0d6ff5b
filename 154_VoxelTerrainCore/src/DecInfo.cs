/*
 * Data records for decorations. DecInfo lists the name, ids, type, local flag and preview path of
 * a catalog entry. DecorationPlaceInfo is a value struct with one placement's position, scale,
 * rotation, cast direction and active flag; its constructors set each field directly, copy another
 * instance, or convert a DecPlaceInfo.
 */
using UnityEngine;
using LitJson;
namespace VoxelTerrainCore
{
    public class DecInfo
    {
        public string name;

        public string guid;

        public string jsonGuid;

        public string type;

        public bool isLocal;

        public string logoPath;
    }

    // 装饰物编辑器显示使用的struct
    public struct DecorationPlaceInfo
    {
        // 位置
        public Vector3 Position;
        // 缩放
        public Vector3 Scale;
        // 旋转
        public Quaternion Rotate;
       
		/// <summary>
		/// Direction the decoration was cast along, for example straight down or the negated
		/// surface normal.
		/// </summary>
		public Vector3 RaycastDirection;

        //装饰物障碍模型是否激活
        public bool isActive;

        public DecorationPlaceInfo(Vector3 pos, Vector3 scale, Quaternion rotate, Vector3 raycastDirection, bool active)
        {
            this.Position = pos;
            this.Scale = scale;
            this.Rotate = rotate;
            this.RaycastDirection = raycastDirection;
            this.isActive = active;
        }


        public DecorationPlaceInfo(DecorationPlaceInfo info)
        {
            this.Position = info.Position;
            this.Scale = info.Scale;
            this.Rotate = info.Rotate;
            this.RaycastDirection = info.RaycastDirection;
            this.isActive = info.isActive;
        }


     	//将ProcGen的Protob DectorationPlaceInfo转换成Decoration组件使用的DecorationPlaceInfo
        public DecorationPlaceInfo(DecPlaceInfo decPlaceInfo)
        {
            Position = decPlaceInfo.pos;
            Scale = decPlaceInfo.scale;
            Rotate = decPlaceInfo.roate;
            RaycastDirection = decPlaceInfo.raycastDirection;
            // DecPlaceInfo provides no active flag, so converted entries always start active.
            isActive = true;
        }

        //equal方法, 用于小数点的比较
        public bool Equals(DecorationPlaceInfo other)
        {
            // Compares only Position, Scale and Rotate, ignoring RaycastDirection and isActive.
            // Unity's == for Vector3 and Quaternion allows a small tolerance, so nearly equal
            // values count as equal.
            if (this.Position == other.Position &&
                this.Scale == other.Scale &&
                this.Rotate == other.Rotate)
                return true;
            else
                return false;
        }
    }
}
