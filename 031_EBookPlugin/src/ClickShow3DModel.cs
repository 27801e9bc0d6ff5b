/*
 * Wires the Button on the same object so a click sends the serialized model GUID to
 * ThirdPluginsMgr.OnShowObjClick with true.
 */
using EBookPlugin.Scripts;
using UnityEngine;
using UnityEngine.UI;

public class ClickShow3DModel : MonoBehaviour {
    [SerializeField]
    private string m_modelGuid;

    private void Awake()
    {
        AddListener();
    }

    /// <summary>
    /// 添加点击事件
    /// </summary>
    private void AddListener()
    {
        Button btnMask = GetComponent<Button>();
        // Without a Button nothing is registered, so the component does nothing.
        if (btnMask == null)
        {
            return;
        }
        btnMask.onClick.AddListener(OnClickMask);
    }

    /// <summary>
    /// 点击模型
    /// </summary>
    void OnClickMask()
    {
        // An empty GUID makes the click a no-op.
        if (string.IsNullOrEmpty(m_modelGuid))
        {
            return;
        }
        ThirdPluginsMgr.Instance().OnShowObjClick(m_modelGuid, true);
    }
}
