// Stand-in for Battlehub.UIControls (third-party, served by no registry): the types that 076's Battlehub files name in
// their delegates and event arguments (ItemEventHandler, ParentChangedEventArgs, PopupWindowAction). 076 calls no member
// of them, so they hold nothing.
using UnityEngine;

namespace Battlehub.UIControls
{
    /// <summary>An item of Battlehub's items control (a row of its list or tree).</summary>
    public class ItemContainer : MonoBehaviour
    {
    }

    /// <summary>A row of Battlehub's tree view.</summary>
    public class TreeViewItem : ItemContainer
    {
    }

    /// <summary>The arguments of a popup window's actions.</summary>
    public class PopupWindowArgs
    {
    }
}
