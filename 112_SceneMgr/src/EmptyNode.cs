/*
 * A scene node with no resource behind it: loading creates a bare GameObject at once, named
 * "Empty" only in Control mode, and synchronously reports full progress and success. It has no
 * dependent resources.
 */
using System.Collections.Generic;

namespace SceneMgr
{
    class EmptyNode : SceneNode
    {
        public EmptyNode(SceneNodeType type)
            : base(type)
        {

        }

        /// <summary>
        /// 获取依赖资源
        /// </summary>
        /// <returns>依赖资源</returns>
        public override List<string> GetDependResourceIDs()
        {
            return new List<string>();
        }

        /// <summary>
        /// 加载
        /// </summary>
        protected override void ProtectedLoad(object data = null)
        {
            RealObject = new UnityEngine.GameObject();

            if( mode == LoadMode.Control)
            {
                RealObject.name = "Empty";
            }

            Progress = 1;
            IsSuccess = true;
        }
    }
}
