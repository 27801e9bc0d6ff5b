/*
 * Holds a height map's normal data and handles its serialised form. CollectFileData gathers fresh
 * normal data and appends it to a shared ByteArrayWriter behind an int slot that is patched after
 * the payload is written. The control-map textures inside that data are converted to and from PNG
 * bytes. On the way out each becomes a zip entry named from its index and the control-map suffix.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using ProtoBuf;
using VoxelTerrainCore.Utils;

namespace VoxelTerrainCore
{
    class HeightMapFileData
    {
        static readonly string m_heightMapFileVersion = "1.0";
        public static readonly string m_heightMapEnd = "_heightMap.png";
        public static readonly string m_controlMapEnd = "_controlMap.png";

        public HeightMapNormalData normalData;

        public List<string> GetDependGuids()
        {
            if (normalData != null)
            {
                return normalData.GetDependGuids();
            }

            return null;
        }

        public ZipUtils.ZipEntryData GetControlMapTextureData(int index)
        {
            // normalData must already be set and the index must be within lstControlMapTexture.
            byte[] bt = normalData.heightMapInfo.lstControlMapTexture[index].EncodeToPNG();

            ByteArrayWriter builder = new ByteArrayWriter();
            builder.Append(bt, true);

            return new ZipUtils.ZipEntryData()
            {
                entryName = index + m_controlMapEnd,
                ms = builder.GetMemoryStream()
            };
        }

        public void CollectFileData(ByteArrayWriter byteArrayBuilder)
        {
            normalData = new HeightMapNormalData();
            normalData.CollectNormalData();

            // The stream is taken without reset, so the height-map block is appended after
            // whatever the builder already holds.
            BinaryWriter bw = new BinaryWriter(byteArrayBuilder.GetMemoryStreamWithoutReset());

            // This remembers where the placeholder int starts so it can be overwritten once the
            // payload size is known.
            int lenPos = (int) bw.Seek(0, SeekOrigin.Current);
            int lenLen = 0;
            bw.Write(lenLen);

            normalData.SerializeNormalData(ref bw);
            // write normalDataLenght
            lenLen = (int) bw.Seek(0, SeekOrigin.End);
            bw.Seek(lenPos, SeekOrigin.Begin); // go back to normalData's header position.

            bw.Write(lenLen);
            // Seeking back to the end means later writes to the builder append after the
            // height-map block instead of overwriting it.
            bw.Seek(0, SeekOrigin.End);
        }

        public void ReadControlMapTexture(int index, ByteArrayReader builder)
        {
            // A 0×0 texture is created because LoadImage resizes it to the decoded PNG's
            // dimensions.
            Texture2D texture = new Texture2D(0, 0);
            texture.LoadImage(builder.GetByteArray());

            normalData.heightMapInfo.lstControlMapTexture[index] = texture;
        }
    }
}
