/*
 * Root protobuf record for a saved voxel map. It ties together map info, materials, block data for
 * each cell, decorations, lights and water. The constructor supplies defaults before protobuf-net
 * reads the stream. OnDeserialized then adjusts block data written in the old layout.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace VoxelTerrainCore
{
    [ProtoContract(SkipConstructor=false)]
    class SerialiableMap
    {
        public const string ZipEntryName = "VoxelMap";

        [ProtoMember(1)]
        public string Version;

        [ProtoMember(2)]
        public SerialiableMapInfo MapInfo;

        [ProtoMember(3)]
        public SerialiableMaterialInfo Materials;

        [ProtoMember(4)]
        public Dictionary<Vector3i, List<SerialiableBlockData>> dicBlockDatas;

        [ProtoMember(5)]
        public SerialiableDecorations decorations;

        [ProtoMember(6)]
        public SerialiableLight lights;

        [ProtoMember(7)]
        public SerialiableSimpleWater simpleWater;

        /// <summary>
        /// decorations isn't created here, so it stays null unless the data carries tag 5.
        /// </summary>
        public SerialiableMap()
        {
            Version = "0.1";
            MapInfo = new SerialiableMapInfo();
            Materials = new SerialiableMaterialInfo();
            dicBlockDatas = new Dictionary<Vector3i, List<SerialiableBlockData>>();
            lights = new SerialiableLight();
            simpleWater = new SerialiableSimpleWater();
        }

        /// <summary>
        /// Old data is recognised when the texture table is missing or has fewer than 4 entries,
        /// and some cell's first block has more than 4 blend factors. In that case every block's
        /// factors are cut to their first 4 bytes, e.g. {a,b,c,d,e,f,g,h} becomes {a,b,c,d}. Each
        /// cell's list needs at least one entry for the check.
        /// </summary>
        [ProtoAfterDeserialization]
        public void OnDeserialized()
        {
            bool isOldDataVer=false;

            // Compate <MaterialInfo>
            if(Materials.dicIndexTextureInfo == null || Materials.dicIndexTextureInfo.Count< 4)
            {
                foreach(var item in dicBlockDatas)
                {
                    if(item.Value[0].BlendFactors.Length>4)
                    {
                        isOldDataVer=true;
                        break;
                    }
                }

                if(isOldDataVer==true)
                {
                    foreach(var item in dicBlockDatas)
                    {
                        for(int i=0;i<dicBlockDatas[item.Key].Count;++i)
                        {
                            byte[] newdatas=new byte[4];
                            for(int j=0;j<newdatas.Length;++j)
                            {
                                newdatas[j]=dicBlockDatas[item.Key][i].BlendFactors[j]; 
                            }

                            dicBlockDatas[item.Key][i].BlendFactors = newdatas;
                        }
                    }
                }
            }
        }
    }
}
