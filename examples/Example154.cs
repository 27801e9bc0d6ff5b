using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using VoxelTerrainCore;

namespace Examples
{
    // 154's voxel terrain, as a terrain editor uses it (TerrainMgr, ActionDataVoxel):
    //   mono out/Examples.exe 154 [FOLDER]
    // makes a 32x32 voxel map (ground at block 8), builds a hill at (16, 8, 16) and digs a pit at (8, 7, 8), printing the
    // ground height and the meshed chunks after each edit; with FOLDER, saves the map there (.NewVoxelTerra and its config).
    //   mono out/Examples.exe 154 list CATEGORY [PAGESIZE]
    // browses the category's released resources on the resource platform (ResTransferConfig.json's hosts) page by page
    // through the terrain's cloud loader (DownLoadResourceFromNDR.LoadResourceDataByCategoryCoverage), printing each page.
    public static class Example154
    {
        static int List(string category, int pageSize)
        {
            var ndr = AssetBundleLoader.Instance.GetDownLoadResource();
            bool next = true;
            for (int offset = 0; next; offset += pageSize)
            {
                List<ResourceData> page = null;
                ndr.LoadResourceDataByCategoryCoverage(category, null, offset, pageSize, (list, more) => { page = list; next = more; });
                for (int i = 0; i < 3000 && page == null; i++)
                {
                    PlayerLoopRunner.RunFrame();
                    System.Threading.Thread.Sleep(5);
                }
                if (page == null) return 1;
                Console.WriteLine("page at {0}: {1}{2}", offset, string.Join(", ", page.Select(r => r.name + " " + r.guid)), next ? "; more" : "");
            }
            return 0;
        }

        static float Top(VoxelTerrain terrain, int x, int z)
        {
            for (int y = terrain.MaxBY; y >= terrain.MinBY; y--)
            {
                var b = new Vector3i(x, y, z);
                if (terrain.GetBlockIsoValue(VoxelMap.BlockPosToChunkPos(b), VoxelMap.BlockPosToLocalBlockPos(b)) <= 0) return (y + 1) * VoxelMap.BlockSize;
            }
            return float.NaN;
        }

        static void Print(string what, VoxelTerrain terrain)
        {
            var meshed = terrain.voxelMap.Chunks.Where(c => c.renderObject != null).ToList();
            int vertices = meshed.Sum(c => c.renderObject.GetComponent<MeshFilter>().sharedMesh.vertices.Length);
            Console.WriteLine("{0}: ground at hill {1}, at pit {2}, at edge {3}; {4} chunks meshed, {5} vertices",
                what, Top(terrain, 16, 16), Top(terrain, 8, 8), Top(terrain, 2, 28), meshed.Count, vertices);
        }

        public static int Run(string[] args)
        {
            if (args.Length > 1 && args[0] == "list") return List(args[1], args.Length > 2 ? int.Parse(args[2]) : 499);
            new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
            TerrainMgr.Instance.Init();
            var info = new TerraSetInfo { TerraSize = new Vector3(32, 16, 32), terrainType = TerrainType.Voxel_Terrain, m_lFillAreaList = new List<FillAreaInfo>() };
            var terrain = (VoxelTerrain)TerrainMgr.Instance.CreateTerrain(info);
            Print("made", terrain);
            new ActionDataVoxel(new DummyActionRecorder(), new Vector3i(16, 8, 16), Vector3.one * 4, 0, ActionDataType.Build, BrushShape.Sphere).Do(terrain);
            Print("hill built", terrain);
            new ActionDataVoxel(new DummyActionRecorder(), new Vector3i(8, 7, 8), Vector3.one * 4, 0, ActionDataType.Dig, BrushShape.Sphere).Do(terrain);
            Print("pit dug", terrain);
            if (args.Length > 0)
            {
                string folder = Path.GetFullPath(args[0]).TrimEnd('/') + "/";
                Directory.CreateDirectory(folder);
                TerrainMgr.Instance.SaveToFile(folder, folder, "terrain", files => Console.WriteLine("saved " + string.Join(" ", files)));
            }
            return 0;
        }
    }
}
