/*
 * Builds a cube with corners at plus and minus one on each axis, made of six separately stored
 * faces of four vertices each so every face carries its own UVs. CreateMesh fills vertices, a
 * default UV layout and two triangles per face. ResetMeshUV later replaces the UVs with one of two
 * texture layouts and pushes the mesh to the object's MeshFilter. The copy constructors take their
 * mesh from another cube or a given Mesh through CloneMesh instead of generating it.
 */
using UnityEngine;

namespace OBMENEX
{
    //网格模型类，封装了Cube的网格
    public class PanorameCubeMesh : PBaseMesh
    {
        //一列有两个点
        private const int LIENUM = 2;
        //一行2个点
        private const int HANGNUM = 2;
        //一个平面4个点
        private const int PERPLANENUM = 4;
        /// <summary>
        /// Without a name the object is created as Projectee_Cube_Left.
        /// </summary>
        public PanorameCubeMesh() 
        {
            Create("Projectee_Cube_Left");
        }

        public PanorameCubeMesh(string name)
        {
            Create(name);
        }

        //相同数据克隆一份
        public PanorameCubeMesh(PanorameCubeMesh org, string name)
        {
            // Sets m_Mesh from the other cube's mesh before CreateObj; CreateMesh returns at once
            // when m_Mesh is already set, so it would not replace this geometry.
            m_Mesh = CloneMesh(org.GetMesh());
            CreateObj(name);
        }

        //Window安卓连接发送Mesh
        public PanorameCubeMesh(Mesh sourceMesh, string name)
        {
            m_Mesh = CloneMesh(sourceMesh);
            CreateObj(name);
        }

        //精度三等份
        private const float _TRISECTION = 1.0f/3;
        //精度半等分
        private const float _HALFSECTION = 1.0f/2;
        //精度六等份
        private const float _SIXSECTION = 1.0f/6;

