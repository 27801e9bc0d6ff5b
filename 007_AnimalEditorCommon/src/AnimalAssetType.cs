namespace AnimalEditor.Common
{
    public enum AnimalAssetType
    {
        AnimalResourceConfig = 0,
        AnmialConfig,
        Skeleton,
        SkeletonConfig,
        Dmap,
        DmapAssetbundle,
        DmapSOAssetbundle,
        Texture2D,
        TextureNormal,
        TextureAssetbundle,
        Shader,
        MaterialConfig,
        Skin,
        SkinConfig,
        AnimationClip,
        AnimationClipArray,
        AnimationStateMachineConfig,
        BinTexture,
        SlotItem,
        SlotItemConfig,
        DecalConfig,
        AnmialResourcePreview,
        AnmialPreview,
        PopulationConfig,
        FormationConfig,
        AnimalAudioClip,
        Other = 31,
    }
}
