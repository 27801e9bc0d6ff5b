using UnityEngine;

namespace MeldeLor.UI
{
    /// <summary>
    /// The designer's maker of bare UI objects, handed to control factories and creators.
    /// </summary>
    public interface ICreator
    {
        /// <summary>An object with a RectTransform under parent.</summary>
        GameObject CreateUIObject(string name, GameObject parent);
    }
}
