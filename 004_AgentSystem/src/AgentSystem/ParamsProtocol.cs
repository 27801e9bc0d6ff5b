/*
 * Serializes one parameter record with BinaryWriter as an int, a byte, an int and then the value
 * bytes. FromBytes reads from the buffer start: a type byte, an int length and that many value
 * bytes.
 */
using System.IO;

namespace AgentSystem
{
    public class ParamsProtocol
    {
        public int paramsLength;
        public byte type;
        public byte[] value = new byte[0];
        public int valueLength;

        /// <summary>
        /// With a 3-byte value and valueLength 3, the output is 4 + 1 + 4 + 3 = 12 bytes.
        /// </summary>
        public byte[] ToBytes()
        {
            byte[] bytes = null;
            using (MemoryStream steam = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(steam);
                writer.Write(paramsLength);
                writer.Write(type);
                writer.Write(valueLength);
                // When valueLength is zero or negative, no value bytes are written, even if value
                // holds data.
                if (valueLength > 0)
                    writer.Write(value);

                bytes = steam.ToArray();
                writer.Close();
            }
            return bytes;
        }

        public static ParamsProtocol FromBytes(byte[] buffer)
        {
            ParamsProtocol val = new ParamsProtocol();
            using (MemoryStream steam = new MemoryStream(buffer))
            {
                BinaryReader reader = new BinaryReader(steam);

                val.type = reader.ReadByte();
                val.valueLength = reader.ReadInt32();
                // If the length is zero or negative, value keeps its empty initial array rather
                // than becoming null.
                if (val.valueLength > 0)
                    val.value = reader.ReadBytes(val.valueLength);

                reader.Close();
            }

            return val;
        }
    }
}
