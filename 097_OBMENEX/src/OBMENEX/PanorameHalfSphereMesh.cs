/*
 * Builds a 50 by 50 grid of points on half of a unit sphere and stretches a whole texture over it,
 * then places the object at the origin at scale 8. Row i sets the angle from +Y (0 to PI, top pole
 * to bottom pole). Column j sets the angle around Y from 0 to PI, so every point has z of at least
 * 0. The two copy constructors reuse a cloned mesh instead of building one.
 */
using UnityEngine;

namespace OBMENEX
{
    /// <summary>
    /// 生成180度的球形mesh
    /// </summary>
    public class PanorameHalfSphereMesh : PBaseMesh
    {
        const int LIENUM = 50;
        const int HANGNUM = 50;
        
        public PanorameHalfSphereMesh():base()
        {
            Create("Projectee_180_Left");
        }
        
        public PanorameHalfSphereMesh(string name) : base()
        {
            Create(name);
        }

        public PanorameHalfSphereMesh(PanorameHalfSphereMesh org, string name)
        {
            m_Mesh = CloneMesh(org.GetMesh());
            CreateObj(name);
        }

        public PanorameHalfSphereMesh(Mesh sourceMesh, string name)
        {
            m_Mesh = CloneMesh(sourceMesh);
            CreateObj(name);
        }

        public override void ResetObjTrans()
        {
            m_MeshObj.transform.position = new Vector3(0, 0, 0);
            m_MeshObj.transform.localScale = new Vector3(8, 8, 8);
            m_MeshObj.transform.eulerAngles  = new Vector3(0, 0, 0);
        }

        protected override void CreateMesh()
        {
            // An existing mesh is kept, so a repeated Create does not rebuild it.
            if (m_Mesh != null) return;
            m_Mesh = new Mesh();
            Vector3[] vertic = new Vector3[LIENUM * HANGNUM];
            for (int i = 0; i < LIENUM; ++i)
            {
                for (int j = 0; j < HANGNUM; ++j)
                {
                    // Example: i = 49, j = 0 gives (sin PI · cos 0, cos PI, 0), which is about (0,
                    // -1, 0), the bottom pole.
                    vertic[i * HANGNUM + j] = new Vector3(Mathf.Sin(PI * i / (LIENUM - 1)) * Mathf.Cos(PI * j / (HANGNUM - 1)), Mathf.Cos(PI * i / (LIENUM - 1)), Mathf.Sin(PI * i / (LIENUM - 1)) * Mathf.Sin(PI * j / (HANGNUM - 1)));
                }
            }
            m_Mesh.vertices = vertic;

            Vector2[] uvs = new Vector2[LIENUM * HANGNUM];
            for (int i = 0; i < LIENUM; ++i)
            {
                for (int j = 0; j < HANGNUM; ++j)
                {
                    // u runs from 1 at j = 0 down to 0 at j = 49, and v runs from 1 on the top row
                    // down to 0. The image's top edge therefore lies on the +Y pole.
                    uvs[i * HANGNUM + j] = new Vector2(1 - j * 1.0f / (HANGNUM - 1), 1 - i * 1.0f / (LIENUM - 1));
                }
            }
            m_Mesh.uv = uvs;

            // There are 49 × 49 cells with two triangles each: 4802 triangles and 14406 indices.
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
            m_Mesh.triangles = triangulos;
            m_Mesh.RecalculateNormals();
        }
    }
}
