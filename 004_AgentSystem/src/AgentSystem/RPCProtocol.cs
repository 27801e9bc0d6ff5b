/*
 * Encodes a remote call as a Lua-action flag, a length-prefixed function name and a counted list
 * of ValueProtocol parameters, and decodes it back. Parameters are written back to back with no
 * separators, so decoding relies on each ValueProtocol reporting its own totalSize to find where
 * the next one starts.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;

namespace AgentSystem
{
    public class RPCProtocol : IPerProcessProtocol
    {
        public bool isLuaAction = false;
        public int funcNameLength = 0;
        public byte[] funcName = new byte[0];
        public int agentId = 0;
        /// <summary>
        /// 函数参数
        /// </summary>
        public List<ValueProtocol> listParams = new List<ValueProtocol>();

        public byte[] ToBytes()
        {
            byte[] buffer;

            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter binaryWriter = new BinaryWriter(stream);

                // Layout: bool (1 byte), int name length, the name bytes when the length is
                // positive, int parameter count, then each parameter's bytes.
                binaryWriter.Write(isLuaAction);
                binaryWriter.Write(funcNameLength);
                if (funcNameLength > 0)
                {
                    binaryWriter.Write(funcName);
                }

                if (listParams is object)
                {
                    binaryWriter.Write(listParams.Count);
                    for (var i = 0; i < listParams.Count; i++)
                    {
                        var valueBuffer = listParams[i].ToBytes();
                        binaryWriter.Write(valueBuffer);
                    }
                }

                buffer = stream.ToArray();

                binaryWriter.Close();
            }

            return buffer;
        }

        public static RPCProtocol FromBytes(byte[] buffer)
        {
            var bufferSize = buffer.Length;
            RPCProtocol protocol = new RPCProtocol();

            using (MemoryStream stream = new MemoryStream(buffer))
            {
                BinaryReader binaryReader = new BinaryReader(stream);
                try
                {
                    protocol.isLuaAction = binaryReader.ReadBoolean();
                    protocol.funcNameLength = binaryReader.ReadInt32();
                    if (protocol.funcNameLength > 0)
                    {
                        if (protocol.funcNameLength > stream.Length - stream.Position)
                        {
                            throw new InvalidDataException("Function name length exceeds message size.");
                        }
                        protocol.funcName = binaryReader.ReadBytes(protocol.funcNameLength);
                    }
                    protocol.listParams = new List<ValueProtocol>();
                    int listParamsCount = binaryReader.ReadInt32();

                    // Offset of the first parameter, computed from the fixed header as 1 + 4 +
                    // name length + 4. For example, a 5-byte name gives begin = 14.
                    int begin = sizeof(bool) + sizeof(int) + protocol.funcNameLength + sizeof(int);

                    // Quick upper bound: every accepted parameter takes at least one byte (see the
                    // totalSize check below), so a count larger than the bytes after the header
                    // cannot be valid.
                    if (listParamsCount > bufferSize - begin)
                    {
                        throw new InvalidDataException("Parameter count exceeds message size.");
                    }

                    for (int i = 0; i < listParamsCount; i++)
                    {
                        if (begin >= bufferSize)
                        {
                            throw new InvalidDataException("Parameter data exceeds message size.");
                        }
                        var paValue = ValueProtocol.FromBytes(buffer, begin);
                        // A non-positive size would leave begin unchanged or move it backwards, so
                        // it is rejected; otherwise begin advances by totalSize to the next
                        // parameter.
                        if (paValue.totalSize <= 0)
                        {
                            throw new InvalidDataException("Invalid parameter size.");
                        }
                        protocol.listParams.Add(paValue);
                        begin += paValue.totalSize;
                    }

                }
                catch (Exception e)
                {
                    // Every failure, including these InvalidDataExceptions, is logged rather than
                    // rethrown. The caller gets back a partly filled protocol holding whatever was
                    // read before the error.
                    AgentSystem.printException("AgentChannel.FromBytes()-return RPCProtocol:{0}", e);
                }
                finally
                {
                    binaryReader.Close();
                }
            }

            return protocol;
        }
    }
}
