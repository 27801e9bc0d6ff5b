/*
 * Unity component that exits the WeatherProvider's last weather on destroy, unless its hidden
 * serialized flag, true by default, is set false.
 */
using UnityEngine;

namespace WeatherModule
{
    /// <summary>
    /// 天气销毁自动清理天气数据
    /// </summary>
    public class WeatherDestoryCheck : MonoBehaviour
    {
        [HideInInspector] [SerializeField] internal bool isExitLastWeatherOnDestory = true;

        public void OnDestroy()
        {
            if (isExitLastWeatherOnDestory)
                WeatherProvider.instance.ExitLastWeather();
        }
    }
}
