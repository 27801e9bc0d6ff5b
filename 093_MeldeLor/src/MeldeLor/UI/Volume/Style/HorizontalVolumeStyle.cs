/*
 * Lays out a volume control horizontally. The whole control is 160 by 15, the icon is a 15 by 15
 * square at the middle of the left edge, and the progress bar fills the rest of the width. The
 * icon and progress bar are found by the child names in VolumeDefine, and the bar's direction is
 * set to Horizontal.
 */
using System;
using UnityEngine;

namespace MeldeLor.UI.Volume.Style
{
    public class HorizontalVolumeStyle : IVolumeStyle
    {
        private readonly GameObject _volume;
        public HorizontalVolumeStyle(GameObject volume)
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
            volumeRect.sizeDelta = new Vector2(160, 15);

            var icon = this._volume.transform.Find(VolumeDefine.IconName);
            var build = icon.GetComponent<RectTransform>();
            // The anchor sits at the middle of the left edge, so the 7.5 x offset is half the
            // icon's 15 width.
            build.anchorMax = new Vector2(0, 0.5f);
            build.anchorMin = new Vector2(0, 0.5f);
            build.sizeDelta = new Vector2(15, 15);
            build.anchoredPosition3D = new Vector3(7.5f, 0, 0);

            var progressbar = this._volume.transform.Find(VolumeDefine.ProgressBarName);
            var progresss = progressbar.GetComponent<ProgressBar>();
            progresss.Direction = Direction.Horizontal;
            var rect = progressbar.GetComponent<RectTransform>();
            // The bar stretches across the width, starting 15 units from the left after the icon,
            // and its offsets of plus and minus 7.5 around the vertical middle give it a height of
            // 15.
            rect.anchorMax = new Vector2(1, 0.5f);
            rect.anchorMin = new Vector2(0, 0.5f);
            rect.offsetMax = new Vector2(0, 7.5f);
            rect.offsetMin = new Vector2(15, -7.5f);
        }
    }
}
