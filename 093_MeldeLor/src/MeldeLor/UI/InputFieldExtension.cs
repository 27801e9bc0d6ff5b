using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// The input field InputFieldSelector watches for its caret and selection.
    /// </summary>
    public class InputFieldExtension : InputField
    {
    }
}
