using System;
using System.Collections.Generic;
using UnityEngine;

namespace HDAvatarEditer
{
    public struct BoneInfo
    {
    }

    public struct SubpartBSInfo
    {
    }

    public struct RolePartObj
    {
    }

    public struct DmapVerticesInfo
    {
    }

    public struct ReletiveModifierInfo
    {
    }

    public struct MatRelativeTex
    {
    }

    public struct BSInfo
    {
    }

    public struct DMapTexInfo
    {
    }



    public struct AreaMaskInfo
    {
    }

    public struct VirtualVertexInfo_Bone
    {
    }

    public struct RangeValue
    {
    }

    public struct SkinTemplateInfo
    {
    }

    public struct MorphBSInfo
    {
    }

    public struct SubPartMatInfo
    {
    }

    public struct SkeletonModifyInfo
    {
    }

    public struct ResDownloadInfo
    {
    }

    public struct PluginInfo
    {
    }

    public struct LiftShoeBoneInfo
    {
    }

    public struct DynamicBoneConfig
    {
    }

    public struct DynamicBoneColliderConfig
    {
    }

    public struct DmapByteInfo
    {
    }

    public struct ChangeBoneInfo
    {
    }


    public class ColorRangeInfo
    {
    }

    public class RoleStyleConfig
    {
    }

    public class PartColorMaskInfo
    {
    }



    public enum NDREnv
    {
    }

    public enum DEFORMATIONCONFIG
    {
    }


    public enum CONFIGTYPE
    {
    }

    public enum MODIFYDECALTYPE
    {
    }

    public enum ApplyType
    {
    }

    public interface IResCacheInfo
    {
    }







    public interface IApply
    {
        ApplyType Type { get; }
        void Apply(Action callback);
        void RemoveApply();
    }

    public abstract class ApplyBase : IApply
    {
        public CharacterBase Owner;
        public ApplyBase(CharacterBase C) { Owner = C; }
        public abstract ApplyType Type { get; }
        public abstract void Apply(Action callback);
        public abstract void RemoveApply();
    }

    public struct ModifierDataHair
    {
    }

    public struct ModifierDataRoleConfig
    {
    }

    public struct ModifierDataAdjustBone
    {
    }

    public struct LoadedMorphData
    {
    }

    public struct LoadSkeletonResult
    {
    }

    public struct RolePartDescriptor
    {
    }

    public struct RoleMatsInfo
    {
    }

    public struct SkinMatInfo
    {
    }

    public struct DefaultPartInfo
    {
    }

    public struct MatResultInfo
    {
    }

    public struct BpartReletiveBWInfo
    {
    }

    public struct BpartReletiveSkeletonInfo
    {
    }

    public class AreaPaint
    {
    }

    public class NormalSolver
    {
    }

    public class VertexProcessHelper
    {
    }

    public class UCombineSkinnedMgr
    {
    }

    public class MatLoaderWorker
    {
    }

    public class LoaderModifierSkeletonInfo
    {
    }

    public class LoaderBpartRealtiveBWinfo
    {
    }

    public class TexMaskLoadRequest
    {
    }

    public class MultiLoaderComponent
    {
    }

    public class BetterStreamingAssets
    {
    }

    public class RetargetAvatar : MonoBehaviour
    {
    }

    public class AttachDoubleMesh : MonoBehaviour
    {
    }

    public enum MODIFYBONETYPE
    {
    }

    public enum Ajust_Type
    {
    }

    public enum EMMagageDIctType
    {
    }

    public struct ModifierDataMorph
    {
    }

    public static class ShaderIDs
    {
    }
}
