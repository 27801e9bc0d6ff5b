/*
 * Plain records marking an object id as magnet or iron, with an Isstatic flag.
 */
using UnityEngine;
namespace RalvoRo.ForceEngine
{
    public class MagnetObject
    {
        public string ObjectId;
        public bool Isstatic = false;
        public bool IsMagnetObject = true;
    }

    public class IronObject
    {
        public string ObjectId;
        public bool Isstatic = false;
        public bool IsIronObject = true;
    }
}
