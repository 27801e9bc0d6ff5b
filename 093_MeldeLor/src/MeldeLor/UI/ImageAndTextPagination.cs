using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// The page buttons' sprites a pagination shows.
    /// </summary>
    public interface IPagination
    {
        Sprite NormalSprite { get; }
        Sprite SelectedSprite { get; }
    }

    /// <summary>
    /// Page buttons (toggles) showing their page number and the pagination's sprites.
    /// </summary>
    internal class ImageAndTextPagination
    {
        protected readonly IPagination Proxy;

        public ImageAndTextPagination([NotNull] IPagination proxy)
        {
            if (proxy == null)
            {
                throw new ArgumentNullException(nameof(proxy));
            }
            Proxy = proxy;
        }

        /// <summary>
        /// Shows the page of the given index on the toggle.
        /// </summary>
        public void Refresh(Toggle toggle, int index)
        {
            UpdateToggleIndex(toggle, index);
            UpdateToggle(toggle);
        }

        protected virtual void UpdateToggleIndex(Toggle toggle, int index)
        {
            toggle.GetComponentInChildren<Text>().text = (index + 1).ToString();
        }

        protected virtual void UpdateToggle(Toggle toggle)
        {
            UpdateSprite(toggle);
        }

        protected void UpdateSprite(Toggle toggle)
        {
            var background = toggle.targetGraphic as Image;
            if (background != null) background.sprite = Proxy.NormalSprite;
            var check = toggle.graphic as Image;
            if (check != null) check.sprite = Proxy.SelectedSprite;
        }
    }
}
