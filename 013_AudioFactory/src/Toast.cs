/*
 * Shows a message on a child Text of the target. It hides the target by moving it to local x 5000
 * rather than deactivating it, both when constructed and on Cancel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AudioFactory
{
    internal class Toast : IRelease
    {
        private Text _label;

        public Toast(GameObject target)
        {
            Target = target;
            // Needs a direct child named Text that has a Text component; without one, construction
            // throws.
            _label = Target.transform.Find("Text").GetComponent<Text>();
            MoveOutofScreen();
        }

        public void Release()
        {
            Target = null;
            _label = null;
        }

        public GameObject Target { get; set; }
        public string Text = "这是一条普通的提醒";

        /// <summary>
        /// Stores the text in the public field and copies it to the label immediately.
        /// </summary>
        public void ShowText(string text)
        {
            Text = text;
            _label.text = Text;
        }

        public void Cancel()
        {
            MoveOutofScreen();
        }

        private void MoveOutofScreen()
        {
            Target.transform.localPosition = new Vector3(5000, 0, 0);
        }
    }
}
