/*
 * Creates a UIPanel control for its GameObject's instance ID and has no extra component to sync.
 */
using UnityEngine;

namespace UIFramework
{
    public class UIPanelComponent : UIControlBaseComponent
    {
        protected override UIControlBase CreateControl()
        {
            return new UIPanel(gameObject.GetInstanceID());
        }
    }
}
