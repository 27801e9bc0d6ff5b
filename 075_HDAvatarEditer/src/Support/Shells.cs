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

    public struct RolePartInfo
    {
    }

    public struct RoleMatColorInfo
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

    public struct AreaIDColorInfo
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

    public enum PHYSIQUE_TYPE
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



    public class CharacterInfo
    {
    }

    public class Character : CharacterBase
    {
    }

    public class Progress
    {
    }

    public delegate void OnCreateCharacterFinished(bool isSuccess, CharacterBase role, List<string> errorMsg);

    public abstract class ApplyBase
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

}