using UnityEngine;
using UnityEngine.UI;

namespace RichText.Core.Rendering
{
    /// <summary>
    /// Sits on a text display's puppet root. The puppets draw for the rich text, so their material is modified as the
    /// rich text graphic's own would be (by its masks).
    /// </summary>
    public class PuppetManager : MonoBehaviour
    {
        public Material GetModifiedMaterial(Material mat)
        {
            var owner = GetComponentInParent<RichText>();
            var modifier = owner as IMaterialModifier;
            return modifier != null ? modifier.GetModifiedMaterial(mat) : mat;
        }
    }
}
