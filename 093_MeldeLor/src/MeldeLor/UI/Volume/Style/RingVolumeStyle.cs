/*
 * Lays out a volume control as a 160 by 160 square. The progress bar stretches to fill the whole
 * control, and a 50 by 50 icon is centred over it. The bar's Direction is left unchanged.
 */
using System;
using UnityEngine;

namespace MeldeLor.UI.Volume.Style
{

    public class RingVolumeStyle : IVolumeStyle
    {
        private readonly GameObject _volume;
        public RingVolumeStyle(GameObject volume)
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
            volumeRect.sizeDelta = new Vector2(160, 160);

            var icon = this._volume.transform.Find(VolumeDefine.IconName);
            var build = icon.GetComponent<RectTransform>();
            build.anchorMax = new Vector2(0.5f, 0.5f);
            build.anchorMin = new Vector2(0.5f, 0.5f);
            build.sizeDelta = new Vector2(50, 50);
            build.anchoredPosition3D = new Vector3(0, 0, 0);
            // Unity UI draws later siblings on top of earlier ones, so moving the icon last keeps
            // it visible above the full-size progress bar.
            icon.transform.SetAsLastSibling();

            var progressbar = this._volume.transform.Find(VolumeDefine.ProgressBarName);
            var rect = progressbar.GetComponent<RectTransform>();
            // Anchors at the corners and zero offsets make the bar cover the entire control.
            rect.anchorMax = Vector2.one;
            rect.anchorMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;
            rect.offsetMin = Vector2.zero;
            rect.anchoredPosition3D = Vector3.zero;
        }
    }
}
