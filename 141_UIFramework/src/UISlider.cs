/*
 * Holds a slider's settings in a UISliderData: direction as an int; minimum, maximum and current
 * value; a whole-numbers flag; and fill and handle rectangles saved as paths under a root
 * Transform. Each accessor re-checks the data type, returning a default and ignoring writes when
 * ControlData is something else. Paths go in through Tools.GetPathByRoot and come back through
 * Tools.FindTarget, so saving and loading need the same root.
 */
using UnityEngine;
using UnityEngine.UI;
namespace UIFramework
{
    /// <summary>
    /// UI滑动条
    /// </summary>
    public class UISlider : UISelectable
    {
        /// <summary>
        /// Uses an int round trip to Slider.Direction, with LeftToRight as the default.
        /// </summary>
        public Slider.Direction Direction
        {
            get
            {
                Slider.Direction d = Slider.Direction.LeftToRight;
                if (ControlData is UISliderData)
                {
                    d = (Slider.Direction)((ControlData as UISliderData).direction);
                }
                return d;
            }
            set
            {
                if (ControlData is UISliderData)
                {
                    (ControlData as UISliderData).direction = (int)value;
                }
            }
        }

        /// <summary>
        /// MinValue, MaxValue and Value are stored independently. Nothing here keeps the minimum at
        /// or below the maximum, or Value between them; for example, min 5, max 1 and value 10 are
        /// all stored as given.
        /// </summary>
        public float MinValue
        {
            get
            {
                float min = 0f;
                if (ControlData is UISliderData)
                {
                    min = (ControlData as UISliderData).minValue;
                }
                return min;
            }
            set
            {
                if (ControlData is UISliderData)
                {
                    (ControlData as UISliderData).minValue = value;
                }
            }
        }

        /// <summary>
        /// Defaults to 0 like MinValue, so a mismatched data object reads as a zero-width range
        /// from 0 to 0.
        /// </summary>
        public float MaxValue
        {
            get
            {
                float max = 0f;
                if (ControlData is UISliderData)
                {
                    max = (ControlData as UISliderData).maxValue;
                }
                return max;
            }
            set
            {
                if (ControlData is UISliderData)
                {
                    (ControlData as UISliderData).maxValue = value;
                }
            }
        }

        /// <summary>
        /// Stored only as a flag; this class does not round Value when it is set.
        /// </summary>
        public bool WholeNumbers
        {
            get
            {
                bool b = false;
                if (ControlData is UISliderData)
                {
                    b = (ControlData as UISliderData).wholeNumbers;
                }
                return b;
            }
            set
            {
                if (ControlData is UISliderData)
                {
                    (ControlData as UISliderData).wholeNumbers = value;
                }
            }
        }

        public float Value
        {
            get
            {
                float v = 0f;
                if (ControlData is UISliderData)
                {
                    v = (ControlData as UISliderData).value;
                }
                return v;
            }
            set
            {
                if (ControlData is UISliderData)
                {
                    (ControlData as UISliderData).value = value;
                }
            }
        }

        /// <summary>
        /// The typed data is assigned after the base constructor has run.
        /// </summary>
        public UISlider() : base()
        {
            ControlData = new UISliderData();
        }

        public UISlider(int id) : base(id)
        {
            ControlData = new UISliderData();
        }

        public override void SetPrefabName()
        {
            if (ControlData != null)
            {
                ControlData.prefabName = "BaseSlider";
            }
        }

        /// <summary>
        /// The fill rect and handle rect use separate stored paths, each resolved under the given
        /// root.
        /// </summary>
        public RectTransform GetFillRect(Transform root)
        {
            RectTransform r = null;
            if (ControlData is UISliderData)
            {
                string path = (ControlData as UISliderData).fillRect;
                r = Tools.FindTarget<RectTransform>(path, root);
            }
            return r;
        }

        /// <summary>
        /// A null rect or root keeps the old path. Otherwise the RectTransform goes to
        /// GetPathByRoot directly, since it already is a Transform.
        /// </summary>
        public void SetFillRect(RectTransform rect, Transform root)
        {
            if (rect != null && root != null)
            {
                if (ControlData is UISliderData)
                {
                    string path = string.Empty;
                    Tools.GetPathByRoot(rect, root, ref path);
                    (ControlData as UISliderData).fillRect = path;
                }
            }
        }

        public RectTransform GetHandleRect(Transform root)
        {
            RectTransform r = null;
            if (ControlData is UISliderData)
            {
                string path = (ControlData as UISliderData).handleRect;
                r = Tools.FindTarget<RectTransform>(path, root);
            }
            return r;
        }

        public void SetHandleRect(RectTransform rect, Transform root)
        {
            if (rect != null && root != null)
            {
                if (ControlData is UISliderData)
                {
                    string path = string.Empty;
                    Tools.GetPathByRoot(rect, root, ref path);
                    (ControlData as UISliderData).handleRect = path;
                }
            }
        }
    }
}
