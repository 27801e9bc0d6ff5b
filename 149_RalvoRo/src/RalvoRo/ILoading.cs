using UnityEngine;

namespace RalvoRo
{
    /// <summary>
    /// 定义Loading界面类接口
    /// </summary>
    public interface ILoading
    {
        #region Method

        /// <summary>
        /// 淡入显示
        /// </summary>
        void FadeIn();

        /// <summary>
        /// 判断是否在淡入
        /// </summary>
        /// <returns></returns>
        bool IsFadingIn();

        /// <summary>
        /// 加载实验室现场
        /// </summary>
        void Load();

        /// <summary>
        /// 判断是否在加载
        /// </summary>
        /// <returns></returns>
        bool IsLoading();

        /// <summary>
        /// 淡出界面
        /// </summary>
        void FadeOut();

        /// <summary>
        /// 判断是否在淡出
        /// </summary>
        /// <returns></returns>
        bool IsFadingOut();

        /// <summary>
        /// 删除对象
        /// </summary>
        void TryDestroy();

        /// <summary>
        /// 设置异步加载
        /// </summary>
        /// <param name="async"></param>
        void SetAsyncLoading(AsyncOperation async);

        #endregion Method
    }
}
