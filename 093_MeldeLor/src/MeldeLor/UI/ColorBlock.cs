/*
 * Holds the four state colours of a selectable element with grey defaults. Each setter stores the
 * value and then invokes OnColorChangeEvent with the colour and the matching TranstionStaus, so
 * listeners learn which state changed. Equals compares only the four colours.
 */
using UnityEngine;

namespace MeldeLor.UI
{
    /// <summary>
    /// Transition dispatched Event information of color.
    /// </summary>
    [System.Serializable]
    public class ColorChangeEvent : UnityEngine.Events.UnityEvent<Color, TranstionStaus> { }


    /// <summary>
    /// Color in differ status of selectable element
    /// </summary>
    [System.Serializable]
    public class ColorBlock
    {
        /// <summary>
        /// Created eagerly so the setters can fire without setup; assigning null through the
        /// property makes all four setters skip the event instead of throwing.
        /// </summary>
        private ColorChangeEvent _onColorChangeEvent = new ColorChangeEvent();

        public ColorChangeEvent OnColorChangeEvent
        {
            get { return _onColorChangeEvent; }
            set { _onColorChangeEvent = value; }
        }

        /// <summary>
        /// The colour fields are serialized so values edited in Unity persist; the private event
        /// field has no SerializeField and is not stored.
        /// </summary>
        [SerializeField]
        private Color _normalColor = new Color(0.9803922f, 0.9803922f, 0.9803922f, 1f);
        [SerializeField]
        private Color _hightLightColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f);
        [SerializeField]
        private Color _pressColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 1f);
        [SerializeField]
        private Color _disableColor = new Color(0.7058824f, 0.7058824f, 0.7058824f, 0.5019608f);
       
        public Color NormalColor
        {
            get { return _normalColor; }
            set
            {
                // There is no change check, so assigning the same colour still invokes the event;
                // the other three setters behave the same way.
                _normalColor = value;
                if (_onColorChangeEvent != null)
                {
                    _onColorChangeEvent.Invoke(value, TranstionStaus.Normal);
                }
            }
        }
        public Color HightLightColor
        {
            get { return _hightLightColor; }
            set
            {
                _hightLightColor = value;
                if (_onColorChangeEvent != null)
                {
                    _onColorChangeEvent.Invoke(value, TranstionStaus.HightLight); 
                }
            }
        }
        public Color PressColor
        {
            get { return _pressColor; }
            set
            {
                _pressColor = value;
                if (_onColorChangeEvent != null)
                {
                    _onColorChangeEvent.Invoke(value, TranstionStaus.Pressed); 
                }
            }
        }
        public Color DisableColor
        {
            get { return _disableColor; }
            set
            {
                _disableColor = value;
                if (_onColorChangeEvent != null)
                {
                    _onColorChangeEvent.Invoke(value, TranstionStaus.Disabled);
                }
            }
        }


        /// <summary>
        /// This overloads object.Equals rather than overriding it, so collections still use
        /// reference equality for ColorBlock. The event is not compared. Unity's Color inequality
        /// tolerates tiny float differences, and a null argument throws NullReferenceException.
        /// </summary>
        public bool Equals(ColorBlock other)
        {
            if (other.NormalColor != NormalColor
                || other.HightLightColor != HightLightColor
                || other.PressColor != PressColor
                || other.DisableColor != DisableColor
                )
            {
                return false;
            }
            else
                return true;
        }
    }
}
