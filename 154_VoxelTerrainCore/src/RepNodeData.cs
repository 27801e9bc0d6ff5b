/*
 * Tree node holding a name, tag, tag type and code, linked to its children and parent; the empty
 * constructor leaves listChild null.
 */
using System.Collections.Generic;

namespace VoxelTerrainCore
{
    public class RepNodeData
    {
        public string strName;
        public string strTag;
        public RepNodeType nTagType;
        public RepNodeCode tagCode;
        public List<RepNodeData> listChild;
        public RepNodeData parentNode;

        public RepNodeData(){   }
    }


}
