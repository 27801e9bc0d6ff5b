using AgentAttributeInCSharp;
using UnityEngine;

namespace AgentSystemExtension
{
    public partial class AgentComponent_GUI
    {
        #region RichText

        /// <summary>
        /// 设置富文本文件文本信息
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="text">文本内容</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void RichTextSetText(string guid, string text)
        {
            ActionDebug("RichTextSetText");
            // A bad guid or a wrong control type throws from FindControl<T>, with no null check
            // here.
            this.FindControl<RichTextControl.RichTextControl>(guid).text = text;
        }

        /// <summary>
        /// 获取富文本文件文本信息
        /// </summary>
        /// <param name="guid"></param>
        /// <returns>文本内容</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public string RichTextGetText(string guid)
        {
            ActionDebug("RichTextGetText");
            // Returns the control's text directly; a missing control throws.
            return this.FindControl<RichTextControl.RichTextControl>(guid).text;
        }

        /// <summary>
        /// 设置富文本文件字体
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="font">字体名称</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void RichTextSetFont(string guid, string font)
        {
            ActionDebug("RichTextSetFont");
            // The font is passed as a name string.
            this.FindControl<RichTextControl.RichTextControl>(guid).font = font;
        }

        /// <summary>
        /// 获取富文本文件字体
        /// </summary>
        /// <param name="guid"></param>
        /// <returns>字体顺序保存在AssetList下的Font的数组下标</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public string RichTextGetFont(string guid)
        {
            ActionDebug("RichTextGetFont");
            // The doc comment above says the returned string is an index into the Font list under
            // AssetList.
            return this.FindControl<RichTextControl.RichTextControl>(guid).font;
        }

#if COLOR_CHECK // Color has no Check() in the tree: this method stays out (README)
        /// <summary>
        /// 设置文本颜色
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="r">Color RGB参数Red值</param>
        /// <param name="g">Color RGB参数Green值</param>
        /// <param name="b">Color RGB参数Blue值</param>
        /// <param name="a">Color ARGB参数Alpha值</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void RichTextSetColor(string guid, float r, float g, float b, float a = 1f)
        {
            ActionDebug("RichTextSetColor");
            // Check() is applied to the color before it is stored; a is 1 when omitted.
            this.FindControl<RichTextControl.RichTextControl>(guid).color = new Color(r, g, b, a).Check();
        }
#endif

        /// <summary>
        /// 设置文本字体大小
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="size">字体大小</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void RichTextSetSize(string guid, int size)
        {
            ActionDebug("RichTextSetSize");
            // The size is passed with no range check.
            this.FindControl<RichTextControl.RichTextControl>(guid).size = size;
        }

        /// <summary>
        /// 获取文本字体大小
        /// </summary>
        /// <param name="guid"></param>
        /// <returns>字体大小</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public int RichTextGetSize(string guid)
        {
            ActionDebug("RichTextGetSize");
            return this.FindControl<RichTextControl.RichTextControl>(guid).size;
        }

        /// <summary>
        /// 设置文本停靠位置
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="alignment">UnityEngine.UI.RichText体内的TextAnchor类型</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void RichTextSetAlignment(string guid, int alignment)
        {
            ActionDebug("RichTextSetAlignment");
            // Raw int cast to TextAnchor with no range check.
            this.FindControl<RichTextControl.RichTextControl>(guid).alignment = (TextAnchor)alignment;
        }

        /// <summary>
        /// 获取文本停靠位置
        /// </summary>
        /// <param name="guid"></param>
        /// <returns>UnityEngine.UI.RichText体内的TextAnchor类型</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public int RichTextGetAlignment(string guid)
        {
            ActionDebug("RichTextGetAlignment");
            // Returned as the TextAnchor int value.
            return (int)this.FindControl<RichTextControl.RichTextControl>(guid).alignment;
        }

        /// <summary>
        /// 设置文本横向溢出模式
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="horizontalOverflow">UnityEngine.UI.RichText体内的HorizontalWrapMode类型</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void RichTextSetHorizontalWrapMode(string guid, int horizontalOverflow)
        {
            ActionDebug("RichTextSetHorizontalWrapMode");
            // Raw int cast to HorizontalWrapMode.
            this.FindControl<RichTextControl.RichTextControl>(guid).HorizontalOverflow =
                (HorizontalWrapMode)horizontalOverflow;
        }

        /// <summary>
        /// 获取文本横向溢出模式
        /// </summary>
        /// <param name="guid"></param>
        /// <returns>UnityEngine.UI.RichText体内的HorizontalWrapMode类型</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public int RichTextGetHorizontalWrapMode(string guid)
        {
            ActionDebug("RichTextGetHorizontalWrapMode");
            // Returned as the HorizontalWrapMode int value.
            return (int)this.FindControl<RichTextControl.RichTextControl>(guid).HorizontalOverflow;
        }

        /// <summary>
        /// 设置文本字体样式
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="fontStyle">UnityEngine.UI.RichText体内的FontStyle类型</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void RichTextSetFontStyle(string guid, int fontStyle)
        {
            ActionDebug("RichTextSetFontStyle");
            // Raw int cast to FontStyle.
            this.FindControl<RichTextControl.RichTextControl>(guid).fontStyle = (FontStyle)fontStyle;
        }

        /// <summary>
        /// 获取文本字体样式
        /// </summary>
        /// <param name="guid"></param>
        /// <returns>UnityEngine.UI.RichText体内的FontStyle类型</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public int RichTextGetFontStyle(string guid)
        {
            ActionDebug("RichTextGetFontStyle");
            return (int)this.FindControl<RichTextControl.RichTextControl>(guid).fontStyle;
        }

        /// <summary>
        /// 设置字符间隔
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="charSpacing">字符间隔</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void RichTextSetCharSpacing(string guid, float charSpacing)
        {
            ActionDebug("RichTextSetCharSpacing");
            // Unlike UnityText, rich text takes the line spacing below as a float.
            this.FindControl<RichTextControl.RichTextControl>(guid).CharSpacing = charSpacing;
        }

        /// <summary>
        /// 获取字符间隔
        /// </summary>
        /// <param name="guid"></param>
        /// <returns>字符间隔</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public float RichTextGetCharSpacing(string guid)
        {
            ActionDebug("RichTextGetCharSpacing");
            return this.FindControl<RichTextControl.RichTextControl>(guid).CharSpacing;
        }

        /// <summary>
        /// 设置文本行间距
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="lineSpacing">行间距</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void RichTextSetLineSpacing(string guid, float lineSpacing)
        {
            ActionDebug("RichTextSetLineSpacing");
            // The float is passed unchanged.
            this.FindControl<RichTextControl.RichTextControl>(guid).lineSpacing = lineSpacing;
        }

        /// <summary>
        /// 获取文本行间距
        /// </summary>
        /// <param name="guid"></param>
        /// <returns>行间距</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public float RichTextGetLineSpacing(string guid)
        {
            ActionDebug("RichTextGetLineSpacing");
            return this.FindControl<RichTextControl.RichTextControl>(guid).lineSpacing;
        }
        #endregion
    }
}
