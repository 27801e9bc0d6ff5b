/*
 * Holds a scrollbar's settings in a UIScrollbarData: direction stored as an int, a float value and
 * size, an integer step count, and the handle stored as a path under a root Transform. Getters
 * return fixed defaults and setters do nothing when ControlData is not a UIScrollbarData. The
 * handle path is written with Tools.GetPathByRoot and read back with Tools.FindTarget, so both
 * calls need the same root.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIFramework
{
    /// <summary>
    /// UI滚动条
    /// </summary>
    public class UIScrollbar : UISelectable
    {
        /// <summary>
        /// Stored as an int and cast back to Scrollbar.Direction, defaulting to LeftToRight. An int
        /// without a matching member still casts without error.
        /// </summary>
        public Scrollbar.Direction Direction
        {
            get
            {
                Scrollbar.Direction d = Scrollbar.Direction.LeftToRight;
                if (ControlData is UIScrollbarData)
                {
                    d = (Scrollbar.Direction)((ControlData as UIScrollbarData).direction);
                }
                return d;
            }
            set
            {
                if (ControlData is UIScrollbarData)
                {
                    (ControlData as UIScrollbarData).direction = (int)value;
                }
            }
        }

        /// <summary>
        /// No clamping here; the float is stored exactly as given.
        /// </summary>
        public float Value
        {
            get
            {
                float v = 0f;
                if (ControlData is UIScrollbarData)
                {
                    v = (ControlData as UIScrollbarData).value;
                }
                return v;
            }
            set
            {
                if (ControlData is UIScrollbarData)
                {
                    (ControlData as UIScrollbarData).value = value;
                }
            }
        }

        /// <summary>
        /// Size is stored the same way as Value, with 0 returned when the data type does not match.
        /// </summary>
        public float Size
        {
            get
            {
                float s = 0f;
                if (ControlData is UIScrollbarData)
                {
                    s = (ControlData as UIScrollbarData).size;
                }
                return s;
            }
            set
            {
                if (ControlData is UIScrollbarData)
                {
                    (ControlData as UIScrollbarData).size = value;
                }
            }
        }

        /// <summary>
        /// Defaults to 0 when the data type does not match, and the count is stored without a range
        /// check.
        /// </summary>
        public int NumberOfSteps
        {
            get
            {
                int n = 0;
                if (ControlData is UIScrollbarData)
                {
                    n = (ControlData as UIScrollbarData).numberOfSteps;
                }
                return n;
            }
            set
            {
                if (ControlData is UIScrollbarData)
                {
                    (ControlData as UIScrollbarData).numberOfSteps = value;
                }
            }
        }

        public UIScrollbar() : base()
        {
            ControlData = new UIScrollbarData();
        }

        public UIScrollbar(int id) : base(id)
        {
            ControlData = new UIScrollbarData();
        }

        public override void SetPrefabName()
        {
            if (ControlData != null)
            {
                ControlData.prefabName = "BaseScrollbar";
            }
        }

        /// <summary>
        /// Resolves the stored path under root, which should be the root the path was saved
        /// against.
        /// </summary>
        public RectTransform GetHandleRect(Transform root)
        {
            RectTransform r = null;
            if (ControlData is UIScrollbarData)
            {
                string path = (ControlData as UIScrollbarData).handleRect;
                r = Tools.FindTarget<RectTransform>(path, root);
            }
            return r;
        }

        /// <summary>
        /// A null rect or root keeps the earlier path.
        /// </summary>
        public void SetHandleRect(RectTransform rect, Transform root)
        {
            if (rect != null && root != null)
            {
                if (ControlData is UIScrollbarData)
                {
                    string path = string.Empty;
                    // RectTransform is itself a Transform, so rect goes to GetPathByRoot directly
                    // instead of through .transform.
                    Tools.GetPathByRoot(rect, root, ref path);
                    (ControlData as UIScrollbarData).handleRect = path;
                }
            }
        }
    }
}
