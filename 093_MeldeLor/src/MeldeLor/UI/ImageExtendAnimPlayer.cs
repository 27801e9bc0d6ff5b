/*
 * Flip-book animator that steps through a list of sprites and writes each one to an Image, or to a
 * SpriteRenderer if there is no Image on the object. Play, Pause and Stop work by toggling
 * enabled, which switches the Update loop on and off. Each Update scales the base framerate by a
 * curve sampled at the playback position, and the sign of the result sets the direction. Once the
 * frame interval has passed, DoUpdate moves one frame, wrapping or stopping at the ends and
 * raising FinishEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace MeldeLor.UI
{
    [DisallowMultipleComponent]
    public class ImageExtendAnimPlayer : MonoBehaviour
    {
        private List<Sprite> _frames = new List<Sprite>();
        public List<Sprite> Frames { get { return _frames; } set { _frames = value; } }
        public float Framerate { get { return framerate; } set { framerate = value; } }
        public bool IgnoreTimeScale { get { return ignoreTimeScale; } set { ignoreTimeScale = value; } }
        public bool Loop { get { return loop; } set { loop = value; } }
        [SerializeField]
        private float framerate = -24f;
        [SerializeField]
        private bool ignoreTimeScale = true;
        [SerializeField]
        private bool loop = true;
        [SerializeField]
        private AnimationCurve curve = new AnimationCurve(new Keyframe(0, 1, 0, 0), new Keyframe(1, 1, 0, 0));

        private int currentFrameIndex = 0;
        private float timer = 0;
        private float currentFramerate = 20;

        private Image image;
        private SpriteRenderer spriteRenderer;
        public event Action FinishEvent;

        public void Reset()
        {
            // Only the index is reset; the timer keeps the time of the last step.
            currentFrameIndex = 0;
        }
        public void Play()
        {
            this.enabled = true;
        }

        public void RePlay()
        {
            Reset();
            Play();
        }

        public void Pause()
        {
            this.enabled = false;
        }

        public void Stop()
        {
            Pause();
            Reset();
        }

        private void Start()
        {
            image = GetComponent<Image>();
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        private void Update()
        {
            if (_frames == null || _frames.Count == 0)
            {
                enabled = false;
                return;
            }

            float t = curve.Evaluate((float)currentFrameIndex / _frames.Count);
            float scaledFramerate = t * framerate;
            // A zero multiplier freezes playback on the current frame without disabling the
            // component.
            if (scaledFramerate == 0)
            {
                return;
            }
            currentFramerate = scaledFramerate;
            float currentTime = ignoreTimeScale ? Time.unscaledTime : Time.time;
            float frameInterval = Mathf.Abs(1f / scaledFramerate);
            // At most one frame advances per Update, so rates faster than the display rate play
            // slower than set.
            if (currentTime - timer > frameInterval)
            {
                DoUpdate();
            }
        }

        private void DoUpdate()
        {
            int tmpIndex = currentFrameIndex + (int)Mathf.Sign(currentFramerate);

            if (tmpIndex < 0 || tmpIndex >= _frames.Count)
            {
                FinishEvent?.Invoke();

                if (!loop)
                {
                    currentFrameIndex = Mathf.Clamp(currentFrameIndex, 0, _frames.Count - 1);
                    enabled = false;
                    return;
                }
            }

            // The double modulo wraps negative indices: with 5 frames, stepping back from 0 gives
            // tmpIndex -1 and ((-1 % 5) + 5) % 5 = 4.
            currentFrameIndex = ((tmpIndex % _frames.Count) + _frames.Count) % _frames.Count;

            if (image != null)
            {
                image.sprite = _frames[currentFrameIndex];
            }
            else if (spriteRenderer != null)
            {
                spriteRenderer.sprite = _frames[currentFrameIndex];
            }
            timer = ignoreTimeScale ? Time.unscaledTime : Time.time;
        }

        public void RefreshData(List<Sprite> data)
        {
            if (data == null || data.Count <= 0)
                return;
            Frames = data;
            enabled = true;
        }
    }
}
