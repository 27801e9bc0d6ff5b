/*
 * Parses a table message in order: an int byte count, that many payload bytes, an int type count,
 * then that many int type codes stored in a fixed-size array.
 */
using System.IO;

namespace AgentSystem
{
    class STableProtocol
    {
        public const int ARGS_TYPE_SIZE = 2048;
        public int index;
        public byte[] buffer;
        public int typeCount;
        /// <summary>
        /// Slots past typeCount stay zero, so readers must bound loops by typeCount.
        /// </summary>
        public int[] types = new int[ARGS_TYPE_SIZE];

        public static STableProtocol ReadFromByte(byte[] buffer)
        {
            STableProtocol protocol = new STableProtocol();

            using (MemoryStream steam = new MemoryStream(buffer))
            {
                BinaryReader reader = new BinaryReader(steam);

                protocol.index = reader.ReadInt32();
                // BinaryReader.ReadBytes returns fewer bytes than requested if the stream ends
                // early.
                protocol.buffer = reader.ReadBytes(protocol.index);
                protocol.typeCount = reader.ReadInt32();
                // The check runs before the loop so a count of -1 or 2049 throws instead of
                // writing outside the 2048-slot array.
                if (protocol.typeCount < 0 || protocol.typeCount > protocol.types.Length)
                    throw new InvalidDataException("Type count out of range: " + protocol.typeCount);
                for (int i = 0; i < protocol.typeCount; i++)
                    protocol.types[i] = reader.ReadInt32();

                reader.Close();
            }

            return protocol;
        }
    }
}