        //对Mesh进行UV重整
        public override void ResetMeshUV(int type)
        {
            // Type 0 lays the faces out on a 3 x 2 grid, each face one third wide and one half
            // tall. Type 1 uses six full-width strips, each one sixth tall. Any other type leaves
            // every UV at (0,0).
            Vector2[] uvs = new Vector2[LIENUM * HANGNUM * 6];
            for (int i = 0; i < 6; i++)
            {
                for (int j = 0; j <LIENUM; j++)
                {
                    for (int k = 0; k < LIENUM; k++)
                    {
                        if (type == 0)
                        {
                            //mesh的索引计算公式： 当前面（i） * PERPLANENUM + j * (LIENUM) + k
                            int index = i * PERPLANENUM + j * LIENUM + k;
                            switch (i)
                            {
                                case 0: //前
                                    // The front face covers u 1/3 to 2/3 and v 1/2 to 1; the
                                    // trailing division by LIENUM - 1 divides by 1 and changes
                                    // nothing.
                                    uvs[index] = new Vector2(_TRISECTION + _TRISECTION * j * 1 / (LIENUM - 1), _HALFSECTION + _HALFSECTION * k * 1 / (LIENUM - 1));
                                    break;
                                case 1: //左
                                    uvs[index] = new Vector2(_TRISECTION * k * 1 / (LIENUM - 1), 1 - _HALFSECTION*j * 1 / (LIENUM - 1));
                                    break;
                                case 2: //上
                                    uvs[index] = new Vector2(1 - _TRISECTION * k * 1 / (LIENUM - 1), _HALFSECTION +_HALFSECTION * j * 1 / (LIENUM - 1));
                                    break;
                                case 3: //下
                                    uvs[index] = new Vector2(_TRISECTION * j * 1 / (LIENUM - 1), _HALFSECTION * k * 1 / (LIENUM - 1));
                                    break;
                                case 4: //后
                                    uvs[index] = new Vector2(_TRISECTION + _TRISECTION * j * 1 / (LIENUM - 1), _HALFSECTION * k * 1 / (LIENUM - 1));
                                    break;
                                case 5: //右
                                    uvs[index] = new Vector2(_TRISECTION * 2 + _TRISECTION * j * 1 / (LIENUM - 1), _HALFSECTION * k * 1 / (LIENUM - 1));
                                    break;
                            }
                        }
                        else if (type == 1)
                        {
                            //mesh的索引计算公式： 当前面（i） * PERPLANENUM + j * (LIENUM) + k
                            int index = i * PERPLANENUM + j * LIENUM + k;
                            // Per-face v bands: front 2/3 to 5/6, left 5/6 to 1, top 1/2 to 2/3,
                            // bottom 1/6 to 1/3, back 0 to 1/6, right 1/3 to 1/2.
                            switch (i)
                            {
                                case 0: //前
                                    // Here j * 1 / (LIENUM - 1) is integer arithmetic and gives 0
                                    // or 1, so u spans the full texture width.
                                    uvs[index] = new Vector2(j * 1/(LIENUM-1) , _TRISECTION*2+_SIXSECTION*k * 1 / (LIENUM - 1));
                                    break;
                                case 1: //左
                                    uvs[index] = new Vector2(k * 1 / (LIENUM - 1), 1 - _SIXSECTION * j * 1 / (LIENUM - 1));
                                    break;
                                case 2: //上
                                    uvs[index] = new Vector2(1 - k * 1 / (LIENUM - 1),_HALFSECTION + _SIXSECTION * j * 1 / (LIENUM - 1));
                                    break;
                                case 3: //下
                                    uvs[index] = new Vector2(j * 1 / (LIENUM - 1), _SIXSECTION +_SIXSECTION* k * 1 / (LIENUM - 1));
                                    break;
                                case 4: //后
                                    uvs[index] = new Vector2(j * 1 / (LIENUM - 1), _SIXSECTION * k * 1 / (LIENUM - 1));
                                    break;
                                case 5: //右
                                    uvs[index] = new Vector2(j * 1 / (LIENUM - 1), _TRISECTION+ _SIXSECTION * k * 1 / (LIENUM - 1));
                                    break;
                            }
                        }

                    }
                }
            }
            // The finished array replaces the mesh UVs, and the mesh is set on the object's
            // MeshFilter so the new layout is rendered.
            m_Mesh.uv = uvs;

            m_MeshObj.GetComponent<MeshFilter>().mesh = m_Mesh;
        }

