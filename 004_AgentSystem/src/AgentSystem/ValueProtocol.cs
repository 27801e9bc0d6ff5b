using System;
using System.IO;
using System.Text;

namespace AgentSystem
{
    /// <summary>
    /// One value of a remote call (RPCProtocol's parameters). Layout: the type byte, int32 valueLength, then the
    /// value bytes (little-endian): nil none, bool one byte, integer int64, number double, string UTF-8.
    /// Values of other types (functions, tables, objects) cannot cross the link and go as nil.
    /// </summary>
    public class ValueProtocol : IPerProcessProtocol
    {
        public const byte TYPE_NIL = 0;
        public const byte TYPE_BOOL = 1;
        public const byte TYPE_INTEGER = 2;
        public const byte TYPE_NUMBER = 3;
        public const byte TYPE_STRING = 4;

        public byte type = TYPE_NIL;
        public int valueLength = 0;
        public byte[] value = new byte[0];

        /// <summary>Bytes this value takes in a message: the type byte, the length and the value.</summary>
        public int totalSize
        {
            get { return sizeof(byte) + sizeof(int) + Math.Max(valueLength, 0); }
        }

        public static ValueProtocol FromObject(object obj)
        {
            var protocol = new ValueProtocol();
            if (obj is bool)
            {
                protocol.type = TYPE_BOOL;
                protocol.value = new[] { (byte)((bool)obj ? 1 : 0) };
            }
            else if (obj is int || obj is long || obj is short || obj is byte || obj is uint || obj is sbyte || obj is ushort)
            {
                protocol.type = TYPE_INTEGER;
                protocol.value = BitConverter.GetBytes(Convert.ToInt64(obj));
            }
            else if (obj is float || obj is double || obj is decimal)
            {
                protocol.type = TYPE_NUMBER;
                protocol.value = BitConverter.GetBytes(Convert.ToDouble(obj));
            }
            else if (obj is string || obj is Enum)
            {
                protocol.type = obj is Enum ? TYPE_INTEGER : TYPE_STRING;
                protocol.value = obj is Enum ? BitConverter.GetBytes(Convert.ToInt64(obj)) : Encoding.UTF8.GetBytes((string)obj);
            }
            protocol.valueLength = protocol.value.Length;
            return protocol;
        }

        public object ToObject()
        {
            switch (type)
            {
                case TYPE_BOOL: return value[0] != 0;
                case TYPE_INTEGER: return BitConverter.ToInt64(value, 0);
                case TYPE_NUMBER: return BitConverter.ToDouble(value, 0);
                case TYPE_STRING: return Encoding.UTF8.GetString(value);
                default: return null;
            }
        }

        public byte[] ToBytes()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(type);
                writer.Write(valueLength);
                if (valueLength > 0)
                    writer.Write(value, 0, valueLength);
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Reads the value starting at begin. A length past the buffer's end throws InvalidDataException.
        /// </summary>
        public static ValueProtocol FromBytes(byte[] buffer, int begin)
        {
            var protocol = new ValueProtocol();
            using (MemoryStream stream = new MemoryStream(buffer, begin, buffer.Length - begin))
            {
                BinaryReader reader = new BinaryReader(stream);
                protocol.type = reader.ReadByte();
                protocol.valueLength = reader.ReadInt32();
                if (protocol.valueLength > 0)
                {
                    if (protocol.valueLength > stream.Length - stream.Position)
                        throw new InvalidDataException("Value length exceeds message size.");
                    protocol.value = reader.ReadBytes(protocol.valueLength);
                }
            }
            return protocol;
        }
    }
}
