using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// A border shape that writes its own mesh and answers hit tests in RectTransform-local
    /// coordinates.
    /// </summary>
    public interface IBorder
    {
        /// <summary>
        /// 生成Mesh
        /// </summary>
        /// <param name="vh">VertexHelper结构变量</param>
        void Generate(VertexHelper vh);

        /// <summary>
        /// 射线相交检查
        /// </summary>
        /// <param name="local">相对于RectTransform的偏移位置</param>
        /// <returns>射线是否与UI绘画区域相交</returns>
        bool IsRaycast(UnityEngine.Vector2 local);
    }
}
