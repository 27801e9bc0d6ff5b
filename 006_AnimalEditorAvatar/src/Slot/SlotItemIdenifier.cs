using UnityEngine;
using AnimalEditor.Common;

namespace AnimalEditor.Avatar.Slot
{
    /// <summary>
    /// Marker added at runtime linking a slot item's GameObject back to its store.
    /// </summary>
    public class SlotItemIdenifier : MonoBehaviour
    {
        public SlotController.SlotStore store;
    }
}
