// Stand-in for FancyScrollView: the scroll position of a view, in data indexes. Written from 100's callers:
// ScrollTo moves it to an index over the frames (eased), reporting each step to OnUpdatePosition and the index to
// OnItemSelected when it arrives; drags are not taken (the player has no drag command).
using System;
using UnityEngine;

namespace FancyScrollView
{
    public class ScrollPositionController : MonoBehaviour
    {
        public RectTransform viewport;
        public float scrollSensitivity = 1f;

        private int dataCount;
        private float currentPosition;
        private float startPosition;
        private float targetPosition;
        private float duration;
        private float elapsed;
        private bool moving;
        private Action<float> onUpdatePosition;
        private Action<int> onItemSelected;

        public void OnUpdatePosition(Action<float> callback)
        {
            onUpdatePosition = callback;
        }

        public void OnItemSelected(Action<int> callback)
        {
            onItemSelected = callback;
        }

        public void SetDataCount(int count)
        {
            dataCount = count;
        }

        public int GetDataCount()
        {
            return dataCount;
        }

        /// <summary>Moves to an index over duration seconds (at once for 0).</summary>
        public void ScrollTo(int index, float duration)
        {
            startPosition = currentPosition;
            targetPosition = index;
            this.duration = duration;
            elapsed = 0f;
            moving = true;
            if (duration <= 0f)
            {
                Arrive();
            }
        }

        /// <summary>Puts the position on an index at once.</summary>
        public void JumpTo(int index)
        {
            ScrollTo(index, 0f);
        }

        private void Update()
        {
            if (!moving)
            {
                return;
            }
            elapsed += Time.deltaTime;
            if (elapsed >= duration)
            {
                Arrive();
                return;
            }
            float t = elapsed / duration;
            // Ease out (cubic).
            t = 1f - (1f - t) * (1f - t) * (1f - t);
            SetPosition(Mathf.Lerp(startPosition, targetPosition, t));
        }

        private void Arrive()
        {
            moving = false;
            SetPosition(targetPosition);
            if (onItemSelected != null)
            {
                onItemSelected(Mathf.RoundToInt(targetPosition));
            }
        }

        private void SetPosition(float position)
        {
            currentPosition = position;
            if (onUpdatePosition != null)
            {
                onUpdatePosition(position);
            }
        }
    }
}
