/*
 * Implements ISerializer without declaring any members of its own.
 */
using Common.File.Serializer;
using JsonMap.Converter;
using LitJson;


namespace UIEditor
{
    public class LitJsonSerializer : ISerializer
    {
    }
}
