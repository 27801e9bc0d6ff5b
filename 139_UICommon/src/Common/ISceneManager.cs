using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Common
{
    /// <summary>
    ///     组件节点根节点
    /// </summary>
    public interface ISceneManager
    {
        /// <summary>
        ///     创建SceneNode
        /// </summary>
        /// <param name="buildParam">控件创建参数</param>
        /// <param name="createFinished">控件创建完成回调方法，后台创建3d控件时，可能会耗费较多时间，可使用回调函数实现创建完成功能</param>
        /// <returns>SceneNode的guid</returns>
        string CreateSceneNode(string buildParam, Action<GameObject, string> createFinished);

        /// <summary>
        ///     根据guid查找克隆体GameObject对象
        /// </summary>
        /// <param name="parent">根节点</param>
        /// <param name="childGuid">目标guid</param>
        /// <returns>出错时返回null</returns>
        GameObject FindSceneNode(GameObject parent, string childGuid);

        /// <summary>
        ///     获取控件的guid
        /// </summary>
        /// <param name="gameObject">克隆体</param>
        /// <returns></returns>
        string GetGuid(GameObject gameObject);

        /// <summary>
        ///     修改宿主节点显示顺序，Hierarchy树要有联动
        /// </summary>
        /// <param name="go">克隆体节点</param>
        /// <param name="index">显示顺序</param>
        void SetGameObjectOrder(GameObject go, int index);

        /// <summary>
        ///     查找相机
        /// </summary>
        /// <param name="guid">guid</param>
        /// <returns></returns>
        Camera FindCamera(string guid);

        /// <summary>
        ///     删除节点及其子控件
        /// </summary>
        /// <param name="gameObject"></param>
        void RemoveSceneNode(GameObject gameObject);

        /// <summary>
        /// 判断控件是否已经属于一个嵌套的控件，即这个控件属于一个3dp的子控件
        /// </summary>
        /// <param name="gameObject"></param>
        /// <returns></returns>
        bool IsBelongToNested3dp(GameObject gameObject);

        /// <summary>
        /// 设置父子节点
        /// </summary>
        /// <param name="parent">父</param>
        /// <param name="child">子</param>
        /// <param name="worldPositionStays">如果为true，则保持世界坐标系坐标，方向不变，反之不操作</param>
        void SetHierarchy(GameObject parent, GameObject child, bool worldPositionStays = true);

        /// <summary>
        ///     通知层级父子节点改变
        /// </summary>
        /// <param name="parent">父</param>
        /// <param name="child">子</param>
        void HierarchyChanged(GameObject parent, GameObject child);

        /// <summary>
        ///     控件克隆体删除事件
        /// </summary>
        event SceneNodeDeletedEventHandle SceneNodeDeleteEvent;

        /// <summary>
        ///     节点层级改变
        /// </summary>
        event HierarchyChangedEventHandle HierarchyChangedEvent;

        /// <summary>
        ///     stage相机
        /// </summary>
        Camera EditorCamera { get; set; }
    }
}
