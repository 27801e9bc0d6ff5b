/*
 * A part whose bones are listed under the member name Boneinfo.
 */
using AnimalEditor.Common.Xml;

namespace AnimalEditor.Common
{
    public class BonePartInfo : PartInfo
    {
        [XmlMemeber("Boneinfo")]
        public BoneInfo[] BoneInfos;
    }
}
