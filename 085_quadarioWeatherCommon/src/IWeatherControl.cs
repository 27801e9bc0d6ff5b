using System;

namespace quadario.Weather.Common
{
    /// <summary>
    /// The control a weather builder hands back when it has opened: the type of data it takes, and
    /// the whole setting read out or applied as one object.
    /// </summary>
    public interface IWeatherControl
    {
        Type dataType { get; }

        object GetData();

        void UpdateData(object data);
    }

    /// <summary>
    /// The same control typed by its data class (StaticSkyboxData, WeatherSystemData).
    /// </summary>
    public interface IWeatherControl<T> : IWeatherControl
    {
        new T GetData();

        void UpdateData(T data);
    }
}
