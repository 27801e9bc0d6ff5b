/*
 * A CustomToggle that needs a Toggle on the same object and adds nothing.
 */
using UnityEngine.UI;

namespace MeldeLor.UI
{
    [UnityEngine.RequireComponent(typeof(Toggle))]
    public class Radio : CustomToggle
    {
    }
}
