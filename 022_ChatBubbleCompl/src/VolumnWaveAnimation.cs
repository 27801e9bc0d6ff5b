/*
 * Animates a UI Image by cycling its sprite through SpriteFrames at FPS frames per second, forward
 * or backward, once or looping. Initialize must run first to cache the Image, since Play, Pause,
 * Resume and Stop use it directly. Update gathers frame time and steps one frame each time the sum
 * passes 1/FPS. Stop hides the object and clears the sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ChatBubbleCompl
{
    /// <summary>
    /// sprite sheet播放动画
    /// </summary>
    [RequireComponent(typeof(Image))]
    class VolumnWaveAnimation : MonoBehaviour
    {
        /// <summary>
        /// At 5 frames per second each sprite stays about 0.2 seconds.
        /// </summary>
        public float FPS = 5f;
        public List<Sprite> SpriteFrames = new List<Sprite>();
        public bool IsPlaying = false;
        public bool Foward = true;
        public bool Loop = false;
        private Image ImageSource;

        public int FrameCount
        {
            get { return SpriteFrames.Count; }
        }

        private int mCurFrame = 0;
        private float mDelta = 0f;

        public void Initialize()
        {
            ImageSource = GetComponent<Image>();
        }

        void SetSprite(int idx)
        {
            // A negative index clears the sprite; Stop uses -1 for this.
            if (idx < 0)
            {
                ImageSource.sprite = null;
            }
            else
            {
                // Indexes past the last frame leave the current sprite unchanged.
                if (ImageSource != null && SpriteFrames != null && SpriteFrames.Count > idx)
                {
                    ImageSource.sprite = SpriteFrames[idx];
                }
            }
        }

        public void Play()
        {
            IsPlaying = true;
            Foward = true;
            SetSprite(mCurFrame);
            ImageSource.gameObject.SetActive(true);
        }

        public void PlayReverse()
        {
            IsPlaying = true;
            Foward = false;
            SetSprite(mCurFrame);
            ImageSource.gameObject.SetActive(true);
        }

        void Update()
        {
            if (!IsPlaying || FrameCount == 0)
            {
                return;
            }

            mDelta += Time.deltaTime;
            // With FPS 5 and about 0.016 seconds per frame, a step happens after roughly 13
            // frames; the time past 0.2 is dropped when mDelta resets.
            if (mDelta > 1f/FPS)
            {
                mDelta = 0f;
                if (Foward)
                {
                    mCurFrame++;
                }
                else
                {
                    mCurFrame--;
                }

                // Without Loop, playback ends here and the last sprite set stays on screen.
                if (mCurFrame >= FrameCount)
                {
                    if (Loop)
                    {
                        mCurFrame = 0;
                    }
                    else
                    {
                        IsPlaying = false;
                        return;
                    }
                }
                else if (mCurFrame < 0)
                {
                    if (Loop)
                    {
                        // Reverse looping wraps from frame 0 to the last frame.
                        mCurFrame = FrameCount - 1;
                    }
                    else
                    {
                        IsPlaying = false;
                        return;
                    }
                }
                SetSprite(mCurFrame);
            }

        }

        /// <summary>
        /// Keeps the current frame visible while frozen.
        /// </summary>
        public void Pause()
        {
            IsPlaying = false;
            SetSprite(mCurFrame);
            ImageSource.gameObject.SetActive(true);
        }

        public void Resume()
        {
            if (!IsPlaying)
            {
                IsPlaying = true;
                SetSprite(mCurFrame);
                ImageSource.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Resets to frame 0 and hides the Image, so a later Play starts from the beginning.
        /// </summary>
        public void Stop()
        {
            ImageSource.gameObject.SetActive(false);
            mCurFrame = 0;
            SetSprite(-1);
            IsPlaying = false;
        }

        /// <summary>
        /// Always restarts forward, because Play sets Foward to true.
        /// </summary>
        public void Rewind()
        {
            mCurFrame = 0;
            SetSprite(mCurFrame);
            Play();
        }
    }
}
