/*
 * Marks a GameObject as the object of a SceneNode; SceneUtil finds this tag by walking up the
 * hierarchy. The node is held through a WeakReference, so the tag never keeps it alive, and the
 * getter returns null once the node is collected or if it was never set.
 */
using System;
using UnityEngine;

namespace GUISceneManager
{
    class SceneNodeTagComponent : MonoBehaviour
    {
        WeakReference sceneNode = null;
        public SceneNode SceneNode
        {
            get
            {
                return SceneUtil.GetSceneNode(sceneNode);
            }
            set
            {
                sceneNode = new WeakReference(value);
            }
        }

        /// <summary>
        /// 这个变量的目的是区分被代码安全的Destory和暗着引擎的限制，物体的GameObject在OnDestory的时候仍然被引用
        /// 解决这个隐患时发现对于OnDestory是否安全的判断在SceneNodeTagComponent这个MonoBehaviour脚本此时还不能判断
        /// 所以解决方式暂时为，所有被代码主动销毁的物体会以这个方法来销毁
        /// </summary>
        bool IsDeletedSafely = false;
        public void DestroySafely()
        {
            IsDeletedSafely = true;
            Destroy(gameObject);
        }

        void OnDestroy()
        {
        }

        void OnApplicationQuit()
        {
            IsDeletedSafely = true;
        }
    }
}
