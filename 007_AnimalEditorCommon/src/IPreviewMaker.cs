namespace AnimalEditor.Common
{
    public enum TextureType
    {
        None,
        Normal,
        Assetbundle,
    }
    public interface IPreviewMaker
    {
        void Make(TextureType textureType, string source, int w, int h, string dest);
    }
}
