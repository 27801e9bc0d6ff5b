// Part of the Unity engine stand-in (stubs/UnityEngine): SkinnedMeshRenderer, as 006's animal avatar
// combines its skins into one; it keeps its mesh, bones and materials as data and draws nothing.
// AvatarIKGoal names the four limbs an IK goal is set for (007's IK config).
namespace UnityEngine
{
    public partial class SkinnedMeshRenderer : Renderer
    {
        // Serialized, so that Instantiate copies the mesh and the bones as Unity does.
        [SerializeField] Mesh m_SharedMesh;
        [SerializeField] Transform[] m_Bones = new Transform[0];
        [SerializeField] Transform m_RootBone;
        public Mesh sharedMesh { get { return m_SharedMesh; } set { m_SharedMesh = value; } }
        public Transform[] bones { get { return m_Bones; } set { m_Bones = value; } }
        public Transform rootBone { get { return m_RootBone; } set { m_RootBone = value; } }
    }

    public enum AvatarIKGoal
    {
        LeftFoot = 0,
        RightFoot = 1,
        LeftHand = 2,
        RightHand = 3
    }
}
