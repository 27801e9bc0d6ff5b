namespace quadario.Weather.Common
{
    /// <summary>
    /// 资源类型: what an IAssetManager loads a resource id as. The lower-case and upper-case names the
    /// builders use are the same kinds under other names (aliases share the value).
    /// </summary>
    public enum ResType
    {
        AssetBundle = 0,
        GameObject = 1,
        Prefab = 2,
        AudioClip = 3,
        TextAsset = 4,
        Flare = 5,
        ResConfig = 6,
        CubeMap = 7,
        Weather_Shader = 8,
        Weather_Texture = 9,
        WeatherModuleConfig = 10,
        SkyboxModuleConfig = 11,
        StaticSkyConfig = 12,
        DynamicSkyConfig = 13,
        Other = 14,

        prefab = Prefab,
        texture = Weather_Texture,
        shader = Weather_Shader,
        sound = AudioClip,
        textAsset = TextAsset,
        flare = Flare,
        Cubemap = CubeMap,
        TextSource = DynamicSkyConfig,      // a dynamic sky's config (JSON text)
        STATIC_DATA = StaticSkyConfig,      // a static sky's config (JSON text)
        STATIC_SKY_CUBEMAP = CubeMap,
        STATIC_SKY_EFFECT = Prefab,
    }
}
