using UnityEngine;
using System.Collections.Generic;
using System;

namespace EBookViewPlugin
{
    /// <summary>
    /// Common surface for single and double page books; flips move one paper, or two pages in a
    /// double book.
    /// </summary>
    public interface IBookView
    {
        /// <summary>
        /// 获取书本根节点
        /// </summary>
        /// <returns>书本根节点</returns>
        GameObject GetBookViwRoot();

        /// <summary>
        /// 获取当前视口对象
        /// </summary>
        /// <returns>当前视口对象列表</returns>
        List<GameObject> GetCurViewRoot();

        /// <summary>
        /// 获取翻页后的视口对象
        /// </summary>
        /// <param name="changeNum">页码差</param>
        /// <returns>翻页后视口列表</returns>
        List<GameObject> GetViewRoot(int changeNum);
        /// <summary>
        /// 设置内容偏移
        /// </summary>
        /// <param name="top">上边距</param>
        /// <param name="bottom">下边距</param>
        /// <param name="left">左边距</param>
        /// <param name="right">右边距</param>
        void SetPageOffset(float top, float bottom, float left, float right);
        /// <summary>
        ///  设置适应方式
        /// </summary>
        void SetBookMatchMode(BookMatchMode bookMatchMode,float width,float height,Vector3 pos);
        /// <summary>
        /// 获取书本类型
        /// </summary>
        /// <returns>书本类型</returns>
        EBookViewType GetBookViewType();

        /// <summary>
        /// 设置视口显示内容
        /// </summary>
        /// <typeparam name="T">显示视口类型</typeparam>
        /// <param name="data">显示内容</param>
        /// <param name="showIndex">显示视口</param>
        void SetShowData<T>(List<T>data,int showIndex);
        /// <summary>
        /// 上翻一页，如果是双页书则上翻两页
        /// </summary>
        /// <returns>返回上翻是否成功</returns>
        bool PrePaper();

        /// <summary>
        /// 下翻一页，如果是双页书则下翻两页
        /// </summary>
        /// <returns>返回下翻是否成功</returns>
        bool NextPaper();

        /// <summary>
        /// 注册翻页动作，在翻页开始前触发
        /// </summary>
        /// <param name="onBeforeFilp">-1为上翻页，1为下翻页</param>
        void RegisterBeforeFilpActon(Action<int> onBeforeFilp);

        /// <summary>
        /// 移除翻页动作，在翻页开始前触发
        /// </summary>
        /// <param name="onBeforeFilp">-1为上翻页，1为下翻页</param>
        void RemoveBeforeFilpActon(Action<int> onBeforeFilp);

        /// <summary>
        /// 注册翻页动作，在翻页结束后触发
        /// </summary>
        /// <param name="onAfterFilp">-1为上翻页，1为下翻页</param>
        void RegisterAfterFilpActon(Action<int> onAfterFilp);

        /// <summary>
        /// 移除翻页动作，在翻页结束后触发
        /// </summary>
        /// <param name="onAfterFilp">-1为上翻页，1为下翻页</param>
        void RemoveAfterFilpActon(Action<int> onAfterFilp);
        /// <summary>
        /// 销毁书本及相关内容
        /// </summary>
        void Destroy();

        /// <summary>
        /// Turns the page-turn effect on or off.
        /// </summary>
        void ShowTurnEffect(bool isShow);
    }
}
