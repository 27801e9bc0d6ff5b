/*
 * Defines the projection surfaces that show a video or image texture, with one class for each
 * surface shape in a single form and a two-eye form. A surface gets its mesh objects from
 * LMeshDataManager only when Active is called. After that, the same one or two GameObjects receive
 * positions, rotations, scales and textures through ForEachEye, which skips an eye that is still
 * null. Each two-eye class derives from its single class, keeps its left mesh, adds a right mesh
 * and retags m_Type. The image layout mappers only report an IMG_LAYOUT_FORMAT, for use as a key.
 */
using System;
using UnityEngine;
using CustomType;

namespace CustomType
{
    /// <summary>Tells listeners which display device the projection is shown on (LProjecteeManager.m_SeportDeviceCg).</summary>
    [Serializable]
    public class CustomDeviceUnityEvent : UnityEngine.Events.UnityEvent<DEVICE_TYPE>
    {
    }
}

namespace OBMENEX
{
    /// <summary>
    /// A projection surface of LProjecteeManager: the mesh object of the left eye (every surface) and of the right
    /// eye (the dual ones, on the layers LeftView and RightView, each eye showing its half of a top/bottom image),
    /// shown by Active(texture) and hidden by DeActive. The meshes come from LMeshDataManager.
    /// </summary>
    public abstract class CLProjecteeBase
    {
        /// <summary>
        /// The base constructor sets this to the single type, and each two-eye constructor
        /// overwrites it, so it always names the most derived shape.
        /// </summary>
        public PROJECT_TYPE m_Type;
        /// <summary>
        /// Null until the first Active. Every other member checks it before use, so calls made
        /// before Active do nothing.
        /// </summary>
        public GameObject m_left;
        /// <summary>
        /// Assigned only for a two-eye surface. On a single surface it stays null, and ForEachEye
        /// then touches only the left eye.
        /// </summary>
        public GameObject m_right;
        /// <summary>
        /// The last texture passed to either UpdateTex, kept so UpdateGetTexName can report its
        /// name.
        /// </summary>
        protected Texture2D m_Texture;

        protected CLProjecteeBase(PROJECT_TYPE type)
        {
            m_Type = type;
        }

        /// <summary>The left eye's mesh (made on first use).</summary>
        protected abstract PBaseMesh LeftMesh { get; }

        /// <summary>The right eye's mesh; null for a single surface.</summary>
        protected virtual PBaseMesh RightMesh { get { return null; } }

        /// <summary>
        /// Reads RightMesh on every use, which goes back to LMeshDataManager. A two-eye class whose
        /// right mesh is still null is treated as single.
        /// </summary>
        protected bool IsDual { get { return RightMesh != null; } }

        public virtual void Active(Texture2D tex)
        {
            // The mesh objects are looked up again on each call, so Active can follow DeActive and
            // uses whatever LMeshDataManager holds at that time.
            m_left = LeftMesh.OrgMeshObj;
            if (IsDual)
            {
                m_right = RightMesh.OrgMeshObj;
                // Each eye's mesh is replaced with the one CgMeshUVUp or CgMeshUVDown builds from
                // it: the left eye takes the upper variant and the right eye the lower. This is
                // redone on every Active.
                m_left.GetComponent<MeshFilter>().mesh = LMeshDataManager.Instance().CgMeshUVUp(LeftMesh.GetMesh());
                m_right.GetComponent<MeshFilter>().mesh = LMeshDataManager.Instance().CgMeshUVDown(RightMesh.GetMesh());
                // NameToLayer returns -1 for a layer that is not defined in the project, and Unity
                // rejects -1 as a GameObject layer, so the layers LeftView and RightView must
                // exist.
                m_left.layer = LayerMask.NameToLayer("LeftView");
                m_right.layer = LayerMask.NameToLayer("RightView");
                m_right.SetActive(true);
            }
            m_left.SetActive(true);
            // Runs after both eyes are assigned, so the texture reaches the right eye too.
            UpdateTex(tex);
        }

