/*
 * Declares object-to-text serialization, typed deserialization and filling an existing object from
 * text.
 */
namespace UIEditor
{
    public interface ISerializer
    {
        string Serialize(object obj);

        T Deserialize<T>(string text);

        void Populate(string text, object obj);
    }
}
