/*
 * A pagination variant on ImageAndTextPagination that shows each toggle as an image only. It
 * clears the toggle's label and refreshes just the sprite on update.
 */
using JetBrains.Annotations;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    class ImagePagination : ImageAndTextPagination
    {
   
        public ImagePagination([NotNull] IPagination proxy) : base(proxy)
        {
        }

        protected override void UpdateToggleIndex(Toggle toggle, int index)
        {
            // Requires a Text somewhere under the toggle, and the index is never displayed.
            toggle.GetComponentInChildren<Text>().text = string.Empty;
        }

        protected override void UpdateToggle(Toggle toggle)
        {
            UpdateSprite(toggle);
        }
    }


}
