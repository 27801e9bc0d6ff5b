/*
 * Holds a toggle's settings in a UIToggleData: the on state, the transition stored as an int, and
 * a graphic and a toggle group saved as paths relative to a root Transform. Set methods need both
 * arguments non-null and otherwise keep the previous path. Get methods resolve the path with
 * Tools.FindTarget under the root passed in, which should match the root used when saving.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIFramework
{
    /// <summary>
    /// UI切换
    /// </summary>
    public class UIToggle : UISelectable
    {
        /// <summary>
        /// Defaults to false when ControlData is not a UIToggleData, and writes are then ignored.
        /// </summary>
        public bool IsOn
        {
            get
            {
                bool b = false;
                if (ControlData is UIToggleData)
                {
                    b = (ControlData as UIToggleData).isOn;
                }
                return b;
            }
            set
            {
                if (ControlData is UIToggleData)
                {
                    (ControlData as UIToggleData).isOn = value;
                }
            }
        }

        /// <summary>
        /// Stored as an int and cast back to Toggle.ToggleTransition, with None as the default.
        /// </summary>
        public Toggle.ToggleTransition ToggleTransition
        {
            get
            {
                Toggle.ToggleTransition t = Toggle.ToggleTransition.None;
                if (ControlData is UIToggleData)
                {
                    t = (Toggle.ToggleTransition)((ControlData as UIToggleData).toggleTransition);
                }
                return t;
            }
            set
            {
                if (ControlData is UIToggleData)
                {
                    (ControlData as UIToggleData).toggleTransition = (int)value;
                }
            }
        }

        public UIToggle() : base()
        {
            ControlData = new UIToggleData();
        }

        public UIToggle(int id) : base(id)
        {
            ControlData = new UIToggleData();
        }

        public override void SetPrefabName()
        {
            if (ControlData != null)
            {
                ControlData.prefabName = "BaseToggle";
            }
        }

        /// <summary>
        /// Uses the graphic's own transform, so the path points at the object carrying the Graphic.
        /// </summary>
        public void SetGraphic(Graphic graphic, Transform root)
        {
            if (graphic != null && root != null)
            {
                if (ControlData is UIToggleData)
                {
                    string path = string.Empty;
                    Tools.GetPathByRoot(graphic.transform, root, ref path);
                    (ControlData as UIToggleData).graphic = path;
                }
            }
        }

        /// <summary>
        /// Looked up as Graphic, so the returned reference is typed as the base class whatever
        /// subclass was stored.
        /// </summary>
        public Graphic GetGraphic(Transform root)
        {
            Graphic g = null;
            if (ControlData is UIToggleData)
            {
                string path = (ControlData as UIToggleData).graphic;
                g = Tools.FindTarget<Graphic>(path, root);
            }
            return g;
        }

        /// <summary>
        /// Records the group's own transform, so the group can sit on any object under root rather
        /// than on this toggle.
        /// </summary>
        public void SetToggleGroup(ToggleGroup group, Transform root)
        {
            if (group != null && root != null)
            {
                if (ControlData is UIToggleData)
                {
                    string path = string.Empty;
                    Tools.GetPathByRoot(group.transform, root, ref path);
                    (ControlData as UIToggleData).group = path;
                }
            }
        }

        /// <summary>
        /// Returns null without a lookup if the data type does not match; otherwise it returns what
        /// FindTarget gives for the stored path.
        /// </summary>
        public ToggleGroup GetToggleGroup(Transform root)
        {
            ToggleGroup tg = null;
            if (ControlData is UIToggleData)
            {
                string path = (ControlData as UIToggleData).group;
                tg = Tools.FindTarget<ToggleGroup>(path, root);
            }
            return tg;
        }
    }
}
