using UnityEngine;

namespace GarreLor
{
    /// <summary>
    /// The order sets the numeric values, so new members belong at the end.
    /// </summary>
    public enum LoaderResType
    {
        None,
        Texture2D,
        Texture2DAB,
        GameObject,
        Font,
        Shader,
        AudioClip,
        Animation,
        PPT,
        Movie,
        UnityScene,
        Buffer,
        Text,
        ScriptableObject,
        VoxTerrain,
        SkinMateria,
        AnimationArray,
        Prefab,
        TextureList,
        // The names 066's and 070's sequence tracks load clips by.
        RES_ANIMATION = Animation,
        Audio_Extend = AudioClip,
        // The names 073's scene nodes load their objects by (an asset bundle's GameObject, a prefab).
        ASSETBUNDLE = GameObject,
        PREFAB = Prefab,
        // The names 118's sequence adapter loads clips by.
        LOAD_ANIMATION = Animation,
        LOAD_AUDIOCLIP = AudioClip,
        // The name 098's PDF object loads its file's bytes by.
        LOADER_RESTYPE_PDF = Buffer,
        // The names 154's terrain loads by: a config file as text, a model, a terrain file, a texture.
        UnknownFile = Text,
        MVModel = GameObject,
        Stream = Buffer,
        Texture = Texture2D,
        // The names 117's sequence tracks load a character's clips and voice by.
        AnimationClip = Animation,
        Audio = AudioClip,
        // The names 036's e-book builders load models and videos by.
        Scene = UnityScene,
        Video = Movie,
        // The names 104's cover loader and 045 load a texture by.
        TEXTURE = Texture2D,
        Png = Texture2D,
        // The names 031's reader loads a page image, a video and a 3D model by.
        TEXTURE2D = Texture2D,
        LOAD_SPRITE = Texture2D,
        VIDEO = Movie,
        Asset = GameObject,
    }

    /// <summary>
    /// LoadData starts in Waiting.
    /// </summary>
    public enum LoadStatus
    {
        Waiting,
        Loading,
        Finished
    }
}
