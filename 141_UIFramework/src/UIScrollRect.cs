/*
 * Wraps a scroll view control whose settings live in a UIScrollRectData held as ControlData. Each
 * property reads or writes one field of that data, casting the stored integers to Unity's
 * ScrollRect enums. Content, viewport and scrollbars are kept as paths relative to a root
 * transform and turned back into components on request. The constructors install a fresh data
 * object, and SetPrefabName tags it with the scroll rect prefab name.
 */
namespace UIFramework
{
    using UnityEngine;
    using UnityEngine.UI;

    // ScrollRect
    public class UIScrollRect : UIControlBase
    {
        /// <summary>
        /// Like every property below, this checks that ControlData is a UIScrollRectData: if not,
        /// the getter returns a fixed fallback and the setter drops the value without error.
        /// </summary>
        public bool Horizontal
        {
            get
            {
                var ret = false;
                // The is check and the as cast test the same type, so the cast never yields null
                // inside the branch.
                if (ControlData is UIScrollRectData)
                {
                    ret = (ControlData as UIScrollRectData).horizontal;
                }
                return ret;
            }
            set
            {
                if (ControlData is UIScrollRectData)
                {
                    (ControlData as UIScrollRectData).horizontal = value;
                }
            }
        }
        
        public bool Vertical
        {
            get
            {
                var ret = false;
                if (ControlData is UIScrollRectData)
                {
                    ret = (ControlData as UIScrollRectData).vertical;
                }
                return ret;
            }
            set
            {
                if (ControlData is UIScrollRectData)
                {
                    (ControlData as UIScrollRectData).vertical = value;
                }
            }
        }
        
        /// <summary>
        /// The data keeps the mode as an integer; in Unity's enum a stored 2 reads back as Clamped,
        /// and writing Unrestricted stores 0. An integer outside the enum still casts and comes
        /// back as that raw number.
        /// </summary>
        public ScrollRect.MovementType MovementType
        {
            get
            {
                // Elastic is returned only when ControlData is not scroll rect data.
                var ret = ScrollRect.MovementType.Elastic;
                if (ControlData is UIScrollRectData)
                {
                    ret = (ScrollRect.MovementType)(ControlData as UIScrollRectData).movementType;
                }
                return ret;
            }
            set
            {
                if (ControlData is UIScrollRectData)
                {
                    (ControlData as UIScrollRectData).movementType = (int)value;
                }
            }
        }
        
        /// <summary>
        /// Elasticity, DecelerationRate and ScrollSensitivity fall back to 0 when the data is of
        /// another type, so a 0 read here can mean either a stored 0 or no scroll rect data.
        /// </summary>
        public float Elasticity
        {
            get
            {
                var ret = 0f;
                if (ControlData is UIScrollRectData)
                {
                    ret = (ControlData as UIScrollRectData).elasticity;
                }
                return ret;
            }
            set
            {
                if (ControlData is UIScrollRectData)
                {
                    (ControlData as UIScrollRectData).elasticity = value;
                }
            }
        }

        /// <summary>
        /// Inertia, like Horizontal and Vertical, reads false when ControlData is not scroll rect
        /// data.
        /// </summary>
        public bool Inertia
        {
            get
            {
                var ret = false;
                if (ControlData is UIScrollRectData)
                {
                    ret = (ControlData as UIScrollRectData).inertia;
                }
                return ret;
            }
            set
            {
                if (ControlData is UIScrollRectData)
                {
                    (ControlData as UIScrollRectData).inertia = value;
                }
            }
        }

        public float DecelerationRate
        {
            get
            {
                var ret = 0f;
                if (ControlData is UIScrollRectData)
                {
                    ret = (ControlData as UIScrollRectData).decelerationRate;
                }
                return ret;
            }
            set
            {
                if (ControlData is UIScrollRectData)
                {
                    (ControlData as UIScrollRectData).decelerationRate = value;
                }
            }
        }

        public float ScrollSensitivity
        {
            get
            {
                var ret = 0f;
                if (ControlData is UIScrollRectData)
                {
                    ret = (ControlData as UIScrollRectData).scrollSensitivity;
                }
                return ret;
            }
            set
            {
                if (ControlData is UIScrollRectData)
                {
                    (ControlData as UIScrollRectData).scrollSensitivity = value;
                }
            }
        }

        /// <summary>
        /// Visibility is stored as an integer: in Unity's enum 0 is Permanent, 1 AutoHide and 2
        /// AutoHideAndExpandViewport, which is also the fallback here.
        /// </summary>
        public ScrollRect.ScrollbarVisibility HorizontalVisibility
        {
            get
            {
                var ret = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
                if (ControlData is UIScrollRectData)
                {
                    ret = (ScrollRect.ScrollbarVisibility)(ControlData as UIScrollRectData).horizontalVisibility;
                }
                return ret;
            }
            set
            {
                if (ControlData is UIScrollRectData)
                {
                    (ControlData as UIScrollRectData).horizontalVisibility = (int)value;
                }
            }
        }

        /// <summary>
        /// HorizontalSpacing and VerticalSpacing are plain floats passed through with no range
        /// check.
        /// </summary>
        public float HorizontalSpacing
        {
            get
            {
                var ret = 0f;
                if (ControlData is UIScrollRectData)
                {
                    ret = (ControlData as UIScrollRectData).horizontalSpacing;
                }
                return ret;
            }
            set
            {
                if (ControlData is UIScrollRectData)
                {
                    (ControlData as UIScrollRectData).horizontalSpacing = value;
                }
            }
        }

