/*
 * Exposes cursor management through ICursorMgr by forwarding every call to the shared
 * CursorUtility.Instance, which holds all cursor state, so every instance of this class reads and
 * changes the same cursors. Callers identify cursors by string name. CursorUtility looks up
 * registration, priority, active state, PC and VR appearance and change notification by that name.
 * The class keeps no fields and adds no checks of its own, so null names, unknown names and
 * duplicate registrations behave exactly as CursorUtility handles them.
 */
namespace ASEInteractive
{
    using Autofac;
    using SRInputInteractiveLib;
    using System;
    using UnityEngine;
    [RegisterAttribute(Singleton = true)]
    public class CursorManager : ICursorMgr
    {
        /// <summary>
        /// 增加光标类型
        /// </summary>
        /// <param name="name">光标名称</param>
        /// <param name="texPath">PC端光标图片路径</param>
        /// <param name="hotspot">PC端光标图片的偏移量</param>
        /// <param name="leftModel">VR端左手光标模型路径</param>
        /// <param name="rightModel">VR端右手光标模型路径</param>
        /// <param name="offset">VR端光标的偏移量</param>
        /// <param name="level">光标的优先级</param>
        public void AddCursor(string name, string texPath, Vector2 hotspot, string leftModel, string rightModel, Vector3 offset, uint level)
        {
            VRInfo vrInfo = new VRInfo(leftModel, rightModel, offset);
            PCInfo pCInfo = new PCInfo(texPath, hotspot);
            // The VR model data, the PC texture data and the priority level are bundled into one
            // CursorInfo, so each registration through this method carries both a PC and a VR
            // description.
            CursorInfo cursorInfo = new CursorInfo(vrInfo, pCInfo, level);
            CursorUtility.Instance.AddCursor(name, cursorInfo);
        }

        /// <summary>
        /// 获取当前光标名称
        /// </summary>
        /// <param name="type">硬件类型(PC:0,VR:1,ALL:2)</param>
        /// <returns>当前光标名称</returns>
        public string currentCursor(int type = 0)
        {
            return CursorUtility.Instance.currentCursor(type);
        }

        /// <summary>
        /// 停用光标
        /// </summary>
        /// <param name="name">光标名称</param>
        public void DisactiveCursor(string name)
        {
            // The second argument is fixed at 0 here, so callers of this wrapper cannot pass any
            // other value for it.
            CursorUtility.Instance.DisactiveCursor(name, 0);
        }

        public int GetCount()
        {
            return CursorUtility.Instance.GetCount();
        }

        /// <summary>
        /// 获取光标信息
        /// </summary>
        public CursorInfo GetCursorInfo(string name)
        {
            return CursorUtility.Instance.GetCursorInfo(name);
        }

        /// <summary>
        /// 获取光标优先级
        /// </summary>
        public int GetCursorLevel(string name)
        {
            return CursorUtility.Instance.GetCursorLevel(name);
        }

        /// <summary>
        /// 设置光标优先级
        /// </summary>
        public void SetCursorLevel(string name, uint nLevel)
        {
            CursorUtility.Instance.SetCursorLevel(name, nLevel);
        }

        /// <summary>
        /// 初始化光标，传入的是光标配置文件的路径
        /// </summary>
        public void Init(string cursorConfigPath)
        {
            CursorUtility.Instance.InitData(cursorConfigPath);
        }

        /// <summary>
        /// 改变光标触发的回调，主要是在当前光标发生改变时触发
        /// </summary>
        public void OnChangeAction(Action<string, string> action)
        {
            CursorUtility.Instance.OnChangeAction(action);
        }

        /// <summary>
        /// 针对多手柄可能存在某类型光标的情况，增加了光标类型属性
        /// </summary>
        public void RemoveCursor(string name, int type = 0)
        {
            CursorUtility.Instance.RemoveCursor(name, type);
        }

        /// <summary>
        /// 将当前激活状态光标更换为指定光标
        /// </summary>
        public void SetActiveCursor(string name)
        {
            // As in DisactiveCursor, the second argument is fixed at 0.
            CursorUtility.Instance.SetActiveCursor(name, 0);
        }

        /// <summary>
        /// 设置PC端光标信息
        /// </summary>
        public void SetPCCursorInfo(string name, string texPath, Vector2 hotspot)
        {
            // Only the PC description is replaced, with a fresh PCInfo built from the texture path
            // and hotspot.
            CursorUtility.Instance.SetPCCursorInfo(name, new PCInfo(texPath, hotspot));
        }

        /// <summary>
        /// 设置VR端光标信息
        /// </summary>
        public void SetVRCursorInfo(string name, string leftModel, string rightmodel, Vector3 offset)
        {
            // Builds a fresh VRInfo in the same way and hands it over for the named cursor.
            CursorUtility.Instance.SetVRCursorInfo(name, new VRInfo(leftModel, rightmodel, offset));
        }
    }
}
