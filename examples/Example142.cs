using EBookWindow;
using NDPluginsKit.UISystem;
using UnityEngine;

namespace Examples
{
    // mono out/UnityPlayer.exe --start Examples.Example142, then e.g. `click UIRoot/DlgUnderline/MainGroup/HighLight`.
    // Does the reader's part: opens the underline menu at a position with underline and colour 1
    // preset, and prints each menu event.
    public class Example142 : MonoBehaviour
    {
        void Start()
        {
            var menu = FrameworkUIManager.GetInstance().OpenWnd<DlgUnderline>() as DlgUnderline;
            menu.SetPosition(new Vector3(200, 150, 0));
            menu.SetDefaultType(0);
            menu.SetdefaultColor(1);
            menu.clickMenuUnderline += () => Debug.Log("clickMenuUnderline");
            menu.clickMenuHighLight += () => Debug.Log("clickMenuHighLight");
            menu.clickMenuSelectColor += index => Debug.Log("clickMenuSelectColor " + index);
            menu.clickMenuDelete += () => Debug.Log("clickMenuDelete");
            menu.clickMenuClose += () => Debug.Log("clickMenuClose");
            Debug.Log("DlgUnderline opened");
        }
    }
}
