/*
 * Declares what a toolbar control offers beyond IControl: adding and removing buttons, integer
 * layout settings, a count and two click hooks, plus an enum naming two layout directions.
 */
using ButtonControl;
using Common;
using Common._3dpControl;
using Newtonsoft.Json;
using MeldeLor.UI;
using Tomato.Exceptions;
using UnityEngine;

namespace ToolbarControl
{
    public enum DirectionType
    {
        Horizontal,
        Vertical
    }


    public interface IToolbarControl : IControl
    {
        GameObject AddButton();
        void RemoveButton(int index);
        int Direction { get; set; }
        int Width { get; set; }
        int Heigh { get; set; }
        int Spacing { get; set; }
        int Count { get; set; }
        ToolbarControlClickedEvent OnClick { get; }
        ActionTrigger ActionClick { get; }
    }
}