        /// <summary>
        /// Only hides the objects. The references stay, so later SetPosition or UpdateTex calls
        /// still reach the hidden objects.
        /// </summary>
        public virtual void DeActive()
        {
            if (m_left != null) m_left.SetActive(false);
            if (m_right != null) m_right.SetActive(false);
        }

        /// <summary>
        /// Both eyes get the same world position, rotation and local scale; they differ only by
        /// mesh and layer.
        /// </summary>
        public void SetPosition(Vector3 pos) { ForEachEye(go => go.transform.position = pos); }
        public void SetRotation(Vector3 rot) { ForEachEye(go => go.transform.eulerAngles = rot); }
        public void SetScale(Vector3 scale) { ForEachEye(go => go.transform.localScale = scale); }

        public void UpdateTex(Texture2D tex)
        {
            m_Texture = tex;
            // sharedMaterial is the material asset itself rather than a per-renderer copy, so
            // every renderer that shares it shows the new texture.
            ForEachEye(go => go.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = tex);
        }

        /// <summary>Video as Y and UV planes (iOS): the Y plane is shown, the UV plane kept on the material.</summary>
        public void UpdateTex(Texture2D yTex, Texture2D uTex, int width, int height)
        {
            // m_Texture records the Y plane, so UpdateGetTexName reports the Y texture's name.
            m_Texture = yTex;
            ForEachEye(go =>
            {
                var material = go.GetComponent<MeshRenderer>().sharedMaterial;
                material.mainTexture = yTex;
                // The UV plane goes to the material property _UVTex, so the material's shader must
                // declare that property for the plane to be used.
                material.SetTexture("_UVTex", uTex);
            });
        }

        public string UpdateGetTexName()
        {
            // Returns an empty string when no texture has been set yet.
            return m_Texture != null ? m_Texture.name : "";
        }

        void ForEachEye(Action<GameObject> action)
        {
            if (m_left != null) action(m_left);
            if (m_right != null) action(m_right);
        }
    }

    public class CLProjectee_360Panorame : CLProjecteeBase
    {
        public CLProjectee_360Panorame() : base(PROJECT_TYPE.SPHERE_360) { }
        /// <summary>
        /// LMeshDataManager is queried each time the property is read, not once at construction.
        /// </summary>
        protected override PBaseMesh LeftMesh { get { return LMeshDataManager.Instance().P360SphereMeshLeft; } }
    }

    public class CLProjectee_360Panor_Dual : CLProjectee_360Panorame
    {
        /// <summary>
        /// The base constructor has already stored SPHERE_360 through CLProjectee_360Panorame, and
        /// this line overwrites it. Every other two-eye class below works the same way.
        /// </summary>
        public CLProjectee_360Panor_Dual() { m_Type = PROJECT_TYPE.SPHERE_360_DUAL; }
        protected override PBaseMesh RightMesh { get { return LMeshDataManager.Instance().P360SphereMeshRight; } }
    }

    public class CLProjectee_180Panorame : CLProjecteeBase
    {
        public CLProjectee_180Panorame() : base(PROJECT_TYPE.SPHERE_180) { }
        protected override PBaseMesh LeftMesh { get { return LMeshDataManager.Instance().P180SphereMeshLeft; } }
    }

    public class CLProjectee_180Panor_Dual : CLProjectee_180Panorame
    {
        public CLProjectee_180Panor_Dual() { m_Type = PROJECT_TYPE.SPHERE_180_DUAL; }
        protected override PBaseMesh RightMesh { get { return LMeshDataManager.Instance().P180SphereMeshRight; } }
    }

    public class CLProjectee_360PanorCylinder : CLProjecteeBase
    {
        public CLProjectee_360PanorCylinder() : base(PROJECT_TYPE.CYLINDER_360) { }
        protected override PBaseMesh LeftMesh { get { return LMeshDataManager.Instance().P360CylinderMeshLeft; } }
    }

