/*
 * Serializes a control message to a flat little-endian byte layout and parses it back: channel
 * index, owner id, then two length-prefixed byte names (class name, then global name). ToBytes and
 * FromBytes must keep the same field order, because neither side writes field tags or a total
 * length.
 */
using System.IO;
using UnityEngine;

namespace AgentSystem
{
    public class ControlProtocol : IPerProcessProtocol
    {
        public int channelIndex = 0;

        public int ownerId = 0;

        public int agentClassNameLen = 0;

        public byte[] agentClassName = new byte[0];

        public int agentGlobalNameLen = 0;

        public byte[] agentGlobalName = new byte[0];
        /// <summary>
        /// Each length is written before its bytes, and the bytes are written only when the length
        /// is positive. The whole array is written, so the length field must equal the array's
        /// Length. Otherwise FromBytes misaligns: a length of 3 with a 5-byte array leaves two
        /// extra bytes that are then read as the next length.
        /// </summary>
        public byte[] ToBytes()
        {
            byte[] buffer;

            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter binary = new BinaryWriter(stream);
                binary.Write(channelIndex);
                binary.Write(ownerId);

                binary.Write(agentClassNameLen);
                if (agentClassNameLen > 0)
                    binary.Write(agentClassName);

                binary.Write(agentGlobalNameLen);
                if (agentGlobalNameLen > 0)
                    binary.Write(agentGlobalName);

                buffer = stream.ToArray();
                binary.Close();
            }

            return buffer;
        }

        public static ControlProtocol FromBytes(byte[] buffer)
        {
            var size = buffer.Length;
            ControlProtocol protocol = new ControlProtocol();

            using (MemoryStream stream = new MemoryStream(buffer))
            {
                BinaryReader binary = new BinaryReader(stream);
                protocol.channelIndex = binary.ReadInt32();
                protocol.ownerId = binary.ReadInt32();

                protocol.agentClassNameLen = binary.ReadInt32();
                if (protocol.agentClassNameLen > 0)
                {
                    // Rejects a length larger than the bytes left (for example 10 with 6
                    // remaining) instead of letting ReadBytes return a short array. A zero or
                    // negative length skips the read and keeps the empty default.
                    if (protocol.agentClassNameLen > stream.Length - stream.Position)
                        throw new InvalidDataException("Agent class name length exceeds message size.");
                    protocol.agentClassName = binary.ReadBytes(protocol.agentClassNameLen);
                }

                protocol.agentGlobalNameLen = binary.ReadInt32();
                if (protocol.agentGlobalNameLen > 0)
                {
                    if (protocol.agentGlobalNameLen > stream.Length - stream.Position)
                        throw new InvalidDataException("Agent global name length exceeds message size.");
                    protocol.agentGlobalName = binary.ReadBytes(protocol.agentGlobalNameLen);
                }

                binary.Close();
            }

            return protocol;
        }
    }
}
