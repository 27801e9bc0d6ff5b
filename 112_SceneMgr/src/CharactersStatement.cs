using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace SceneMgr
{
    internal class CharactersStatement
    {
        public const string _3DP = "_3dp";
        public const string KEY = "key";
        public const string CONTENT = "content";
        public const string INFO = "info";
        public const string OBJ = "obj";
        public const string TYPE = "type";
        public const string SRC = "src";
        public const string POSITION = "position";
        public const string ROTATION = "rotation";
        public const string SCALE = "scale";
        public const string GUID = "guid";
        public const string RESID = "resID";
        public const string IsActive = "isActive";
        public const string NAME = "name";
        public const string COMP = "comp";
        public const string LUA = "lua";
        public const string TRANSFORM = "transform";
        /// <summary>
        /// 此值不能修改 破坏兼容性
        /// </summary>
        public const string SEQ = "seq";
        public const string OLDSEQ = "sequence";
        public const string BUILDPARAM = "buildParam";
        public const string RECTTRANSFORM = "recttransform";
        public const string ANCHORMAX = "anchormax";
        public const string ANCHORMIN = "anchormin";
        public const string SIZEDELTA = "sizedelta";
        public const string PIVOT = "pivot";
        public const string HANG = "hang";
        public const string PARENT = "parent";
        public const string INSTDATA = "instData";
        public const string ACDATA = "ACData"; 
        public const string FACTORYINSTDATA = "factoryInstData";
        public const string CUSTOMINSTDATA = "customInstData";
        public const string HIERARCHYITEM = "hierarchyitem";
        public const string HIERARCHYITEMID = "itemID";
    }
}
