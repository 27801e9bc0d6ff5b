/*
 * Declares the callback signatures for popup window actions and for notifications that a rectangle
 * transform changed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Battlehub.Utils;

namespace Battlehub.UIControls
{
    public delegate void PopupWindowAction(PopupWindowArgs args);

    public delegate void RectTransformChanged();
}
