using System.Collections.Generic;
using LitJson;

// The sub-namespaces that some files import. Every type those files use sits in RenlaVia itself
// (LinkData.cs and MechanicEngine.cs reach them with no import), so these hold nothing.
namespace RenlaVia.LinkedFrames { }
namespace RenlaVia.Utils { }

namespace RenlaVia
{
    /// <summary>
    /// Ids for registered mechanic objects.
    /// </summary>
    internal static class GuidGenerate
    {
        public static string GetGuid()
        {
            return System.Guid.NewGuid().ToString();
        }
    }

    /// <summary>
    /// A copy of a vector with one component replaced.
    /// </summary>
    internal static class SetVector3Util
    {
        public static UnityEngine.Vector3 SetY(UnityEngine.Vector3 v, float y)
        {
            v.y = y;
            return v;
        }
    }

    /// <summary>
    /// JSON text of a list (public properties and fields of each item), through LitJson.
    /// </summary>
    internal static class JsonHelper
    {
        public static string ListToJson<T>(List<T> list)
        {
            return JsonMapper.ToJson(list);
        }
    }
}
