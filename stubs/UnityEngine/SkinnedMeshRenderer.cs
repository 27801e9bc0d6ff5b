// Part of the Unity engine stand-in (stubs/UnityEngine): SkinnedMeshRenderer, as 006's animal avatar
// combines its skins into one; it keeps its mesh, bones and materials as data and draws nothing.
// AvatarIKGoal names the four limbs an IK goal is set for (007's IK config).
namespace UnityEngine
{
    public partial class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
    }

    public enum AvatarIKGoal
    {
        LeftFoot = 0,
        RightFoot = 1,
        LeftHand = 2,
        RightHand = 3
    }
}
