/*
 * Builds a full unit sphere from a 100 by 100 vertex grid and wraps one texture around it, placed
 * at the origin at scale 8. Row i sets the angle from +Y (0 to PI), and column j sets the angle
 * around Y (0 to 2·PI). u is linear in the angle around Y and v is linear in the angle from +Y.
 * The copy constructors clone an existing mesh instead of building one.
 */
using UnityEngine;

namespace OBMENEX
{
    public class PanorameSphereMesh : PBaseMesh
    {
        const int LIENUM = 100;
        const int HANGNUM = 100;
        
        public PanorameSphereMesh():base()
        {
            Create("Projectee_Sphere180_Left");
        }
        
        public PanorameSphereMesh(string name) : base()
        {
            Create(name);
        }

        public PanorameSphereMesh(PanorameSphereMesh org, string name)
        {
            m_Mesh = CloneMesh(org.GetMesh());
            CreateObj(name);
        }

        public PanorameSphereMesh(Mesh sourceMesh, string name)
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
            if (m_Mesh != null) return;
            m_Mesh = new Mesh();
            Vector3[] vertic = new Vector3[LIENUM * HANGNUM];
            for(int i = 0; i < LIENUM; ++i)
            {
                for(int j = 0; j < HANGNUM; ++j)
                {
                    // j = 0 lies toward +Z, since x = sin·sin 0 = 0. j = 99, at 2·PI, returns to
                    // the same point, so the seam column is duplicated. Row 0 puts all 100 of its
                    // vertices on the +Y pole.
                    vertic[i * HANGNUM + j] = new Vector3(Mathf.Sin(PI * i / (LIENUM - 1)) * Mathf.Sin(2 * PI * j / (HANGNUM - 1)), Mathf.Cos(PI * i / (LIENUM - 1)), Mathf.Sin(PI * i / (LIENUM - 1)) * Mathf.Cos(2 * PI * j / (HANGNUM - 1)));
                }
            }

            m_Mesh.vertices = vertic;

            Vector2[] uvs = new Vector2[LIENUM * HANGNUM];
            for(int i = 0; i < LIENUM; ++i)
            {
                for(int j = 0; j < HANGNUM; ++j)
                {
                    // The duplicated seam gets u 0 on one side and 1 on the other, so the image
                    // wraps once without a triangle interpolating back across it. v is 1 on the
                    // top row.
                    uvs[ i * HANGNUM  + j] = new Vector2((j*1.0f/(HANGNUM - 1)) , 1 - (i * 1.0f/(LIENUM-1)));
                }
            }
            m_Mesh.uv = uvs;

            // There are 99 × 99 cells with two triangles each: 19602 triangles.
            int[] triangulos = new int[( LIENUM - 1) * (HANGNUM - 1) * 2 * 3];
            for(int i = 0; i < LIENUM - 1; ++i)
            {
                for(int j = 0; j < HANGNUM - 1; ++j)
                {
                    //每个顶点一组就得到4个顶点
                    int offSet = (i * (HANGNUM - 1) * 2 + j * 2) * 3;
                    triangulos[offSet +0] = i * HANGNUM + j;
                    triangulos[offSet +1] = (i+1) * HANGNUM + j;
                    triangulos[offSet +2] = i * HANGNUM + j + 1;

                    triangulos[offSet +3] = (i+1) * HANGNUM + j + 1;
                    triangulos[offSet +4] =  i * HANGNUM + j + 1;
                    triangulos[offSet +5] = (i+1) * HANGNUM + j;
                }
            }
            m_Mesh.triangles = triangulos;
            m_Mesh.RecalculateNormals();
        }
    }
}
