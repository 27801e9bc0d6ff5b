using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// Binds a video player's progress bar (a PlayProgress) to its player: while a video plays, the bar follows the
    /// proxy's progress; a press on the bar or the end of a drag seeks the video to the bar's value.
    /// </summary>
    public class VideoPlayProgress : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IEndDragHandler
    {
        private bool _pressed;

        public VideoPlayer VideoPlayer { get; set; }

        private Slider Slider => GetComponent<PlayProgress>().Slider;

        public void OnPointerDown(PointerEventData eventData)
        {
            _pressed = true;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            _pressed = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // A drag seeks when it ends; a plain press seeks on release.
            if (!eventData.dragging)
            {
                Seek();
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            Seek();
        }

        private void Seek()
        {
            _pressed = false;
            if (VideoPlayer != null && Slider.interactable)
            {
                VideoPlayer.Seek(Slider.normalizedValue);
            }
        }

        private void Update()
        {
            if (_pressed || VideoPlayer == null || VideoPlayer.PlayerProxy == null || !VideoPlayer.IsPlaying)
            {
                return;
            }

            Slider.SetValueWithoutNotify(Mathf.Lerp(Slider.minValue, Slider.maxValue, VideoPlayer.PlayerProxy.Progress));
        }
    }
}
