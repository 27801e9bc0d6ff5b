/*
 * Lazily builds and caches a left and a right instance of each panoramic mesh type: sphere, half
 * sphere, cylinder, half cylinder, plane, cube and the LiGuang mesh. One shared manager from
 * Instance() holds them all. Each getter creates its mesh only on first access. When the other
 * eye's instance of the same type already exists, the new one is built from it through that type's
 * copy constructor rather than from scratch. The two UV helpers return adjusted copies of a mesh
 * for top-bottom stereo textures, squeezing v into the lower or upper half. They leave the input
 * mesh unchanged.
 */
using UnityEngine;

namespace OBMENEX
{
    //LProjectee数据管理器，负责创建不同的Mesh数据以及其他数据
    //1.创建Mesh数据，传递给LProjecteeManager
    public class LMeshDataManager
    {
        /// <summary>
        /// Single shared instance, created on the first Instance() call and returned by every later
        /// call.
        /// </summary>
        private static LMeshDataManager m_Instance;
        /// <summary>
        /// Each pair below is filled on demand by its property getters; a null field means that
        /// eye's mesh has not been requested yet.
        /// </summary>
        private PanorameSphereMesh p360SphereMesh_Left;
        private PanorameSphereMesh p360SphereMesh_Right;

        private PanorameHalfSphereMesh p180SphereMesh_Left;
        private PanorameHalfSphereMesh p180SphereMesh_Right;

        private PanorameCylinderMesh p360CylinderMesh_Left;
        private PanorameCylinderMesh p360CylinderMesh_Right;

        private PanorameHalfCylinderMesh p180CylinderMesh_Left;
        private PanorameHalfCylinderMesh p180CylinderMesh_Right;

        private PanoramePlaneMesh pNormalPlaneMesh_Left;
        private PanoramePlaneMesh pNormalPlaneMesh_Right;

        private PanorameCubeMesh pCubeMesh_Left;
        private PanorameCubeMesh pCubeMesh_Right;

        private PanorameLiGuangMesh pLiGuangMesh_Left;
        private PanorameLiGuangMesh pLiGuangMesh_Right;

        /// <summary>
        /// Returns the shared manager, constructing it the first time and handing back the same
        /// object afterwards.
        /// </summary>
        public static LMeshDataManager Instance()
        {
            if (m_Instance == null)
            {
                // Built with no arguments; no meshes are created here, only later in the property
                // getters.
                m_Instance = new LMeshDataManager();
            }
            return m_Instance;
        }

        public PanorameSphereMesh P360SphereMeshLeft
        {
            // Whichever eye is requested first goes through the name-only constructor, and the
            // second copies from it. Example: reading P360SphereMeshRight first generates the
            // right sphere. A later read of this property then builds the left one from that right
            // instance, under the name Projectee_360_Left.
            get {
                //判断另外一个类是否存在
                if (p360SphereMesh_Left == null)
                {
                    if (p360SphereMesh_Right != null)
                        p360SphereMesh_Left = new PanorameSphereMesh(p360SphereMesh_Right, "Projectee_360_Left");
                    else
                        p360SphereMesh_Left = new PanorameSphereMesh("Projectee_360_Left");
                }
                return p360SphereMesh_Left;
            }
        }

        public PanorameSphereMesh P360SphereMeshRight
        {
            // Mirrors the left getter, with the existing left instance, if any, as the copy
            // source.
            get {
                //判断另外一个类是否存在
                if (p360SphereMesh_Right == null)
                {
                    if (p360SphereMesh_Left != null)
                        p360SphereMesh_Right = new PanorameSphereMesh(p360SphereMesh_Left, "Projectee_360_Right");
                    else
                        p360SphereMesh_Right = new PanorameSphereMesh("Projectee_360_Right");
                }
                return p360SphereMesh_Right;
            }
        }

        public PanorameHalfSphereMesh P180SphereMeshLeft
        {
            get
            {
                //判断另外一个类是否存在
                if (p180SphereMesh_Left == null)
                {
                    if (p180SphereMesh_Right != null)
                        p180SphereMesh_Left = new PanorameHalfSphereMesh(p180SphereMesh_Right, "Projectee_180_Left");
                    else
                        p180SphereMesh_Left = new PanorameHalfSphereMesh("Projectee_180_Left");
                }
                return p180SphereMesh_Left;
            }
        }