        //创建 同时填充顶点和UV
        protected override void CreateMesh()
        {
            // Returns without rebuilding when a mesh already exists, for example one set by a copy
            // constructor.
            if (m_Mesh != null) return;
            m_Mesh = new Mesh();
            //六个面*四个顶点 = 24个顶点
            Vector3[] vertices = new Vector3[LIENUM*HANGNUM*6];
            for (int i = 0; i < 6; i++)
            {
                for (int j = 0; j < LIENUM; j++)
                {
                    for (int k = 0; k < LIENUM; k++)
                    {
                        //mesh的索引计算公式： 当前面（i） * PERPLANENUM + j * (LIENUM) + k
                        int index = i * PERPLANENUM + j * LIENUM + k;
                        switch (i) {
                            case 0: //前
                                // 2 * j * 1 / (LIENUM - 1) is integer arithmetic giving 0 or 2, so
                                // each coordinate is -1 or 1. Front face vertices 0 to 3 are
                                // (-1,-1,1), (-1,1,1), (1,-1,1), (1,1,1).
                                vertices[index] = new Vector3(-1f + 2 * j * 1 / (LIENUM -1), -1f + 2 * k * 1 / (LIENUM -1), 1f);
                                break;
                            case 1: //左
                                vertices[index] = new Vector3(-1f, 1f - 2 * j * 1 / (LIENUM -1), -1f + 2 * k * 1 / (LIENUM -1));
                                break;
                            case 2: //上
                                vertices[index] = new Vector3(1f, -1f + 2 * j * 1 / (LIENUM -1), -1f + 2 * k * 1 / (LIENUM -1));
                                break;
                            case 3: //下
                                vertices[index] = new Vector3(-1f + 2 * j * 1 / (LIENUM -1), 1f, 1f - 2 * k * 1 / (LIENUM -1));
                                break;
                            case 4: //后
                                vertices[index] = new Vector3(-1f + 2 * j * 1 / (LIENUM -1), -1f, -1f + 2 * k * 1 / (LIENUM -1));
                                break;
                            case 5: //右
                                vertices[index] = new Vector3(1f - 2 * j * 1 / (LIENUM -1), -1f + 2 * k * 1 / (LIENUM -1), -1f);
                                break;
                        }
                    }
                }
            }
            m_Mesh.vertices = vertices;


            // The initial UVs repeat the type 0 layout of ResetMeshUV.
            Vector2[] uvs = new Vector2[LIENUM * HANGNUM * 6];
            for (int i = 0; i < 6; i++)
            {
                for (int j = 0; j < LIENUM; j++)
                {
                    for (int k = 0; k < LIENUM; k++)
                    {
                        //mesh的索引计算公式： 当前面（i） * PERPLANENUM + j * (LIENUM) + k
                        int index = i * PERPLANENUM + j * LIENUM + k;
                        switch (i)
                        {
                            case 0: //前
                                uvs[index] = new Vector2(_TRISECTION + _TRISECTION * j * 1 / (LIENUM - 1), _HALFSECTION + _HALFSECTION * k * 1 / (LIENUM - 1));
                                break;
                            case 1: //左
                                uvs[index] = new Vector2(_TRISECTION * k * 1 / (LIENUM - 1), 1 - _HALFSECTION * j * 1 / (LIENUM - 1));
                                break;
                            case 2: //上
                                uvs[index] = new Vector2(1 - _TRISECTION * k * 1 / (LIENUM - 1), _HALFSECTION + _HALFSECTION * j * 1 / (LIENUM - 1));
                                break;
                            case 3: //下
                                uvs[index] = new Vector2(_TRISECTION * j * 1 / (LIENUM - 1), _HALFSECTION * k * 1 / (LIENUM - 1));
                                break;
                            case 4: //后
                                uvs[index] = new Vector2(_TRISECTION + _TRISECTION * j * 1 / (LIENUM - 1), _HALFSECTION * k * 1 / (LIENUM - 1));
                                break;
                            case 5: //右
                                uvs[index] = new Vector2(_TRISECTION * 2 + _TRISECTION * j * 1 / (LIENUM - 1), _HALFSECTION * k * 1 / (LIENUM - 1));
                                break;
                        }
                    }
                }
            }
            m_Mesh.uv = uvs;

            // 6 faces x 2 triangles x 3 indices = 36 entries; since LIENUM - 1 is 1, the inner
            // loops run once per face and _temp is 6h.
            int[] triangles = new int[6*2*3];
            //6个面，每个面两个三角形构成，每个三角形需要三个索引
            int linenumnow = 3 * 2;
            for (int h = 0; h < 6; h++)//面数
            {
                for (int i = 0; i < LIENUM-1; i++)//构成两个三角形，使用两个循环
                {
                    for (int j = 0; j < LIENUM - 1; j++)//构成两个三角形，使用两个循环
                    {
                        int _temp = linenumnow* h+ (i*2+j*2) * 3;
                        //第一个三角形
                        triangles[_temp]        = h*PERPLANENUM+i*LIENUM + j;
                        triangles[_temp + 1]    = h * PERPLANENUM + (i + 1)* LIENUM + j;
                        triangles[_temp + 2]    = h * PERPLANENUM + i * LIENUM + j + 1;
                        //第二个三角形
                        triangles[_temp + 3]    = h * PERPLANENUM + (i + 1) * LIENUM + j + 1;
                        triangles[_temp + 4]    = h * PERPLANENUM + i * LIENUM + j + 1;
                        triangles[_temp + 5]    = h * PERPLANENUM + (i + 1) * LIENUM + j;
                    }
                }
            }
            m_Mesh.triangles = triangles;

            // Normals are computed from the triangles; because no vertex is shared between faces,
            // each face gets its own flat normal.
            m_Mesh.RecalculateNormals();
        }
    }
}
