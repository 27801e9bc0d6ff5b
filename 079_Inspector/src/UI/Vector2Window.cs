using UnityEngine;
using UnityEngine.UI;

namespace Inspector.UI
{
    /// <summary>Holds the X and Y boxes Vector2Factory makes.</summary>
    internal class Vector2Window : MonoBehaviour
    {
        public InputField X { get; set; }

        public InputField Y { get; set; }
    }
}
