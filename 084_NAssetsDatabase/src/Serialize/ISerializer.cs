namespace NAssetsDatabase.Serialize
{
    /// <summary>
    /// Interface for serilization
    /// </summary>
    public interface ISerializer
    {
        /// <summary>
        /// Turns the object into text; Deserialize reads that text back.
        /// </summary>
        string Serialize(object obj);

        T Deserialize<T>(string text);
    }
}
