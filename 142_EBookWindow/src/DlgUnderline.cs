/*
 * Shows a popup menu for choosing a line style (underline or highlight), one of six colors, or
 * delete, and passes each choice to subscribers through events. OnEnter finds the child objects
 * and wires up the listeners, so the setters below have no effect until it has run. Choosing a
 * color (when someone has subscribed), pressing delete, or tapping the close area closes the
 * window.
 */
using UnityEngine;
using System;
using NDPluginsKit.UISystem;

namespace EBookWindow
{
    [UIResource("EBook/Underline/UnderlinePrefabs/DlgUnderline")]
    public class DlgUnderline : FrameworkBaseDlg
    {
        /// <summary>
        /// RectTransform of "MainGroup", which SetPosition moves; it stays null if OnEnter found no
        /// "MainGroup".
        /// </summary>
        RectTransform m_bg = null;

        GameObject mBackground;
        GameObject mUnderline;
        GameObject mHighLight;
        FrameworkUIBind mBind;

        //回调事件
        public event Action clickMenuUnderline;
        public event Action clickMenuHighLight;
        public event Action clickMenuColor;
        public event Action clickMenuDelete;
        public event Action clickMenuClose;

        public event Action<int> clickMenuSelectColor;

        public override void OnEnter()
        {
            base.OnEnter();
            mBind = new FrameworkUIBind(transform);

            mBackground = mBind.GetGameObject("MainGroup");
            mUnderline = mBind.GetGameObject("Underline");
            mHighLight = mBind.GetGameObject("HighLight");

            if (mBackground != null)
            {
                m_bg = mBackground.GetComponent<RectTransform>();
            }
                
            //添加按钮事件
            UIAddListener.AddToggleListener(transform, "MainGroup/Underline", OnMenuUnderline);
            UIAddListener.AddToggleListener(transform, "MainGroup/HighLight", OnMenuHighLight);

            UIAddListener.AddButtonListener(transform, "MainGroup/Delete", OnMenuDelete);

            UIAddListener.AddToggleListener(transform, "MainGroup/ColorGroup/Color1", (flag) => { this.OnMenuColorSwitch(1, flag); });
            UIAddListener.AddToggleListener(transform, "MainGroup/ColorGroup/Color2", (flag) => { this.OnMenuColorSwitch(2, flag); });
            UIAddListener.AddToggleListener(transform, "MainGroup/ColorGroup/Color3", (flag) => { this.OnMenuColorSwitch(3, flag); });
            UIAddListener.AddToggleListener(transform, "MainGroup/ColorGroup/Color4", (flag) => { this.OnMenuColorSwitch(4, flag); });
            UIAddListener.AddToggleListener(transform, "MainGroup/ColorGroup/Color5", (flag) => { this.OnMenuColorSwitch(5, flag); });
            UIAddListener.AddToggleListener(transform, "MainGroup/ColorGroup/Color6", (flag) => { this.OnMenuColorSwitch(6, flag); });

            UIAddListener.AddButtonListener(transform, "CloseArea", this.OnClickClose);
        }

        #region 画线
        //设置默认选中的画线类型
        public void SetDefaultType(int index)
        {
            // Only 0 (underline) and 1 (highlight) are handled; any other index leaves both
            // toggles as they are. If the toggle was off, turning it on fires its listener, so the
            // matching event is raised.
            if (index == 0 || index == 1)
            {
                if (index == 0 && mUnderline != null)
                    mUnderline.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                else if (index == 1 && mHighLight != null)
                    mHighLight.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
            }
        }

        //设置位置
        public void SetPosition(Vector3 pos)
        {
            // Unity's bool conversion also treats a destroyed component as false.
            if (!m_bg)
                return;
            m_bg.position = pos;
            // Places the panel at the world position first, then sets its local z to 0 so it stays
            // flat in the canvas plane, whatever depth pos had.
            var p = m_bg.localPosition;
            p.z = 0;
            m_bg.localPosition = p;
        }

        public void SetdefaultColor(int index)
        {
            if (mBind == null) return;

            // For example, index 3 looks up "Color3", the same toggle that OnEnter wired to
            // OnMenuColorSwitch(3, ...). Turning it on can therefore raise clickMenuSelectColor
            // and close the window.
            var mColorButton = mBind.GetGameObject("Color" + index);

            if (mColorButton == null) return;

            var img = mColorButton.GetComponent<UnityEngine.UI.Toggle>();
            if (img != null)
                img.isOn = true;
        }

        //点击菜单回调
        void OnMenuUnderline(bool flag)
        {
            if (flag)
                if (clickMenuUnderline != null)
                    clickMenuUnderline();
        }

        void OnMenuHighLight(bool flag)
        {
            if (flag)
                if (clickMenuHighLight != null)
                    clickMenuHighLight();
        }

        void OnMenuColorSwitch(int index, bool flag)
        {
            if (!flag) //在切换颜色开关仅监听开关被打开事件
                return;
            // The window closes only when there is a subscriber; with none, the menu stays open.
            if (clickMenuSelectColor != null)
            {
                clickMenuSelectColor(index);
                OnClickClose();
            }
        }

        void OnMenuDelete()
        {
            // The window is closed before subscribers are told, in both delete and close.
            FrameworkUIManager.GetInstance().CloseWnd<DlgUnderline>();
            if (clickMenuDelete != null)
                clickMenuDelete();
        }

        void OnClickClose()
        {
            FrameworkUIManager.GetInstance().CloseWnd<DlgUnderline>();
            if (clickMenuClose != null)
            {
                clickMenuClose();
            }
        }
        #endregion
    }
}
