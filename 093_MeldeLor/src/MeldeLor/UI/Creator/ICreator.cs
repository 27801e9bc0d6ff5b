using UnityEngine;

namespace MeldeLor.UI
{
    /// <summary>
    /// Makes the bare UI objects a control's creator starts from (the container's service the control factories of 052,
    /// 071 and 026 take; UICreator's helpers behind it).
    /// </summary>
    public interface ICreator
    {
        /// <summary>A parentless object with a RectTransform of the given size.</summary>
        GameObject CreateUIElementRoot(string name, Vector2 size);

        /// <summary>An object with a RectTransform under parent.</summary>
        GameObject CreateUIObject(string name, GameObject parent);
    }
}
