/*
 * Lays out a volume control vertically. The control is 30 by 160, a 30 by 30 icon sits at the
 * bottom centre, and the progress bar runs up the middle above the icon. The icon and bar are
 * found by the child names in VolumeDefine, and the bar's direction is set to Vertical.
 */
using System;
using UnityEngine;

namespace MeldeLor.UI.Volume.Style
{
    public class VerticalVolumeStyle : IVolumeStyle
    {
        private readonly GameObject _volume;
        public VerticalVolumeStyle(GameObject volume)
        {
            if (volume == null)
            {
                throw new ArgumentNullException("volume");
            }
            _volume = volume;
        }
        public void Show()
        {
            var volumeRect = this._volume.GetComponent<RectTransform>();
            volumeRect.sizeDelta = new Vector2(30, 160);

            var icon = this._volume.transform.Find(VolumeDefine.IconName);
            var build = icon.GetComponent<RectTransform>();
            // The anchor sits at the bottom centre, so the y offset of 15 is half the icon's 30
            // height.
            build.anchorMax = new Vector2(0.5f, 0f);
            build.anchorMin = new Vector2(0.5f, 0f);
            build.sizeDelta = new Vector2(30, 30);
            build.anchoredPosition3D = new Vector3(0, 15, 0);

            var progressbar = this._volume.transform.Find(VolumeDefine.ProgressBarName);
            var progresss = progressbar.GetComponent<ProgressBar>();
            progresss.Direction = Direction.Vertical;
            var rect = progressbar.GetComponent<RectTransform>();
            // The bar is anchored at the horizontal centre and stretched to full height. Offsets
            // of -10 and 10 make it 20 wide, and the bottom offset of 30 starts it above the icon.
            rect.anchorMax = new Vector2(0.5f, 1);
            rect.anchorMin = new Vector2(0.5f, 0f);
            rect.offsetMax = new Vector2(10, 0);
            rect.offsetMin = new Vector2(-10, 30);
        }
    }
}
