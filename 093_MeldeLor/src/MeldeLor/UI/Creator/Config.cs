namespace MeldeLor.UI
{
    /// <summary>
    /// Settings a factory shares among the creators it makes (one instance a factory).
    /// </summary>
    public interface IConfig
    {
    }

    public class Config : IConfig
    {
    }
}
