/*
 * Builds one mesh from two 100 by 100 unit hemispheres that together close a full sphere. The left
 * half of a texture maps onto one hemisphere and the right half onto the other. CreateMesh builds
 * the left and right meshes, each cached in its own field, and merges them into m_Mesh. With no
 * ResetObjTrans override, the object keeps the base placement at scale 5. The copy constructors
 * clone an existing mesh and leave both half meshes unset.
 */
using UnityEngine;

namespace OBMENEX
{
    /// <summary>
    /// 离光视频的球形结构
    /// </summary>
    public class PanorameLiGuangMesh: PBaseMesh
    {
        const int LIENUM = 100;
        const int HANGNUM = 100;

        private Mesh m_leftMesh = null;
        private Mesh m_RightMesh = null;
        public PanorameLiGuangMesh() : base()
        {
            Create("Projectee_LiGuang");
        }

        public PanorameLiGuangMesh(string name) : base()
        {
            Create(name);
        }

        public PanorameLiGuangMesh(PanorameLiGuangMesh org, string name)
        {
            m_Mesh = CloneMesh(org.GetMesh());
            CreateObj(name);
        }

        public PanorameLiGuangMesh(Mesh sourceMesh, string name)
        {
            m_Mesh = CloneMesh(sourceMesh);
            CreateObj(name);
        }

        protected override void CreateMesh()
        {
            if (m_Mesh != null) return;
            m_Mesh = new Mesh();

            // Both halves must exist before the merge, and their null checks make repeat calls
            // reuse them.
            CreateMeshLeft();
            CreateMeshRight();

            CombineInstance[] combine = new CombineInstance[2];
            combine[0].mesh = m_leftMesh;
            combine[1].mesh = m_RightMesh;
            // mergeSubMeshes true yields a single submesh. useMatrices false ignores each
            // CombineInstance's transform, which is left at its default here. The result has 2 ×
            // 10000 = 20000 vertices, within the 65535 limit of Unity's default 16-bit index
            // format.
            this.m_Mesh.CombineMeshes(combine, true, false);
        }

        protected void CreateMeshLeft()
        {
            if (m_leftMesh != null) return;
            m_leftMesh = new Mesh();

            Vector3[] vertic = new Vector3[LIENUM * HANGNUM];
            for (int i = 0; i < LIENUM; ++i)
            {
                for (int j = 0; j < HANGNUM; ++j)
                {
                    // The angle around Y spans 0 to PI, so this half has z of at least 0.
                    vertic[i * HANGNUM + j] = new Vector3(Mathf.Sin(PI * i / (LIENUM - 1)) * Mathf.Cos(PI * j / (HANGNUM - 1)), Mathf.Cos(PI * i / (LIENUM - 1)), Mathf.Sin(PI * i / (LIENUM - 1)) * Mathf.Sin(PI * j / (HANGNUM - 1)));
                }
            }
            m_leftMesh.vertices = vertic;

            Vector2[] uvs = new Vector2[LIENUM * HANGNUM];
            for (int i = 0; i < LIENUM; ++i)
            {
                for (int j = 0; j < HANGNUM; ++j)
                {
                    // u is halved into 0 to 0.5: j = 0 gives 0.5 and j = 99 gives 0. v runs from 1
                    // on the top row to 0.
                    uvs[i * HANGNUM + j] = new Vector2(0.5f * (1 - j * 1.0f / (HANGNUM - 1)), 1 - i * 1.0f / (LIENUM - 1));
                }
            }
            m_leftMesh.uv = uvs;

            // There are 99 × 99 cells with two triangles each: 19602 triangles and 58806 indices
            // per half.
            int[] triangulos = new int[(LIENUM - 1) * (HANGNUM - 1) * 2 * 3];
            for (int i = 0; i < LIENUM - 1; ++i)
            {
                for (int j = 0; j < HANGNUM - 1; ++j)
                {
                    //每个顶点一组就得到4个顶点
                    int offSet = (i * (HANGNUM - 1) * 2 + j * 2) * 3;
                    triangulos[offSet + 0] = (i + 1) * HANGNUM + j;
                    triangulos[offSet + 1] = i * HANGNUM + j;
                    triangulos[offSet + 2] = i * HANGNUM + j + 1;

                    triangulos[offSet + 3] = (i + 1) * HANGNUM + j + 1;
                    triangulos[offSet + 4] = (i + 1) * HANGNUM + j;
                    triangulos[offSet + 5] = i * HANGNUM + j + 1;
                }
            }
            m_leftMesh.triangles = triangulos;
            m_leftMesh.RecalculateNormals();
        }

        protected void CreateMeshRight()
        {
            if (m_RightMesh != null) return;
            m_RightMesh = new Mesh();

            Vector3[] vertic = new Vector3[LIENUM * HANGNUM];
            for (int i = 0; i < LIENUM; ++i)
            {
                for (int j = 0; j < HANGNUM; ++j)
                {
                    // Negating x and z turns the left half 180 degrees about Y onto the z ≤ 0
                    // side. At +X, left column 0 and right column 99 meet, both with u 0.5. At -X,
                    // left column 99 (u 0) meets right column 0 (u 1).
                    vertic[i * HANGNUM + j] = new Vector3(-Mathf.Sin(PI * i / (LIENUM - 1)) * Mathf.Cos(PI * j / (HANGNUM - 1)), Mathf.Cos(PI * i / (LIENUM - 1)), -Mathf.Sin(PI * i / (LIENUM - 1)) * Mathf.Sin(PI * j / (HANGNUM - 1)));
                }
            }
            m_RightMesh.vertices = vertic;

            Vector2[] uvs = new Vector2[LIENUM * HANGNUM];
            for (int i = 0; i < LIENUM; ++i)
            {
                for (int j = 0; j < HANGNUM; ++j)
                {
                    // u is shifted into 0.5 to 1: j = 0 gives 1 and j = 99 gives 0.5.
                    uvs[i * HANGNUM + j] = new Vector2(0.5f + 0.5f * (1 - j * 1.0f / (HANGNUM - 1)), 1 - i * 1.0f / (LIENUM - 1));
                }
            }
            m_RightMesh.uv = uvs;

            int[] triangulos = new int[(LIENUM - 1) * (HANGNUM - 1) * 2 * 3];
            for (int i = 0; i < LIENUM - 1; ++i)
            {
                for (int j = 0; j < HANGNUM - 1; ++j)
                {
                    //每个顶点一组就得到4个顶点
                    int offSet = (i * (HANGNUM - 1) * 2 + j * 2) * 3;
                    triangulos[offSet + 0] = (i + 1) * HANGNUM + j;
                    triangulos[offSet + 1] = i * HANGNUM + j;
                    triangulos[offSet + 2] = i * HANGNUM + j + 1;

                    triangulos[offSet + 3] = (i + 1) * HANGNUM + j + 1;
                    triangulos[offSet + 4] = (i + 1) * HANGNUM + j;
                    triangulos[offSet + 5] = i * HANGNUM + j + 1;
                }
            }
            m_RightMesh.triangles = triangulos;
            m_RightMesh.RecalculateNormals();
        }
    }
}
