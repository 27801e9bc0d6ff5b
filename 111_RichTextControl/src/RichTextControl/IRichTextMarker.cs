using RichText.Core.Tags;
using RichText.Core.Tags.OutlineTag;
using System;
using UnityEngine;

namespace RichTextControl
{
    /// <summary>
    /// 富文本选中接口
    /// </summary>
    public interface IRichTextMarker
    {
        /// <summary>
        /// Returns a marker of type T; T must implement IMarker and have a parameterless
        /// constructor.
        /// </summary>
        T GetMarker<T>() where T : IMarker, new();
        /// <summary>
        /// 获取选中的背景颜色
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        /// <returns></returns>
        Color GetBgColor(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 设置选中的背景颜色
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        /// <param name="col"></param>
        void SetBgColor(int startCharIdx, int endCharIdx, Color col);
        /// <summary>
        /// 取消选择的背景颜色
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        void UnBgColor(int startCharIdx, int endCharIdx);
        /// <summary>
        /// This overload takes no range, so it removes the background colour from the whole text.
        /// </summary>
        void UnBgColor();
        /// <summary>
        /// 获取加粗的样式
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        /// <returns></returns>
        bool GetBold(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 设置加粗的样式
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        void SetBold(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 取消加粗的样式
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        void UnBold(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 获取字体的颜色
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        /// <returns></returns>
        Color GetColor(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 设置字体的颜色
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        /// <param name="col"></param>
        void SetColor(int startCharIdx, int endCharIdx, Color col);
        /// <summary>
        /// 取消字体的颜色
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        void UnColor(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 获取字体
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        string GetFont(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 设置字体
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        /// <param name="font"></param>
        void SetFont(int startCharIdx, int endCharIdx, string font);
        /// <summary>
        /// 恢复字体默认值
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        void UnFont(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 获取字体的大小
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        /// <returns></returns>
        int GetSize(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 设置字体的大小
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        /// <param name="size"></param>
        void SetSize(int startCharIdx, int endCharIdx, int size);
        /// <summary>
        /// 取消字体的大小
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        void UnSize(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 获取超链接
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        /// <returns></returns>
        String GetHyperlink(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 设置超链接
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        /// <param name="url"></param>
        void SetHyperlink(int startCharIdx, int endCharIdx, string url);
        /// <summary>
        /// 取消超链接
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        void UnHyperlink(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 获取字体倾斜
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        /// <returns></returns>
        bool GetItalic(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 设置字体倾斜
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        void SetItalic(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 取消字体倾斜
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        void UnItalic(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 获取拼音
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        /// <returns></returns>
        bool GetPinyin(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 设置拼音
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        void SetPinyin(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 取消拼音
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        void UnPinyin(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 获取删除线
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        bool GetStrike(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 设置删除线
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        void SetStrike(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 取消删除线
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        void UnStrike(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 获取下标
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        /// <returns></returns>
        bool GetSub(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 设置下标
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        void SetSub(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 取消下标
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        void UnSub(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 获取上标
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        /// <returns></returns>
        bool GetSup(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 设置上标
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        void SetSup(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 取消上标
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        void UnSup(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 获取下划线
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        /// <returns></returns>
        bool GetUnderline(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 设置下划线
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        void SetUnderline(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 取消下划线
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        void UnUnderline(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 取消所有文本下划线
        /// </summary>
        void UnUnderline();
        /// <summary>
        /// 获取文字描边
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        /// <returns></returns>
        Outline GetOutline(int startCharIdx, int endCharIdx);
        /// <summary>
        /// 设置文字描边
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        /// <param name="outline"></param>
        void SetOutline(int startCharIdx, int endCharIdx,Outline outline);
        /// <summary>
        /// 取消文字描边
        /// </summary>
        /// <param name="startCharIdx"></param>
        /// <param name="endCharIdx"></param>
        void UnOutline(int startCharIdx, int endCharIdx);

        /// <summary>
        /// Inserts a virtual character with the given data at the character index.
        /// </summary>
        void AddVirtualChar(int index, string charData);
    }
}
