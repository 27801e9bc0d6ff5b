using System.Linq;
using AnimalEditor.Common.Utils;
using UnityEngine;

namespace AnimalEditor.Common
{
    public static class StringSeparatorExtensions
    {
        public const char Separator = ',';

        /// <summary>
        /// Joins two ids with ',' (a mixed id, e.g. a local and a cloud one): empty sides and ids
        /// already in the list are left out.
        /// </summary>
        public static string AppendWithSeparator(this string self, string other)
        {
            if (string.IsNullOrEmpty(self)) return other;
            if (string.IsNullOrEmpty(other)) return self;
            var ids = self.Split(Separator).ToList();
            foreach (var id in other.Split(Separator))
            {
                if (!ids.Contains(id)) ids.Add(id);
            }
            return string.Join(Separator.ToString(), ids);
        }
    }

    /// <summary>A texture loaded at a level of detail.</summary>
    public class LodAssetInfo
    {
        public Texture2D Object;
        public int Lod;
    }

    /// <summary>A skin's own config file (a skin model's materials, D-maps and spring bones).</summary>
    public static class SkinConfig
    {
        public static ArcSkin LoadXml(string xml)
        {
            return XmlUtils.LoadFromXml<ArcSkin>(xml);
        }
    }

    public static class TransformBoundsExtensions
    {
        /// <summary>The world bounds of every renderer under the transform (its position alone if none).</summary>
        public static Bounds GetTransformBounds(this Transform transform)
        {
            var renderers = transform.GetComponentsInChildren<Renderer>();
            if (renderers.Length == 0) return new Bounds(transform.position, Vector3.zero);
            var bounds = renderers[0].bounds;
            for (int i = 1; i < renderers.Length; i++) bounds.Encapsulate(renderers[i].bounds);
            return bounds;
        }
    }
}
