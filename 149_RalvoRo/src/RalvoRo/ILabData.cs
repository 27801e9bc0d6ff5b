/*
 * Interface pairing current and previous version strings with conversion from older data.
 */
namespace RalvoRo
{
    /// <summary>
    /// 存储数据：LabDataVersion
    /// </summary>
    public interface ILabData
    {
        string Version { get; }

        string PreVersion { get; }

        void ConvertFromPreversion(ILabData LabData);
    }
}
