/*
 * Base class for the panorama mesh builders. A subclass constructor calls Create, which runs the
 * overridable CreateMesh to fill m_Mesh. It then runs CreateObj, which makes a GameObject whose
 * MeshFilter holds that mesh and applies ResetObjTrans and SetupRenderer. The copy-style subclass
 * constructors set m_Mesh themselves and call CreateObj directly, so CreateMesh never runs for
 * them.
 */
using UnityEngine;

namespace OBMENEX
{
    /// <summary>
    /// 生成Mesh基类
    /// </summary>
    public class PBaseMesh
    {
        /// <summary>
        /// This flag is static, so every mesh shares it. SetupRenderer is the only reader, so the
        /// flag must be set before an object is created for the video shader to be picked.
        /// </summary>
        public static bool isVideo = false;
        protected const float PI = 3.1415925F;
        protected const float HalfPI = 1.5707963F;
        protected Mesh m_Mesh = null;
        protected GameObject m_MeshObj;

        private string m_name;
        public Mesh GetMesh()
        {
            return m_Mesh;
        }

        public GameObject OrgMeshObj
        {
            get
            {
                // When no object exists, this rebuilds it using the name that the last CreateObj
                // stored in m_name.
                if(null == m_MeshObj)
                {
                    Create(m_name);
                }

                if (null != m_Mesh)
                {
                    m_MeshObj.GetComponent<MeshFilter>().mesh = m_Mesh;
                }
               
                return m_MeshObj;
            }
        }

        public void SetupRenderer()
        {
            MeshRenderer r = m_MeshObj.GetComponent<MeshRenderer>();
            if (r == null)
            {
                r = m_MeshObj.AddComponent<MeshRenderer>();
            }

            string shader = "Custom/Unlit_SphereInside";
            Debug.LogWarning("isVideo  " + isVideo);
            if (isVideo) 
            {
                shader = "Custom/Unlit_SphereInside_New";
            }
            
            // Each call makes a new Material instance.
            r.sharedMaterial = new Material(Shader.Find(shader));
        }

        public virtual void ResetObjTrans()
        {
            m_MeshObj.transform.position = new Vector3(0, 0, 0);
            m_MeshObj.transform.localScale = new Vector3(5, 5, 5);
            m_MeshObj.transform.eulerAngles = new Vector3(0, 0, 0);
        }

        public virtual void ResetMeshUV(int type)
        {
           
        }

        protected void Create(string name)
        {
            CreateMesh();
            CreateObj(name);
        }

        protected virtual void CreateObj(string name)
        {
            m_name = name;
            m_MeshObj = new GameObject(name);
            ResetObjTrans();
            m_MeshObj.AddComponent<MeshFilter>().mesh = m_Mesh;
           
            SetupRenderer();
        }

        protected virtual void CreateMesh()
        {
        }

        /// <summary>
        /// Only vertices, triangles and uv are copied; normals are not carried over. Vertices are
        /// assigned first because Unity checks triangle indices against the current vertex count.
        /// </summary>
        protected Mesh CloneMesh(Mesh org)
        {
            Mesh tmpMesh = new Mesh();
            tmpMesh.vertices = org.vertices;
            tmpMesh.triangles = org.triangles;
            tmpMesh.uv = org.uv;
            return tmpMesh;
        }
    }
}
