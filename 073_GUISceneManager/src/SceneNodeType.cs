namespace GUISceneManager
{
   /// <summary>
   /// Unknown is the zero value, so an unset field reads as Unknown.
   /// </summary>
   public  enum SceneNodeType
    {
        Unknown,//未知类型
        Empty,//空物体
        Camera,//摄像机
        Link3DP,//连接3DP
        Copy3DP,//拷贝3DP
        GUI,//GUI3DP
        // The 3DP framework's node types that 101's player shell creates: asset bundles (a scene bundle, a model
        // bundle) are DefaultNodes; the others (avatars, terrain, panoramas, animals) are custom types built by the factory FactoryConfig.xml names for them.
        ASSET_BUNDLE,
        PLAIN_ASSET_BUNDLE,
        AVATAR3D_ONLINE,
        ROOT_3DGEOMETRY_EARTH_SURFACE,
        ROOT_3DGEOMETRY_HDP_PANORAMA,
        ANIMAL,
        // The e-book's node types (030 loads each book into a scene of its own): an EPUB book and a PDF document are
        // custom types (036's EpubFactory, 098's PDFFactory, as FactoryConfig.xml names them); a model is a bundle's, a DefaultNode.
        BookEpub,
        PDFDocument,
        Model,
    }
}
