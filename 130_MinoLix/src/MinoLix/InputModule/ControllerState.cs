using System.Collections.Generic;
using MinoLix.VLEventSystems;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MinoLix.InputModule
{
    /// <summary>
    /// The buttons of one controller (or of the gaze) by axis name, each with this frame's press state and the
    /// pointer data it drives, as the VR input modules keep them from frame to frame.
    /// </summary>
    public class ControllerState
    {
        private readonly List<ButtonState> m_TrackedButtons = new List<ButtonState>();

        public ButtonState GetButtonState(string button)
        {
            ButtonState tracked = m_TrackedButtons.Find(b => b.button == button);
            if (tracked == null)
            {
                tracked = new ButtonState { button = button, eventData = new ControllerButtonEventData() };
                m_TrackedButtons.Add(tracked);
            }
            return tracked;
        }

        public void SetButtonState(string button, PointerEventData.FramePressState stateForMouseButton, SRVLCustomEventData data)
        {
            ButtonState toModify = GetButtonState(button);
            toModify.eventData.buttonState = stateForMouseButton;
            toModify.eventData.buttonData = data;
        }

        public class ButtonState
        {
            public string button;
            public ControllerButtonEventData eventData;
        }
    }

    /// <summary>One controller button's press state this frame and its pointer data.</summary>
    public class ControllerButtonEventData
    {
        public PointerEventData.FramePressState buttonState;
        public SRVLCustomEventData buttonData;

        public bool PressedThisFrame()
        {
            return buttonState == PointerEventData.FramePressState.Pressed || buttonState == PointerEventData.FramePressState.PressedAndReleased;
        }

        public bool ReleasedThisFrame()
        {
            return buttonState == PointerEventData.FramePressState.Released || buttonState == PointerEventData.FramePressState.PressedAndReleased;
        }
    }

    /// <summary>Helpers the input modules share.</summary>
    public static class InputModuleUtil
    {
        /// <summary>The nearest object that is an ancestor of (or is) both g1 and g2, or null.</summary>
        public static GameObject FindCommonRoot(GameObject g1, GameObject g2)
        {
            if (g1 == null || g2 == null)
                return null;
            for (Transform t1 = g1.transform; t1 != null; t1 = t1.parent)
            {
                for (Transform t2 = g2.transform; t2 != null; t2 = t2.parent)
                {
                    if (t1 == t2)
                        return t1.gameObject;
                }
            }
            return null;
        }
    }
}
