/*
 * Holds the element and attribute name strings for scene XML, plus four small classes that link a
 * RootNode scene to an XmlDocument on disk or in memory. Each class does all its work in its
 * constructor, passing the scene to the base class and then calling the base Read or Write with a
 * document.
 */
using System.Xml;
using UnityEngine;
using ResTransfer;
using System.IO;

namespace GUISceneManager
{
    class CharactersStatement
    {
        public const string _3DP = "_3dp";
        public const string KEY = "key";
        public const string CONTENT = "content";
        public const string INFO = "info";
        public const string OBJ = "obj";
        public const string TYPE = "type";  // ResPicker.TypeName = type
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
        public const string SEQ = "seq";
        public const string OLDSEQ = "sequence";
        public const string BUILDPARAM = "buildParam";

        // RectTransform Things
        public const string RECTTRANSFORM = "recttransform";
        public const string ANCHORMAX = "anchormax";
        public const string ANCHORMIN = "anchormin";
        public const string SIZEDELTA = "sizedelta";
        public const string PIVOT = "pivot";
        public const string HANG = "hang";
        public const string PARENT = "parent";
    }

    class XmlFileReader : XmlSceneDataReader
    {
        public XmlFileReader(string fileName, RootNode scene)
            : base(scene)
        {
            // A missing file leaves xmlDoc null, so Read is skipped and construction ends without
            // reading or throwing; malformed XML in an existing file makes Load throw.
            XmlDocument xmlDoc = null;
            if (File.Exists(fileName))
            {
                xmlDoc = new XmlDocument();
                xmlDoc.Load(fileName);
            }

            if (xmlDoc != null)
            {
                Read(xmlDoc);
            }
        }
    }

    class XmlMemoryReader : XmlSceneDataReader
    {
        /// <summary>
        /// A null document is ignored, so nothing is read into the scene.
        /// </summary>
        public XmlMemoryReader(XmlDocument xmlDoc, RootNode scene)
            : base(scene)
        {
            if (xmlDoc != null)
            {
                Read(xmlDoc);
            }
        }
    }

    class XmlFileWriter : XmlSceneDataWriter
    {
        public XmlFileWriter(RootNode scene, string fileName)
            : base(scene)
        {
            // A new empty document is built each time, and Write must run before Save so the file
            // gets the scene's contents; Save replaces any existing file at that path.
            XmlDocument xmlDoc = new XmlDocument();
            Write(xmlDoc);
            xmlDoc.Save(fileName);
        }
    }

    class XmlMemoryWriter : XmlSceneDataWriter
    {
        /// <summary>
        /// Writes into the caller's document, which the caller must save; a null document is
        /// skipped.
        /// </summary>
        public XmlMemoryWriter(RootNode scene, XmlDocument xmlDoc)
            : base(scene)
        {
            if (xmlDoc != null)
            {
                Write(xmlDoc);
            }
        }
    }
}