        public PanorameHalfSphereMesh P180SphereMeshRight
        {
            get
            {
                //判断另外一个类是否存在
                if (p180SphereMesh_Right == null)
                {
                    if (p180SphereMesh_Left != null)
                        p180SphereMesh_Right = new PanorameHalfSphereMesh(p180SphereMesh_Left, "Projectee_180_Right");
                    else
                        p180SphereMesh_Right = new PanorameHalfSphereMesh("Projectee_180_Right");
                }
                return p180SphereMesh_Right;
            }
        }

        public PanorameCylinderMesh P360CylinderMeshLeft
        {
            get
            {
                //判断另外一个类是否存在
                if (p360CylinderMesh_Left == null)
                {
                    if (p360CylinderMesh_Right != null)
                        p360CylinderMesh_Left = new PanorameCylinderMesh(p360CylinderMesh_Right, "Projectee_Cylinder360_Left");
                    else
                        p360CylinderMesh_Left = new PanorameCylinderMesh("Projectee_Cylinder360_Left");
                }
                return p360CylinderMesh_Left;
            }
        }

        public PanorameCylinderMesh P360CylinderMeshRight
        {
            get
            {
                //判断另外一个类是否存在
                if (p360CylinderMesh_Right == null)
                {
                    if (p360CylinderMesh_Left != null)
                        p360CylinderMesh_Right = new PanorameCylinderMesh(p360CylinderMesh_Left, "Projectee_Cylinder360_Right");
                    else
                        p360CylinderMesh_Right = new PanorameCylinderMesh("Projectee_Cylinder360_Right");
                }
                return p360CylinderMesh_Right;
            }
        }

        public PanorameHalfCylinderMesh P180CylinderMeshLeft
        {
            get
            {
                //判断另外一个类是否存在
                if (p180CylinderMesh_Left == null)
                {
                    if (p180CylinderMesh_Right != null)
                        p180CylinderMesh_Left = new PanorameHalfCylinderMesh(p180CylinderMesh_Right, "Projectee_Cylinder180_Left");
                    else
                        p180CylinderMesh_Left = new PanorameHalfCylinderMesh("Projectee_Cylinder180_Left");
                }
                return p180CylinderMesh_Left;
            }
        }

        public PanorameHalfCylinderMesh P180CylinderMeshRight
        {
            get
            {
                //判断另外一个类是否存在
                if (p180CylinderMesh_Right == null)
                {
                    if (p180CylinderMesh_Left != null)
                        p180CylinderMesh_Right = new PanorameHalfCylinderMesh(p180CylinderMesh_Left, "Projectee_Cylinder180_Right");
                    else
                        p180CylinderMesh_Right = new PanorameHalfCylinderMesh("Projectee_Cylinder180_Right");
                }
                return p180CylinderMesh_Right;
            }
        }

        public PanoramePlaneMesh PNormalPlaneMeshLeft
        {
            get
            {
                //判断另外一个类是否存在
                if (pNormalPlaneMesh_Left == null)
                {
                    if (pNormalPlaneMesh_Right != null)
                        pNormalPlaneMesh_Left = new PanoramePlaneMesh(pNormalPlaneMesh_Right, "Projectee_NormalPlane_Left");
                    else
                        pNormalPlaneMesh_Left = new PanoramePlaneMesh("Projectee_NormalPlane_Left");
                }
                return pNormalPlaneMesh_Left;
            }
        }

        public PanoramePlaneMesh PNormalPlaneMeshRight
        {
            get
            {
                //判断另外一个类是否存在
                if (pNormalPlaneMesh_Right == null)
                {
                    if (pNormalPlaneMesh_Left != null)
                        pNormalPlaneMesh_Right = new PanoramePlaneMesh(pNormalPlaneMesh_Left, "Projectee_NormalPlane_Right");
                    else
                        pNormalPlaneMesh_Right = new PanoramePlaneMesh("Projectee_NormalPlane_Right");
                }
                return pNormalPlaneMesh_Right;
            }
        }

