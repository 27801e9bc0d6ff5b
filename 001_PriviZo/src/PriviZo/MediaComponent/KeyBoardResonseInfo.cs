using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.MediaComponent
{
    /// <summary>
    /// A key event the host passes to the module (MediaModule.OnKeyBoardEvent): the keys held together, e.g. Escape alone,
    /// or LeftAlt with P.
    /// </summary>
    public struct KeyBoardResonseInfo
    {
        public List<KeyCode> keys;
    }
}
