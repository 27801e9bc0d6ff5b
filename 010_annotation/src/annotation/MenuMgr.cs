/*
 * A single shared controller for the annotation menu. OpenMenu opens the selection menu window,
 * sets its default style and color from the annotation's first target, and wires each menu button
 * to a handler. The handlers change the annotation's underline targets in place or build a new
 * annotation. They report through public events such as addAnno, updateAnno and deleteAnno, each
 * raised only when it has subscribers. Copy and search text comes from
 * EAnnoMain.Instance.GetAnnoContent.
 */
using ndEBook.entity;
using NDPluginsKit;
using NDPluginsKit.Base;
using ObjectSelectPlugin;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace annotation
{
    public class MenuMgr
    {
        public static readonly MenuMgr Instance = new MenuMgr();
        public event Action<EAnnotation> addAnno;    // 创建笔记
        public event Action<EAnnotation> checkAnno;
        public event Action<EAnnotation> updateAnno; // 更新
        public event Action<string> deleteAnno;    // 删除
        public event Action<string> selectedString;
        public event Action<string> copyString;  // 复制
        public event Action<Color32> changeDefaultMarkColor;
        public event Action closeMenu;
        /// <summary>
        /// Translucent highlight colors keyed 1 to 6. mUnderLineColor uses the same keys for the
        /// opaque color used when that choice is drawn as an underline, so a key maps one style's
        /// color to the other's.
        /// </summary>
        Dictionary<int, Color32> mHighlightColor = new Dictionary<int, Color32>
        {
            { 1,new Color32(150, 150, 150, 128) },
            { 2,new Color32(255, 142, 142, 128) },
            { 3,new Color32(255, 230, 91, 128) },
            { 4,new Color32(135, 239, 112, 128) },
            { 5,new Color32(130, 209, 255, 128) },
            { 6,new Color32(227, 133, 230, 128) },
        };
        Dictionary<int, Color32> mUnderLineColor = new Dictionary<int, Color32>
        {
            { 1,new Color32(0, 0, 0, 255) },
            { 2,new Color32(255, 0, 0, 255) },
            { 3,new Color32(255, 168, 0, 255) },
            { 4,new Color32(19, 201, 0,255) },
            { 5,new Color32(32, 142, 206, 255) },
            { 6,new Color32(206, 32, 200, 255) },
        };
        /// <summary>
        /// Set by every OpenMenu call and read by MenuDeleteMark, so delete applies to the
        /// annotation of the most recently opened menu rather than to a captured one.
        /// </summary>
        string mCurGuid;
        public void OpenMenu(EAnnotation anno, Vector3 screenPos, bool isNotes, bool isMark)
        {
            if (anno == null)
                return;

            mCurGuid = anno.guid;

            // The first target decides the menu's default type and color, so the annotation needs
            // at least one target.
            var targetList = GetAnnoTargetList(anno);
            var target = targetList[0];
            int colorIndex = GetAnnoColorIndex(target);

            var selectwnd = NDPluginsKit.UISystem.FrameworkUIManager.GetInstance().OpenWnd<DlgSelectMenu>(false)
                as DlgSelectMenu;
            if (selectwnd)
            {
                selectwnd.SetPosition(screenPos);

                // Only full line and highlight set a default type, and only highlight also sets a
                // default color index.
                if (target.type == UnderlineType.fullline)
                {
                    selectwnd.SetDefaultType((int)UnderlineType.fullline);
                }
                else if (target.type == UnderlineType.highlight)
                {
                    selectwnd.SetDefaultType((int)UnderlineType.highlight);
                    selectwnd.SetdefaultColor(colorIndex);
                }

                selectwnd.SetNotesActive(isNotes);
                selectwnd.SetMarkActive(isMark);

                // Each handler captures this call's anno, so button clicks act on the annotation
                // the menu was opened for.
                selectwnd.clickMenuNotes += () =>
                {
                    MenuNotes(anno);
                };
                selectwnd.clickMenuMark += () =>
                {
                    MenuMark(anno);
                };
                selectwnd.clickMenuDelMark += () =>
                {
                    MenuDeleteMark();
                }; 
                selectwnd.clickMenuSearch += () =>
                {
                    MenuSearch(anno);
                };
                selectwnd.clickMenuCopy += () =>
                {
                    MenuCopy(anno);
                };
                selectwnd.clickMenuSelectColor += (int value) =>
                {
                    MenuSelectColor(value, anno);
                };
                selectwnd.clickMenuUnderline += () =>
                {
                    MenuUnderline(anno);
                };
                selectwnd.closeMenu += OnMenuClose;
            }
        }
        private void MenuNotes(EAnnotation anno)
        {
            if (anno == null)
                return;

            if (addAnno != null)
            {
                // The note copies the marked targets' ranges, so it covers the same text.
                EAnnotation noteAnno = CreateNotesByMark(anno);
                addAnno(noteAnno);
            }
        }
        private void MenuMark(EAnnotation anno)
        {
            if (anno == null)
                return;

            if (checkAnno != null)
            {
                checkAnno(anno);
            }
        }
        private void MenuDeleteMark()
        {
            if (deleteAnno != null)
            {
                deleteAnno(mCurGuid);
            }
        }
        private void MenuSearch(EAnnotation anno)
        {
            if (anno == null)
                return;

            if (selectedString != null)
            {
                string content = EAnnoMain.Instance.GetAnnoContent(anno);
                selectedString(content);
            }
        }
        private void MenuCopy(EAnnotation anno)
        {
            if (anno == null)
                return;

            if (copyString != null)
            {
                string content = EAnnoMain.Instance.GetAnnoContent(anno);
                copyString(content);
            }
        }
        /// <summary>
        /// index is a key of mHighlightColor, from 1 to 6; any other value throws
        /// KeyNotFoundException. Every target is switched to highlight with that color. The first
        /// target's color is reported as the new default mark color, and updateAnno then sends the
        /// changed annotation.
        /// </summary>
        private void MenuSelectColor(int index, EAnnotation anno)
        {
            var listTarget = GetAnnoTargetList(anno);
            if (listTarget == null || listTarget.Count <= 0)
            {
                return;
            }

            foreach (var target in listTarget)
            {
                target.type = UnderlineType.highlight;
                target.color = mHighlightColor[index];
            }

            if (changeDefaultMarkColor != null)
            {
                changeDefaultMarkColor(listTarget[0].color);
            }
            if (updateAnno != null)
            {
                updateAnno(anno);
            }
        }
        /// <summary>
        /// Turns every target into a full line and swaps its highlight color for the underline
        /// color with the same key, found by comparing the colors' string forms. For example,
        /// (255,230,91,128) is key 3 and becomes (255,168,0,255). A color not found in the
        /// highlight table is kept as it is.
        /// </summary>
        private void MenuUnderline(EAnnotation anno)
        {
            var listTarget = GetAnnoTargetList(anno);
            foreach (var target in listTarget)
            {
                target.type = UnderlineType.fullline;
                var originColor = target.color;
                foreach (var v in mHighlightColor)
                {
                    if (string.Equals(v.Value.ToString(), originColor.ToString()))
                    {
                        target.color = mUnderLineColor[v.Key];
                        break;
                    }
                }
            }
            if (updateAnno != null)
            {
                updateAnno(anno);
            }
        }
        /// <summary>
        /// Looks the target's color up in the table that matches its type and returns the key. A
        /// null target, or a color not found in that table, gives 2.
        /// </summary>
        private int GetAnnoColorIndex(EAnnotationTarget_Underline target)
        {
            int retIndex = 2;
            if (target == null)
            {
                return retIndex;
            }

            var originColor = target.color;
            if (target.type == UnderlineType.highlight)
            {
                foreach (var v in mHighlightColor)
                {
                    if (string.Equals(v.Value.ToString(), originColor.ToString()))
                    {
                        retIndex = v.Key;
                        break;
                    }
                }
            }
            else
            {
                foreach (var v in mUnderLineColor)
                {
                    if (string.Equals(v.Value.ToString(), originColor.ToString()))
                    {
                        retIndex = v.Key;
                        break;
                    }
                }
            }
            return retIndex;
        }
        private void OnMenuClose()
        {
            if (closeMenu != null)
            {
                closeMenu();
            }
        }
        /// <summary>
        /// Builds a new note annotation with a fresh GUID and one empty ENoteContent. It holds one
        /// text target per underline target, copying that target's targetGUID, begin and end.
        /// </summary>
        private EAnnotation CreateNotesByMark(EAnnotation anno)
        {
            if (anno == null)
                return null;

            EAnnotation newAnno = new EAnnotation();
            newAnno.ebookGuid = anno.ebookGuid;
            newAnno.guid = Guid.NewGuid().ToString();
            ENoteContent content = new ENoteContent();

            List<EAnnotationTarget> targets = new List<EAnnotationTarget>();
            var listTarget = GetAnnoTargetList(anno);
            foreach (var target in listTarget)
            {
                EAnnotationTarget_Text mt = new EAnnotationTarget_Text();
                mt.targetGUID = target.targetGUID;
                mt.targetType = typeof(EAnnotationTarget_Text).FullName;
                mt.begin = target.begin;
                mt.end = target.end;
                targets.Add(mt);
            }
            content.contentGUID = Guid.NewGuid().ToString();
            content.contentType = typeof(ENoteContent).FullName;
            content.content = string.Empty;

            newAnno.listContent = new List<EAnnotationContent>();
            newAnno.listContent.Add(content);
            newAnno.listTarget = targets;
            return newAnno;
        }
        /// <summary>
        /// Targets of other kinds become null entries, so the count and order stay equal to
        /// anno.listTarget.
        /// </summary>
        private List<EAnnotationTarget_Underline> GetAnnoTargetList(EAnnotation anno)
        {
            List<EAnnotationTarget_Underline> targetList = new List<EAnnotationTarget_Underline>();
            for (int i = 0; i < anno.listTarget.Count; i++)
            {
                EAnnotationTarget_Underline target = anno.listTarget[i] as EAnnotationTarget_Underline;
                targetList.Add(target);
            }
            return targetList;
        }
    }
}
