/*
 * Base record naming a part and the part it belongs to.
 */
namespace AnimalEditor.Common
{
    public class PartInfo
    {
        public string PartName;
        public string BelongPart;
    }
}
