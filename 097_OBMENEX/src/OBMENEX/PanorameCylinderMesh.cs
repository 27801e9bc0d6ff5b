/*
 * Generates the open side of a cylinder, radius 1 and y from -1 to 1, with 40 positions around the
 * circumference. Its object is placed at a scale of 20 x 10 x 20, rotated 180 degrees about Y. The
 * side surface is formed by joining the middle two vertex rings: a top ring and a bottom ring,
 * with u running 0 to 1 around and v 1 at the top, 0 at the bottom.
 */
using UnityEngine;

namespace OBMENEX
{
    //网格模型类，封装了圆柱体的网格
    public class PanorameCylinderMesh : PBaseMesh
    {
        //CLIP分段精度
        private static int CLIPNUM = 40;
        public PanorameCylinderMesh() 
            : base()
        {
            Create("Projectee_Cylinder360_Left");
        }

        public PanorameCylinderMesh(string name):base()
        {
            Create(name);
        }

        //相同数据克隆一份
        public PanorameCylinderMesh(PanorameCylinderMesh org, string name)
        {
            m_Mesh = CloneMesh(org.GetMesh());
            CreateObj(name);
        }

        //Window安卓连接发送Mesh
        public PanorameCylinderMesh(Mesh sourceMesh, string name)
        {
            m_Mesh = CloneMesh(sourceMesh);
            CreateObj(name);
        }

        //重写对Mesh类的变换重置方法
        public override void ResetObjTrans()
        {
            base.ResetObjTrans();
            // Unit radius times 20 gives a radius of 20, and y from -1 to 1 times 10 gives a
            // height of 20.
            m_MeshObj.transform.localScale = new Vector3(20, 10, 20);
            m_MeshObj.transform.eulerAngles = new Vector3(0, 180, 0);
        }

        //创建 同时填充顶点和UV
        protected override void CreateMesh()
        {
            m_Mesh = new Mesh();
            //顶点数据
            Vector3[] vertices = new Vector3[CLIPNUM * 4 + 2];
            for (int i = 0; i < CLIPNUM; i++)
            {
                // Angle 2π·i/39 puts i = 0 and i = 39 on the same point, so the seam has two
                // vertices whose u values are 0 and 1.
                vertices[i] = new Vector3(Mathf.Sin(Mathf.PI * 2f * i / (CLIPNUM-1)), 1, Mathf.Cos(Mathf.PI * 2f * i / (CLIPNUM-1)));
                vertices[CLIPNUM+i] = new Vector3(Mathf.Sin(Mathf.PI * 2f * i / (CLIPNUM-1)), 1, Mathf.Cos(Mathf.PI * 2f * i / (CLIPNUM-1)));
                vertices[CLIPNUM*2+i] = new Vector3(Mathf.Sin(Mathf.PI * 2f * i / (CLIPNUM-1)), -1, Mathf.Cos(Mathf.PI * 2f * i / (CLIPNUM-1)));
                vertices[CLIPNUM*3+i] = new Vector3(Mathf.Sin(Mathf.PI * 2f * i / (CLIPNUM-1)), -1, Mathf.Cos(Mathf.PI * 2f * i / (CLIPNUM-1)));
            }
            //添加到网格
            m_Mesh.vertices = vertices;

            Vector2[] uvs = new Vector2[CLIPNUM * 4 + 2];
            for (int i = 0; i < CLIPNUM; i++)
            {
                uvs[i] = new Vector2(Mathf.Sin(Mathf.PI * 2f * i / (CLIPNUM - 1)), Mathf.Sin(Mathf.PI * 2f * i / (CLIPNUM-1)));
                // Rings 1 and 2 carry the UVs used for texturing: u = i/39 around, v = 1 at the
                // top ring and 0 at the bottom ring.
                uvs[CLIPNUM+i] = new Vector2(i*1.0f / (CLIPNUM - 1), 1);
                uvs[CLIPNUM * 2 + i] = new Vector2(i*1.0f / (CLIPNUM - 1), 0);
                uvs[CLIPNUM * 3 + i] = new Vector2(Mathf.Sin(Mathf.PI * 2f * i / (CLIPNUM - 1)), Mathf.Sin(Mathf.PI * 2f * i / (CLIPNUM-1)));

            }
            //添加到网格
            m_Mesh.uv = uvs;

            int[] triangles = new int[CLIPNUM * 4 * 3];
            for (int i = 0; i < CLIPNUM - 1; i++)
            {
                // Each segment has a 12-slot block but writes slots 3 to 8. For i = 0 the
                // triangles are (40, 80, 41) and (80, 81, 41), linking top ring 1 to bottom ring
                // 2.
                int _temp = i * 4 * 3;
                //1
                triangles[_temp + 3] = CLIPNUM + i;
                triangles[_temp + 4] = CLIPNUM * 2 + i;
                triangles[_temp + 5] =CLIPNUM + i + 1;
                //2
                triangles[_temp + 6] = CLIPNUM * 2 + i;
                triangles[_temp + 7] = CLIPNUM * 2 + i + 1;
                triangles[_temp + 8] = CLIPNUM + i + 1;
            }
            //添加到网格
            m_Mesh.triangles = triangles;

            m_Mesh.RecalculateNormals();
        }
    }
}
