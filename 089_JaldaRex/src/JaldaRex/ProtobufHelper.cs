/*
 * Writes a message with protobuf-net into a memory stream and returns a copy of the written bytes.
 */
using System.IO;

namespace JaldaRex
{
    /// <summary>protobuf-net's bytes of a message.</summary>
    public static class ProtobufHelper
    {
        public static byte[] Serialize<T>(T message)
        {
            using (var ms = new MemoryStream())
            {
                ProtoBuf.Serializer.Serialize(ms, message);
                return ms.ToArray();
            }
        }
    }
}