        public PanorameCubeMesh PCubeMeshLeft
        {
            get
            {
                //判断另外一个类是否存在
                if (pCubeMesh_Left == null)
                {
                    if (pCubeMesh_Right != null)
                        pCubeMesh_Left = new PanorameCubeMesh(pCubeMesh_Right, "Projectee_Cube_Left");
                    else
                        pCubeMesh_Left = new PanorameCubeMesh("Projectee_Cube_Left");
                }
                return pCubeMesh_Left;
            }
        }

        public PanorameCubeMesh PCubeMeshRight
        {
            get
            {
                //判断另外一个类是否存在
                if (pCubeMesh_Right == null)
                {
                    if (pCubeMesh_Left != null)
                        pCubeMesh_Right = new PanorameCubeMesh(pCubeMesh_Left, "Projectee_Cube_Right");
                    else
                        pCubeMesh_Right = new PanorameCubeMesh("Projectee_Cube_Right");
                }
                return pCubeMesh_Right;
            }
        }

        public PanorameLiGuangMesh PLiGuangMeshLeft
        {
            get
            {
                //判断另外一个类是否存在
                if (pLiGuangMesh_Left == null)
                {
                    if (pLiGuangMesh_Right != null)
                        pLiGuangMesh_Left = new PanorameLiGuangMesh(pLiGuangMesh_Right, "Projectee_LiGuang_Left");
                    else
                        pLiGuangMesh_Left = new PanorameLiGuangMesh("Projectee_LiGuang_Left");
                }
                return pLiGuangMesh_Left;
            }
        }

        /// <summary>
        /// The right LiGuang getter follows the same rule, using the left LiGuang instance as its
        /// copy source when one exists.
        /// </summary>
        public PanorameLiGuangMesh PLiGuangRight
        {
            get
            {
                //判断另外一个类是否存在
                if (pLiGuangMesh_Right == null)
                {
                    if (pLiGuangMesh_Left != null)
                        pLiGuangMesh_Right = new PanorameLiGuangMesh(pLiGuangMesh_Left, "Projectee_LiGuang_Right");
                    else
                        pLiGuangMesh_Right = new PanorameLiGuangMesh("Projectee_LiGuang_Right");
                }
                return pLiGuangMesh_Right;
            }
        }

        //Up-Down双目使用，压缩Y轴，使得贴图下半部分在上半球（倒着的）
        public Mesh CgMeshUVDown(Mesh mesh)
        {
            // Works on a copy so the caller's mesh keeps its UVs; the result carries only
            // vertices, triangles and uv, as produced by CloneMesh.
            Mesh meshNew = CloneMesh(mesh);
            Vector2[] uvs = meshNew.uv;
            // Every UV is rewritten; a mesh with no UVs gives an empty array and comes back with
            // geometry only.
            for (int i = 0; i < uvs.Length; i++)
            {
                // Halves v and keeps u, mapping 0..1 onto 0..0.5, the lower half of the texture;
                // for example v = 1 becomes 0.5 and v = 0.4 becomes 0.2.
                uvs[i] = new Vector2(uvs[i].x, uvs[i].y * 0.5f);
            }
            // Mesh.uv returns a copy of the array, so the edited array must be assigned back for
            // the change to reach the mesh.
            meshNew.uv = uvs;
            return meshNew;
        }

        //Up-Down双目使用，压缩Y轴，使得贴图上半部分在下半球（倒着的）
        public Mesh CgMeshUVUp(Mesh mesh)
        {
            // Same copy, edit and assign sequence as CgMeshUVDown, with a different v mapping.
            Mesh meshNew = CloneMesh(mesh);
            Vector2[] uvs = meshNew.uv;
            for (int i = 0; i < uvs.Length; i++)
            {
                // Halves v and shifts it up by 0.5, mapping 0..1 onto 0.5..1, the upper half; for
                // example v = 0 becomes 0.5 and v = 0.4 becomes 0.7.
                uvs[i] = new Vector2(uvs[i].x, 0.5f + uvs[i].y * 0.5f);
            }
            meshNew.uv = uvs;
            return meshNew;
        }

        private Mesh CloneMesh(Mesh org)
        {
            // Builds a new Mesh from the source's vertex, index and UV arrays; normals and other
            // channels are not carried over. Vertices are set before triangles because Unity
            // rejects triangle indices that point past the current vertex count.
            return new Mesh()
            {
                vertices = org.vertices,
                triangles = org.triangles,
                uv = org.uv,
            };
        }
    }
}
