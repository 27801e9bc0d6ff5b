/*
 * Base widget: a node in a widget tree whose layout entries mirror that tree, with one view
 * created per widget. OnSpawn and OnDespawn frame reuse. Despawning detaches the widget, drops its
 * children and resets its layout so the widget can be handed out again.
 */
using System;
using Inspector.Common;
using Inspector.Layout;
using System.Collections.Generic;

namespace Inspector.UI
{
    internal class WidgetBase : IWidget
    {
        private bool _visible;

        public IWidget Parent { get; set; }

        public ILayoutEntry Layout { get; set; }

        public List<IWidget> Child { get; } = new List<IWidget>();

        public IWidgetView view { get; }

        // Events
        public event Action<bool> VisibleChangedEvent;

        // Properties

        public bool Visible
        {
            get => _visible;
            set
            {
                // Only a real change raises VisibleChangedEvent, and Visible starts as false.
                if (SetPropertyUtility.SetProperty(ref _visible, value))
                {
                    VisibleChangedEvent?.Invoke(Visible);
                }
            }
        }

        public WidgetBase()
        {
            view = new WidgetView(this);
        }

        // Methods
        public void AddChild(IWidget child)
        {
            if (child == null) throw new ArgumentNullException("child");

            // Layout must be set before the first child is added. The child's layout is nested
            // into this one first, and then the parent and child links are made.
            Layout.AddLayout(child.Layout);
            child.Parent = this;
            Child.Add(child);
        }

        public virtual void OnSpawn()
        {
        }

        public virtual void OnDespawn()
        {
            Parent = null;
            Child.Clear();
            Layout.Reset();
        }

        public void Destroy()
        {
            view.Destroy();
        }
    }
}
