/*
 * Registers the Video module with the modularity framework, which loads it eagerly because
 * OnDemand is false. Initialization only logs.
 */
using Tomato.Modularity;
using UnityEngine;

namespace VideoControl.Module
{
    /// <summary>
    /// 视音频模块
    /// </summary>
    [Module(ModuleName = "Video", OnDemand = false)]
    internal class VideoModule : IModule
    {
        /// <summary>
        /// 模块初始化
        /// </summary>
        /// <param name="parameter"></param>
        public void Initialize(object parameter)
        {
            Debug.Log("Module <Video> Initialize");
        }
    }
}
