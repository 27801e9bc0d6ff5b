using UnityEngine;

namespace NDPluginsKit.UISystem
{
    /// <summary>
    /// A dialog FrameworkUIManager opens from its [UIResource] prefab: OnEnter runs when it opens,
    /// OnExit when it closes.
    /// </summary>
    public class FrameworkBaseDlg : MonoBehaviour
    {
        public virtual void OnEnter()
        {
        }

        public virtual void OnExit()
        {
        }

        public virtual void Update()
        {
        }

        public void Show(bool show)
        {
            gameObject.SetActive(show);
        }
    }
}
