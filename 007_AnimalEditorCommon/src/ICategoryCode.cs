/*
 * Contract that supplies one string code per asset category (root, configs, animation clip,
 * skeleton, skin, slot item, material, texture and shader), plus a Res_ group covering static and
 * dynamic models, animation, config, shader and texture.
 */
namespace AnimalEditor.Common
{
    public interface ICategoryCode
    {
        string Root { get; }
        string AnimalResourceConfig { get; }
        string AnimalConfig { get; }
        string AnimationClip { get; }
        string Skeleton { get; }
        string SkeletonConfig { get; }
        string Skin { get; }
        string SlotItem { get; }
        string Material { get; }
        string Texture2D { get; }
        string Shader { get; }
        string Res_StaticModel { get; }
        string Res_DynamicModel { get; }
        string Res_Animation { get; }
        string Res_Config { get; }
        string Res_Shader { get; }
        string Res_Texture { get; }
    }
}
