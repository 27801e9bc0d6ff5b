/*
 * Generates half of a cylinder side, radius 1 and y from -1 to 1, with 40 positions spread over
 * 180 degrees. Its object is placed at a scale of 20 x 10 x 20, rotated 270 degrees about Y. The
 * vertex, UV and triangle layout matches the full cylinder mesh, with angles halved.
 */
using UnityEngine;

namespace OBMENEX
{
    //网格模型类，封装了半圆柱体的网格
    public class PanorameHalfCylinderMesh : PBaseMesh
    {
        /// <summary>
        /// Number of positions along the arc; the arc is split into CLIPNUM - 1 = 39 segments.
        /// </summary>
        private static int CLIPNUM = 40;
        public PanorameHalfCylinderMesh() {
            Create("Projectee_Cylinder360_Left");
        }

        public PanorameHalfCylinderMesh(string name)
        {
            Create(name);
        }

        //相同数据克隆一份
        public PanorameHalfCylinderMesh(PanorameHalfCylinderMesh org, string name)
        {
            m_Mesh = CloneMesh(org.GetMesh());
            CreateObj(name);
        }

        //Window安卓连接发送Mesh
        public PanorameHalfCylinderMesh(Mesh sourceMesh, string name)
        {
            m_Mesh = CloneMesh(sourceMesh);
            CreateObj(name);
        }

        //重写对Mesh类的变换重置方法
        public override void ResetObjTrans()
        {
            base.ResetObjTrans();
            m_MeshObj.transform.localScale = new Vector3(20, 10, 20);
            m_MeshObj.transform.eulerAngles = new Vector3(0, 270, 0);
        }

        //创建 同时填充顶点和UV
        protected override void CreateMesh()
        {
            m_Mesh = new Mesh();
            //顶点数据
            Vector3[] vertices = new Vector3[CLIPNUM * 4 + 2];
            for (int i = 0; i < CLIPNUM; i++)
            {
                // Angle π·i/39 runs from (0, y, 1) at i = 0 through (1, y, 0) to (0, y, -1) at i =
                // 39, covering the +x half.
                vertices[i] = new Vector3(Mathf.Sin(Mathf.PI  * i / (CLIPNUM - 1)), 1, Mathf.Cos(Mathf.PI  * i / (CLIPNUM - 1)));
                vertices[CLIPNUM + i] = new Vector3(Mathf.Sin(Mathf.PI  * i / (CLIPNUM - 1)), 1, Mathf.Cos(Mathf.PI  * i / (CLIPNUM - 1)));
                vertices[CLIPNUM * 2 + i] = new Vector3(Mathf.Sin(Mathf.PI  * i / (CLIPNUM - 1)), -1, Mathf.Cos(Mathf.PI  * i / (CLIPNUM - 1)));
                vertices[CLIPNUM * 3 + i] = new Vector3(Mathf.Sin(Mathf.PI  * i / (CLIPNUM - 1)), -1, Mathf.Cos(Mathf.PI  * i / (CLIPNUM - 1)));
            }
            //添加到网格
            m_Mesh.vertices = vertices;

            Vector2[] uvs = new Vector2[CLIPNUM * 4 + 2];
            for (int i = 0; i < CLIPNUM; i++)
            {
                uvs[i] = new Vector2(Mathf.Sin(Mathf.PI  * i / (CLIPNUM - 1)), Mathf.Sin(Mathf.PI  * i / (CLIPNUM - 1)));
                // u goes from 0 to 1 across the arc, so the full texture width is stretched over
                // 180 degrees; v is 1 on the top ring and 0 on the bottom.
                uvs[CLIPNUM + i] = new Vector2(i * 1.0f / (CLIPNUM - 1), 1);
                uvs[CLIPNUM * 2 + i] = new Vector2(i * 1.0f / (CLIPNUM - 1), 0);
                uvs[CLIPNUM * 3 + i] = new Vector2(Mathf.Sin(Mathf.PI  * i / (CLIPNUM - 1)), Mathf.Sin(Mathf.PI  * i / (CLIPNUM - 1)));
            }
            //添加到网格
            m_Mesh.uv = uvs;

            int[] triangles = new int[CLIPNUM * 4 * 3];
            for (int i = 0; i < CLIPNUM - 1; i++)
            {
                // Same 12-slot block per segment as the full cylinder, joining ring 1 at the top
                // to ring 2 at the bottom with two triangles.
                int _temp = i * 4 * 3;
                //1
                triangles[_temp + 3] = CLIPNUM + i;
                triangles[_temp + 4] = CLIPNUM * 2 + i;
                triangles[_temp + 5] = CLIPNUM + i + 1;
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
