/*
 * Turns a container between horizontal and vertical orientation by swapping its width and height.
 * The swapped size is also written to the container's LayoutElement minimums, so a parent layout
 * keeps the new shape.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using JetBrains.Annotations;

namespace MeldeLor.UI
{
    [Serializable]
    public class ContainerDirection
    {
        private readonly GameObject _container;

        public ContainerDirection(
            [NotNull]GameObject container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            this._container = container;
        }

        public void SetDirection(Direction direction,Direction previousDirection)
        {
            var layoutElement = this._container.GetComponent<LayoutElement>();
            var rectTransform = this._container.GetComponent<RectTransform>();
            var preSizeDelta = rectTransform.sizeDelta;

            // Swapping runs only when the orientation changes, since a second swap would undo the
            // first. Example: sizeDelta (200, 50) becomes (50, 200), with minWidth 50 and
            // minHeight 200.
            if (!direction.Equals(previousDirection))
            {
                rectTransform.sizeDelta = new Vector2(preSizeDelta.y, preSizeDelta.x);
                layoutElement.minWidth = preSizeDelta.y;
                layoutElement.minHeight = preSizeDelta.x;
            }
        }
    }
}
