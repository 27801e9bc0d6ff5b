using System;
using System.IO;
using UnityEngine;

namespace TerrainEditPlugin.AutoCreateTerrain
{
    /// <summary>
    /// 高度图读取工具
    /// </summary>
    public class HeightMapUtils
    {
        /// <summary>
        /// Get map elevation data from RAW (wild height).
        /// Unity terrain only support : 513 x 513 resolution RAW, 16bit LE (Intel byte order), 16 bit unsigned 
        /// </summary>
        /// <param name="path"></param>
        /// <param name="minElevation"></param>
        /// <param name="maxElevation"></param>
        /// <returns></returns>
        public static float[,] ImportRaw(string path, ref float minElevation, ref float maxElevation)
        {
            float[,] elevationData;
            using (FileStream fileStream = new FileInfo(path).Open(FileMode.Open, FileAccess.Read))
            {
                // Width is taken from file length assuming a square of 16-bit samples; extra bytes
                // past width*width*2 are ignored, and a 513x513 file is 526338 bytes.
                int mapWidth = (int)Mathf.Sqrt(fileStream.Length / 2);
                byte[] rawData = new byte[mapWidth * mapWidth * 2];
                fileStream.Read(rawData, 0, rawData.Length);

                elevationData = new float[mapWidth, mapWidth];

                int byteIndex = 0;
                // Rows are read from the top of the grid down, so the first row in the file
                // becomes y = mapWidth - 1.
                for (int y = mapWidth - 1; y >= 0; y--)
                {
                    for (int x = 0; x < mapWidth; x++)
                    {
                        //将图像中灰度的信息转到elevationData中，本代码中会转化到-100m到9000m之间
                        elevationData[x, y] = Mathf.Lerp(-100, 9000, BitConverter.ToUInt16(rawData, byteIndex) / 65535f);
                        // min and max are ref inputs and only narrow from the values passed in, so
                        // callers must seed them (for example with float.MaxValue and
                        // float.MinValue).
                        minElevation = Mathf.Min(elevationData[x, y], minElevation);
                        maxElevation = Mathf.Max(elevationData[x, y], maxElevation);
                        byteIndex += 2;
                    }
                }
            }

            return elevationData;
        }

        /// <summary>
        /// Get map elevation data from RAW (wild height).
        /// Unity terrain only support : 513 x 513 resolution RAW, 16bit LE (Intel byte order), 16 bit unsigned 
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="minElevation"></param>
        /// <param name="maxElevation"></param>
        /// <returns></returns>
        public static float[,] ImportRaw(byte[] bytes, ref float minElevation, ref float maxElevation)
        {
            // Same layout as the file overload; bytes past width*width*2 are ignored.
            int mapWidth = (int)Mathf.Sqrt(bytes.Length / 2);
            float[,] elevationData = new float[mapWidth, mapWidth];

            int byteIndex = 0;
            for (int y = mapWidth - 1; y >= 0; y--)
            {
                for (int x = 0; x < mapWidth; x++)
                {
                    //将图像中灰度的信息转到elevationData中，本代码中会转化到-100m到9000m之间
                    elevationData[x, y] = Mathf.Lerp(-100, 9000, BitConverter.ToUInt16(bytes, byteIndex) / 65535f);
                    minElevation = Mathf.Min(elevationData[x, y], minElevation);
                    maxElevation = Mathf.Max(elevationData[x, y], maxElevation);
                    byteIndex += 2;
                }
            }
            return elevationData;
        }

        /// <summary>
        /// Get map elevation data from R16 (wild height). You must set the middle height definition of your map
        /// </summary>
        /// <param name="path"></param>
        /// <param name="minElevation"></param>
        /// <param name="maxElevation"></param>
        /// <param name="elevationUpperBound"></param>
        /// <returns></returns>
        public static float[,] ImportR16(string path, ref float minElevation, ref float maxElevation, float elevationUpperBound = 128)
        {
            return ImportR16(new FileInfo(path), ref minElevation, ref maxElevation, elevationUpperBound);
        }

        public static float[,] ImportR16(FileInfo fileInfo, ref float minElevation, ref float maxElevation, float elevationUpperBound = 128)
        {
            float[,] elevationData;
            using (FileStream fileStream = fileInfo.Open(FileMode.Open, FileAccess.Read))
            {
                int mapWidth = (int)Mathf.Sqrt(fileStream.Length / 2);
                byte[] rawData = new byte[mapWidth * mapWidth * 2];
                fileStream.Read(rawData, 0, rawData.Length);

                elevationData = new float[mapWidth, mapWidth];

                int byteIndex = 0;
                for (int y = mapWidth - 1; y >= 0; y--)
                {
                    for (int x = 0; x < mapWidth; x++)
                    {
                        // Scaled linearly to [0, elevationUpperBound]: with the default 128,
                        // sample 65535 gives 128 and 32768 about 64.
                        elevationData[x, y] = (elevationUpperBound * BitConverter.ToUInt16(rawData, byteIndex) / 65535f);
                        minElevation = Mathf.Min(elevationData[x, y], minElevation);
                        maxElevation = Mathf.Max(elevationData[x, y], maxElevation);
                        byteIndex += 2;
                    }
                }
            }

            return elevationData;
        }

        /// <summary>
        /// Get map elevation data from R32 (wild height). You must set the middle height definition of your map
        /// </summary>
        /// <param name="path"></param>
        /// <param name="minElevation"></param>
        /// <param name="maxElevation"></param>
        /// <param name="elevationUpperBound"></param>
        /// <returns></returns>
        public static float[,] ImportR32(string path, ref float minElevation, ref float maxElevation, float elevationUpperBound = 128)
        {
            float[,] elevationData;
            using (FileStream fileStream = new FileInfo(path).Open(FileMode.Open, FileAccess.Read))
            {
                // Four bytes per sample; width comes from file length / 4.
                int mapWidth = (int)Mathf.Sqrt(fileStream.Length / 4);
                byte[] rawData = new byte[mapWidth * mapWidth * 4];
                fileStream.Read(rawData, 0, rawData.Length);

                elevationData = new float[mapWidth, mapWidth];

                int byteIndex = 0;
                for (int y = mapWidth - 1; y >= 0; y--)
                {
                    for (int x = 0; x < mapWidth; x++)
                    {
                        // Each 32-bit float sample is multiplied by elevationUpperBound, with no
                        // offset, so negative samples stay negative.
                        elevationData[x, y] = (elevationUpperBound * BitConverter.ToSingle(rawData, byteIndex));
                        minElevation = Mathf.Min(elevationData[x, y], minElevation);
                        maxElevation = Mathf.Max(elevationData[x, y], maxElevation);
                        byteIndex += 4;
                    }
                }
            }

            return elevationData;
        }

    }
}
