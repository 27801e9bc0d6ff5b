/*
 * Cycles a shared set of loading sprites on the target's Image, changing every 0.05 s while
 * loading. Play shows the target and starts a task that runs the cycle, and Pause hides the target
 * and clears the flag so the cycle ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace AudioFactory
{
    internal class LoadingAnimation : IRelease
    {
        /// <summary>
        /// Static, so the first instance reads ABLoader.Sprites and every later instance shares
        /// that array.
        /// </summary>
        private static Sprite[] _loadingSprites;
        private static int _spritesAmount;
        private Image _image;
        private Task _task;

        private bool _loading;

        public LoadingAnimation(GameObject target)
        {
            Target = target;
            _image = target.GetComponent<Image>();
            if (_loadingSprites != null)
                return;
            _loadingSprites = ABLoader.Sprites;
            _spritesAmount = _loadingSprites.Length;
        }

        public void Release()
        {
            Pause();
            Target = null;
            _image = null;
            _task = null;
        }

        public GameObject Target { get; set; }

        public void Play()
        {
            // A second Play while loading would start another cycling task, so it is ignored.
            if (_loading)
                return;
            if (!Target)
                return;
            Target.SetActive(true);
            _loading = true;
            _task = Task.CreateTask(PlayAnimation(), true);
        }

        public void Pause()
        {
            if (!Target)
                return;
            // Clearing the flag ends the coroutine's loop the next time it wakes.
            _loading = false;
            Target.SetActive(false);
        }

        private IEnumerator PlayAnimation()
        {
            // Without an Image nothing cycles, although the target is still shown.
            if (!_image)
                yield break;
            var index = 0;
            while (_loading)
            {
                // Wraps around: with 8 sprites the index runs 0 to 7, then returns to 0.
                if (index > _spritesAmount - 1)
                    index = 0;
                _image.sprite = _loadingSprites[index++];
                yield return new WaitForSeconds(0.05f);
            }
        }

    }
}
