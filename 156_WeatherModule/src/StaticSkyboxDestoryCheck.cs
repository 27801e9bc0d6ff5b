/*
 * Unity component that always tells the shared WeatherProvider to exit its last weather when its
 * object is destroyed.
 */
using System;
using UnityEngine;

namespace WeatherModule
{
    /// <summary>
    /// 天气销毁自动清理天气数据
    /// </summary>
    [Obsolete("请只使用WeatherDestoryCheck")]
    public class StaticSkyboxDestoryCheck : MonoBehaviour
    {
        public void OnDestroy()
        {
            WeatherProvider.instance.ExitLastWeather();
        }
    }
}
