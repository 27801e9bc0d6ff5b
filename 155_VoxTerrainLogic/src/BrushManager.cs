/*
 * Lazily created singleton that owns the loaded brush meshes and the single Brush3D preview in the
 * scene. Every read of Instance retries spawning the preview, so it comes back after DestroyBrush
 * once a TerrainMap exists. Shape and size queries read the Brush3D fields.
 */
using System.Collections.Generic;
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public partial class BrushManager
    {

        private static BrushManager _instance = null;
        public Dictionary<string, Mesh> meshDic;
        public Mesh CurBrushMesh = null;
        private Brush3D _brush3D = null;   //笔刷组件
        public static BrushManager Instance
        {
            get
            {
                // The constructor loads the brush meshes, so the first Instance read needs
                // TerrainMgr's resource loader to be ready.
                if (_instance == null)
                {
                    _instance = new BrushManager();
                }
                _instance.InitBrush3D();
           
                return _instance;

            }
        }
        
        public static void DestroyBrush()
        {
            if (_instance != null)
            {
                _instance.DestroyBrush3D();
            } 
        }
       public Brush3D Brush3D
        {
            get
            {
                return _brush3D;
            }
            set
             {
                _brush3D = value;
             }
        }
        private  BrushManager()
        {
            meshDic = new Dictionary<string, Mesh>();
            Mesh[] meshs =
            {
                TerrainMgr.Instance.ResLoader.LoadMesh("brush01"),
                TerrainMgr.Instance.ResLoader.LoadMesh("brush02"),
                TerrainMgr.Instance.ResLoader.LoadMesh("brush14")
            };
            foreach (Mesh mesh in meshs)
            {
                // Meshes are keyed by their own name; Dictionary.Add throws if two loaded meshes
                // share a name.
                meshDic.Add(mesh.name, mesh);
            }
        }

        private void InitBrush3D()
        {
            if (!_brush3D && TerrainMap.GetInstance() != null)
            {
                // Spawned at y = 10000, away from the terrain, until Show moves it.
                GameObject go = Object.Instantiate(TerrainMgr.Instance.ResLoader.LoadPrefab("TerrainMapBrush"), new Vector3(0, 10000, 0), Quaternion.identity) as GameObject;
                go.transform.SetParent(TerrainMap.GetInstance().transform);
                _brush3D = go.GetComponent<Brush3D>();
            }           
        }
        private void DestroyBrush3D()
        {
            if (Brush3D != null)
            {
                // Unity's destroyed-object check: a preview destroyed elsewhere is skipped here,
                // and InitBrush3D replaces it through the same check.
                if (_brush3D)
                {
                    Brush3D.DestroyHeightBrushText();
                    Object.Destroy(_brush3D.gameObject);
                    Brush3D = null;
                }
               
            }
        }

        public BrushShape GetBrushShape()
        {
            return _brush3D.Shape;
        }

        public Vector3 GetCurBrushSize()
        {
            // Only the axis cylinder uses Height for Y; e.g. Size 4 and Height 2 give (4, 2, 4),
            // any other shape gives (4, 4, 4).
            if(_brush3D.Shape == BrushShape.ShapeAxisCylinder)
            {
                return new Vector3(_brush3D.Size, _brush3D.Height, _brush3D.Size);
            }
            return new Vector3(_brush3D.Size, _brush3D.Size, _brush3D.Size);
        }

        public float GetBrushHeight()
        {
            return _brush3D.Height;
        }
        public bool CheckMeshIsExit()
        {
            // True when the current mesh's name matches one of the loaded brush meshes.
            return meshDic.ContainsKey(CurBrushMesh.name);
        }

        /// <summary>
        /// 显示笔刷改变之后的笔刷形状
        /// </summary>
        public void ShowChangeBrush()
        {
            // Unlike Brush3D.Show, this swaps only the shell mesh and enables only the shell
            // renderer, without moving the preview.
            if (_brush3D != null && _brush3D)
            {               
                _brush3D.brushMeshFilter.mesh = CurBrushMesh;
                _brush3D.brushRenderer.enabled = true;
            }
        }
    }
}