    public class CLProjectee_360PanorCylinder_Dual : CLProjectee_360PanorCylinder
    {
        public CLProjectee_360PanorCylinder_Dual() { m_Type = PROJECT_TYPE.CYLINDER_360_DUAL; }
        protected override PBaseMesh RightMesh { get { return LMeshDataManager.Instance().P360CylinderMeshRight; } }
    }

    public class CLProjectee_180PanorCylinder : CLProjecteeBase
    {
        public CLProjectee_180PanorCylinder() : base(PROJECT_TYPE.CYLINDER_180) { }
        protected override PBaseMesh LeftMesh { get { return LMeshDataManager.Instance().P180CylinderMeshLeft; } }
    }

    public class CLProjectee_180PanorCylinder_Dual : CLProjectee_180PanorCylinder
    {
        public CLProjectee_180PanorCylinder_Dual() { m_Type = PROJECT_TYPE.CYLINDER_180_DUAL; }
        protected override PBaseMesh RightMesh { get { return LMeshDataManager.Instance().P180CylinderMeshRight; } }
    }

    public class CLProjectee_Plane : CLProjecteeBase
    {
        public CLProjectee_Plane() : base(PROJECT_TYPE.PLANE) { }
        protected override PBaseMesh LeftMesh { get { return LMeshDataManager.Instance().PNormalPlaneMeshLeft; } }
    }

    public class CLProjectee_Plane_Dual : CLProjectee_Plane
    {
        public CLProjectee_Plane_Dual() { m_Type = PROJECT_TYPE.PLANE_DUAL; }
        protected override PBaseMesh RightMesh { get { return LMeshDataManager.Instance().PNormalPlaneMeshRight; } }
    }

    public class CLProjectee_Cube : CLProjecteeBase
    {
        public CLProjectee_Cube() : base(PROJECT_TYPE.CUBE) { }
        protected override PBaseMesh LeftMesh { get { return LMeshDataManager.Instance().PCubeMeshLeft; } }
    }

    public class CLProjectee_Cube_Dual : CLProjectee_Cube
    {
        public CLProjectee_Cube_Dual() { m_Type = PROJECT_TYPE.CUBE_DUAL; }
        protected override PBaseMesh RightMesh { get { return LMeshDataManager.Instance().PCubeMeshRight; } }
    }

    public class CLProjectee_LiGuangPanorame : CLProjecteeBase
    {
        public CLProjectee_LiGuangPanorame() : base(PROJECT_TYPE.LiGuang_360) { }
        protected override PBaseMesh LeftMesh { get { return LMeshDataManager.Instance().PLiGuangMeshLeft; } }
    }

    public class CLProjectee_LiGuangPanorame_Dual : CLProjectee_LiGuangPanorame
    {
        public CLProjectee_LiGuangPanorame_Dual() { m_Type = PROJECT_TYPE.LiGuang_360_Dual; }
        protected override PBaseMesh RightMesh { get { return LMeshDataManager.Instance().PLiGuangRight; } }
    }

    /// <summary>How a source image holds its views (one, left/right or top/bottom); LProjecteeManager keys them by Format.</summary>
    public abstract class ImgLayout_BaseMapper
    {
        /// <summary>
        /// The single value a mapper stands for; each subclass returns a constant.
        /// </summary>
        public abstract IMG_LAYOUT_FORMAT Format { get; }
    }

    public class ImgNormalLayout_Mapper : ImgLayout_BaseMapper
    {
        public override IMG_LAYOUT_FORMAT Format { get { return IMG_LAYOUT_FORMAT.NORMAL; } }
    }

    public class ImgLRLayout_Mapper : ImgLayout_BaseMapper
    {
        public override IMG_LAYOUT_FORMAT Format { get { return IMG_LAYOUT_FORMAT.DUAL_LR; } }
    }

    public class ImgTBLayout_Mapper : ImgLayout_BaseMapper
    {
        public override IMG_LAYOUT_FORMAT Format { get { return IMG_LAYOUT_FORMAT.DUAL_TB; } }
    }
}
