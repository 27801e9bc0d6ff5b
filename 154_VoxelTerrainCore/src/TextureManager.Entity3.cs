/*
 * Editor-side local texture data that extends common texture data with a submit flag and a tag,
 * and can copy itself field by field.
 */
namespace VoxelTerrainCore
{
    /// <summary>
    /// 编辑器中使用的本地地表数据
    /// </summary>
    public class TextureDataLocal : TextureDataCommon
    {
        public bool isSubmit;

        /// <summary>
        /// Every field, including those inherited from the common and base types, is copied.
        /// Vector2 is a struct, so tilling and offset are separate copies in the clone.
        /// </summary>
        public TextureDataLocal Clone()
        {
            TextureDataLocal localData = new TextureDataLocal();
            localData.nType = nType;
            localData.strJsonGuid = strJsonGuid;
            localData.strName = strName;
            localData.uID = uID;
            localData.tilling = tilling;
            localData.offset = offset;
            localData.rotation = rotation;
            localData.strDiffuseGuid = strDiffuseGuid;
            localData.strSpecularGuid = strSpecularGuid;
            localData.strNormalGuid = strNormalGuid;
            localData.isSubmit = isSubmit;
            localData.strTag = strTag;

            return localData;
        }
        public string strTag = "";
    }
}
