/*
 * Builds a single 2 by 2 unit quad from a 2 by 2 vertex grid. The quad is placed 10 units along +Z
 * at scale 5, so it covers 10 by 10 units. The texture spans it once, with u following x and v
 * following y. The copy constructors clone an existing mesh instead of building one.
 */
using UnityEngine;

namespace OBMENEX
{
    /// <summary>
    /// 生成平面mesh
    /// </summary>
    public class PanoramePlaneMesh : PBaseMesh
    {
        const int LIENUM = 2;
        const int HANGNUM = 2;
        public PanoramePlaneMesh() : base()
        {
            Create("Projectee_Plane_Left");
        }

        public PanoramePlaneMesh(string name) : base()
        {
            Create(name);
        }

        public PanoramePlaneMesh(PanoramePlaneMesh org, string name)
        {
            m_Mesh = CloneMesh(org.GetMesh());
            CreateObj(name);
        }

        public PanoramePlaneMesh(Mesh sourceMesh, string name)
        {
            m_Mesh = CloneMesh(sourceMesh);
            CreateObj(name);
        }

        public override void ResetObjTrans()
        {
            // The base call sets the origin, scale 5 and zero rotation. Afterward only the
            // position actually changes; the scale line repeats the base value.
            base.ResetObjTrans();
            m_MeshObj.transform.localScale = new Vector3(5, 5, 5);
            m_MeshObj.transform.position = new Vector3(0, 0, 10);
        }

        protected override void CreateMesh()
        {
            if (m_Mesh != null) return;
            m_Mesh = new Mesh();
            Vector3[] vertic = new Vector3[LIENUM * HANGNUM];
            for (int i = 0; i < LIENUM; ++i)
            {
                for (int j = 0; j < HANGNUM; ++j)
                {
                    // This uses integer arithmetic. With LIENUM - 1 and HANGNUM - 1 equal to 1 the
                    // division is exact, giving vertex 0 at (-1,-1), 1 at (-1,1), 2 at (1,-1) and
                    // 3 at (1,1).
                    vertic[i * HANGNUM + j] = new Vector3(-1 + 2 * i / (LIENUM -1), -1 + 2 * j / (HANGNUM - 1), 0);
                }
            }

            m_Mesh.vertices = vertic;

            Vector2[] uvs = new Vector2[LIENUM * HANGNUM];
            for (int i = 0; i < LIENUM; ++i)
            {
                for (int j = 0; j < HANGNUM; ++j)
                {
                    // Each UV equals (i, j), so each corner maps to the matching texture corner,
                    // with (0,0) at (-1,-1).
                    uvs[i * HANGNUM + j] = new Vector2(i * 1.0f / (LIENUM - 1), j * 1.0f / (HANGNUM - 1));
                }
            }
            m_Mesh.uv = uvs;

            int[] triangulos = new int[(LIENUM - 1) * (HANGNUM - 1) * 2 * 3];
            for (int i = 0; i < LIENUM - 1; ++i)
            {
                for (int j = 0; j < HANGNUM - 1; ++j)
                {
                    //每个顶点一组就得到4个顶点
                    int offSet = (i * (HANGNUM - 1) * 2 + j * 2) * 3;
                    // There is one cell, so offSet is 0 and the triangles are (0, 2, 1) and (3, 1,
                    // 2).
                    triangulos[offSet + 0] = i * HANGNUM + j;
                    triangulos[offSet + 1] = (i + 1) * HANGNUM + j;
                    triangulos[offSet + 2] = i * HANGNUM + j + 1;

                    triangulos[offSet + 3] = (i + 1) * HANGNUM + j + 1;
                    triangulos[offSet + 4] = i * HANGNUM + j + 1;
                    triangulos[offSet + 5] = (i + 1) * HANGNUM + j;
                }
            }
            m_Mesh.triangles = triangulos;
            m_Mesh.RecalculateNormals();
        }
    }
}