        public ScrollRect.ScrollbarVisibility VerticalVisibility
        {
            get
            {
                var ret = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
                if (ControlData is UIScrollRectData)
                {
                    ret = (ScrollRect.ScrollbarVisibility)(ControlData as UIScrollRectData).verticalVisibility;
                }
                return ret;
            }
            set
            {
                if (ControlData is UIScrollRectData)
                {
                    (ControlData as UIScrollRectData).verticalVisibility = (int)value;
                }
            }
        }

        public float VerticalSpacing
        {
            get
            {
                var ret = 0f;
                if (ControlData is UIScrollRectData)
                {
                    ret = (ControlData as UIScrollRectData).verticalSpacing;
                }
                return ret;
            }
            set
            {
                if (ControlData is UIScrollRectData)
                {
                    (ControlData as UIScrollRectData).verticalSpacing = value;
                }
            }
        }

        /// <summary>
        /// Both constructors run the base constructor first and then replace ControlData with a new
        /// UIScrollRectData, which the typed properties need in order to do anything.
        /// </summary>
        public UIScrollRect() : base()
        {
            ControlData = new UIScrollRectData();
        }

        public UIScrollRect(int id) : base(id)
        {
            ControlData = new UIScrollRectData();
        }
        
        /// <summary>
        /// Does nothing if ControlData is null; otherwise it stamps the fixed prefab name
        /// BaseScrollRect onto the data.
        /// </summary>
        public override void SetPrefabName()
        {
            if(ControlData != null)
            {
                ControlData.prefabName = "BaseScrollRect";
            }
        }

        /// <summary>
        /// Resolves the stored content path under root with Tools.FindTarget; returns null when
        /// ControlData is not scroll rect data, and otherwise whatever FindTarget yields for that
        /// path.
        /// </summary>
        public RectTransform GetContent(Transform root)
        {
            RectTransform item = null;
            if (ControlData is UIScrollRectData)
            {
                var itemPath = (ControlData as UIScrollRectData).contentRect;
                item = Tools.FindTarget<RectTransform>(itemPath, root);
            }
            return item;
        }

        /// <summary>
        /// Stores content as a path relative to root, not as a reference, so GetContent must be
        /// given the same root to find it again. A null content or root, or data of another type,
        /// leaves the stored path unchanged.
        /// </summary>
        public void SetContent(RectTransform content, Transform root)
        {
            if (content != null && root != null && ControlData is UIScrollRectData)
            {
                // The path starts empty and GetPathByRoot fills it through ref.
                string path = string.Empty;
                Tools.GetPathByRoot(content.transform, root, ref path);
                (ControlData as UIScrollRectData).contentRect = path;
            }
        }

        /// <summary>
        /// Same lookup as GetContent, reading the viewport path instead.
        /// </summary>
        public RectTransform GetViewport(Transform root)
        {
            RectTransform item = null;
            if (ControlData is UIScrollRectData)
            {
                var itemPath = (ControlData as UIScrollRectData).viewport;
                item = Tools.FindTarget<RectTransform>(itemPath, root);
            }
            return item;
        }

        /// <summary>
        /// Mirrors SetContent for the viewport: the path is taken relative to root, and null
        /// arguments change nothing.
        /// </summary>
        public void SetViewport(RectTransform viewport, Transform root)
        {
            if (viewport != null && root != null && ControlData is UIScrollRectData)
            {
                string path = string.Empty;
                Tools.GetPathByRoot(viewport.transform, root, ref path);
                (ControlData as UIScrollRectData).viewport = path;
            }
        }

        /// <summary>
        /// Resolves the horizontal scrollbar path as a Scrollbar component under root; null when
        /// the data is of another type.
        /// </summary>
        public Scrollbar GetHorizontalScrollbar(Transform root)
        {
            Scrollbar item = null;
            if (ControlData is UIScrollRectData)
            {
                var itemPath = (ControlData as UIScrollRectData).horizontalScrollbar;
                item = Tools.FindTarget<Scrollbar>(itemPath, root);
            }
            return item;
        }

        /// <summary>
        /// Records the scrollbar's transform path relative to root; pass the same root later to
        /// GetHorizontalScrollbar.
        /// </summary>
        public void SetHorizontalScrollbar(Scrollbar scrollbar, Transform root)
        {
            if (scrollbar != null && root != null && ControlData is UIScrollRectData)
            {
                string path = string.Empty;
                Tools.GetPathByRoot(scrollbar.transform, root, ref path);
                (ControlData as UIScrollRectData).horizontalScrollbar = path;
            }
        }

        /// <summary>
        /// Vertical counterpart of GetHorizontalScrollbar, reading the verticalScrollbar path.
        /// </summary>
        public Scrollbar GetVerticalScrollbar(Transform root)
        {
            Scrollbar item = null;
            if (ControlData is UIScrollRectData)
            {
                var itemPath = (ControlData as UIScrollRectData).verticalScrollbar;
                item = Tools.FindTarget<Scrollbar>(itemPath, root);
            }
            return item;
        }

        /// <summary>
        /// Vertical counterpart of SetHorizontalScrollbar; a null scrollbar or root leaves the
        /// stored path as it was.
        /// </summary>
        public void SetVerticalScrollbar(Scrollbar scrollbar, Transform root)
        {
            if (scrollbar != null && root != null && ControlData is UIScrollRectData)
            {
                string path = string.Empty;
                Tools.GetPathByRoot(scrollbar.transform, root, ref path);
                (ControlData as UIScrollRectData).verticalScrollbar = path;
            }
        }
    }
}
