using UnityEngine;

namespace MeldeLor.UI.TextCtrl
{
    /// <summary>
    /// Marks a control's text part (an object with its uGUI Text on it or below it) and gives its text.
    /// </summary>
    public class UIText : MonoBehaviour
    {
        public string Text
        {
            get { return GetComponentInChildren<UnityEngine.UI.Text>(true).text; }
            set { GetComponentInChildren<UnityEngine.UI.Text>(true).text = value; }
        }
    }
}
