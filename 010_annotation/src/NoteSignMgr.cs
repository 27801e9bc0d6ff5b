/*
 * Lazily creates one persistent manager that underlines text-annotation ranges in red and places a
 * clickable flag button at the end of an annotation's last text target. Flag buttons live in a
 * dictionary keyed by annotation guid. ShowNoteSign adds at most one live button per guid,
 * UpdateNoteButtonPos moves it, and DeleteNoteButton or DestroyNoteSign removes it. Text objects
 * and character geometry come from ObjectDataMgr, looked up by each target's anchor GUID. When
 * several objects share an anchor, the last one hosts the flag. Underlines are drawn at once, but
 * the flag is built one frame later through the delay invoker.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using ObjectSelectPlugin.Scripts;
using annotation;

/// <summary>子页面批注脚本组件</summary>
public class NoteSignMgr : MonoBehaviour
{
    private static NoteSignMgr s_instance;

    protected const string PREFAB_BUTTON_PATH = "EBook/Note/NotePrefabs/BnNoteInfo";

    /// <summary>
    /// On first access this builds a GameObject carrying this component and marks it
    /// DontDestroyOnLoad, so later calls reuse the same manager across scene loads.
    /// </summary>
    public static NoteSignMgr Instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject manager = new GameObject("NoteSignMgr");
                s_instance = manager.AddComponent<NoteSignMgr>();
                DontDestroyOnLoad(manager);
            }
            return s_instance;
        }
    }

    //所有批注按钮
    Dictionary<string, Button> m_dictNoteButton = new Dictionary<string, Button>();

    /**销毁所有批注小旗帜的方法**/
    public void DestroyNoteSign()
    {
        // An empty dictionary returns early, so calling this again after a clear does nothing.
        if ((null == m_dictNoteButton) || (m_dictNoteButton.Count <= 0))
        {
            return;
        }

        foreach (KeyValuePair<string, Button> pair in m_dictNoteButton)
        {
            if (pair.Value == null)
            {
                continue;
            }
            // Entries whose button was already destroyed compare equal to null in Unity and are
            // skipped. The dictionary is cleared afterwards, so no destroyed references remain.
            GameObject.Destroy(pair.Value.gameObject);
        }

        m_dictNoteButton.Clear();
    }

    /// <summary>显示批注标记</summary>
    public void ShowNoteSign(EAnnotation anno, Action<EAnnotation> onClickNoteButton)
    {
        if (anno == null)
        {
            return;
        }
        if (anno.listTarget == null || anno.listTarget.Count == 0)
        {
            return;
        }
        // Targets that are not text targets are dropped, so an annotation with only non-text
        // targets draws nothing.
        List<EAnnotationTarget_Text> listTargetText = this.AsListEAnnotationTarget_Text(anno.listTarget);
        if (listTargetText == null || listTargetText.Count == 0)
        {
            return;
        }
        ShowUnderline(listTargetText);

        EBookWindow.MonoBehaviourSingleton<EBookWindow.DelayInvoke>.inst.InvokeDelayFrames(1, () =>
        {
            // The flag always marks the end of the last text target, not the first.
            EAnnotationTarget_Text target = listTargetText[listTargetText.Count - 1];
            if (target == null)
            {
                return;
            }
            string strTargetGUID = target.targetGUID;
            // A guid with a live button returns early, so repeated calls never duplicate the flag.
            // A stale entry whose button was destroyed is removed, and the flag is rebuilt.
            if (m_dictNoteButton.ContainsKey(anno.guid))
            {
                if (m_dictNoteButton[anno.guid] == null)
                {
                    m_dictNoteButton.Remove(anno.guid);
                }
                else
                {
                    return;
                }
            }
            List<GameObject> listObj = ObjectDataMgr.GetInstance().GetGameObjectByAnchor(strTargetGUID);
            if (listObj == null || listObj.Count <= 0)
            {
                return;
            }
            GameObject mObj = listObj[listObj.Count - 1];
            Vector2 pos = ObjectDataMgr.GetInstance().GetCharacterPos(mObj, target.end);
            Vector2 size = ObjectDataMgr.GetInstance().GetCharacterSize(mObj, target.end);
            // The flag sits 5 units left of the character's right edge and half a character
            // higher. For example, pos (100, 20) with size (12, 16) becomes (107, 28).
            pos.x = pos.x + size.x - 5;
            pos.y = pos.y + size.y / 2;
            // The prefab is loaded from Resources on every call. If the prefab is missing, the
            // method quietly skips creating the flag.
            GameObject goButton = Resources.Load<GameObject>(PREFAB_BUTTON_PATH);
            if (!goButton)
            {
                return;
            }
            // The clone is parented under the text object, so it follows that object; scale and
            // rotation are reset to neutral.
            GameObject goClone = Instantiate<GameObject>(goButton, mObj.transform);
            goClone.transform.localScale = Vector3.one;
            goClone.transform.localEulerAngles = Vector3.zero;
            RectTransform rectTransform = goClone.GetComponent<RectTransform>();
            if (rectTransform)
            {
                RectTransform rectTransformParent = mObj.GetComponent<RectTransform>();
                if (rectTransformParent)
                {
                    Vector2 anchorMin = rectTransform.anchorMin;
                    Vector2 anchorMax = rectTransform.anchorMax;
                    // Both anchors collapse onto the parent's pivot, so anchoredPosition becomes
                    // an offset from that pivot point. A pivot of (0.5, 0.5) puts the anchors at
                    // the parent's centre.
                    anchorMin.x = anchorMax.x = rectTransformParent.pivot.x;
                    anchorMin.y = anchorMax.y = rectTransformParent.pivot.y;
                    rectTransform.anchorMin = anchorMin;
                    rectTransform.anchorMax = anchorMax;
                    rectTransform.anchoredPosition = pos;
                }
            }

            Button but = goClone.GetComponent<Button>();
            if (!but)
                return;
            // The handler captures anno itself. It fires the callback only when the annotation has
            // content, so a flag for an empty annotation does nothing when clicked.
            but.onClick.AddListener(() =>
            {
                if (onClickNoteButton != null)
                {
                    if (anno.listContent != null
                        && anno.listContent.Count > 0)
                    {
                        onClickNoteButton(anno);
                    }
                }
            });
            // The button is registered only after every step succeeds. An early return leaves no
            // entry, so a later ShowNoteSign call for the same guid tries again.
            m_dictNoteButton[anno.guid] = but;
        });
    }

    /// <summary>删除一个批注标记</summary>
    public void DeleteNoteButton(string mGuid)
    {
        // An unknown guid only logs an error; nothing is thrown.
        if (m_dictNoteButton.ContainsKey(mGuid))
        {
            if (m_dictNoteButton[mGuid] != null && m_dictNoteButton[mGuid].gameObject != null)
            {
                GameObject.Destroy(m_dictNoteButton[mGuid].gameObject);
            }
            // The entry is removed even when its button was already destroyed.
            m_dictNoteButton.Remove(mGuid);
        }
        else
        {
            Debug.LogError("Delete Button GameObject Fail!");
        }
    }

    /// <summary>更新批注标记</summary>
    public void UpdateNoteButtonPos(EAnnotation anno)
    {
        if (anno == null)
        {
            return;
        }

        if (anno.listTarget == null || anno.listTarget.Count == 0)
        {
            return;
        }

        // Only the raw last target is checked. If it is not a text target, the flag is not moved,
        // even when earlier targets are text.
        EAnnotationTarget_Text target = anno.listTarget[anno.listTarget.Count - 1] as EAnnotationTarget_Text;
        if (target == null)
        {
            return;
        }
        string strTargetGUID = target.targetGUID;
        List<GameObject> listObj = ObjectDataMgr.GetInstance().GetGameObjectByAnchor(strTargetGUID);
        if (listObj == null || listObj.Count <= 0)
        {
            return;
        }
        GameObject mObj = listObj[listObj.Count - 1];
        if (mObj == null)
        {
            return;
        }
        Button mButton = null;
        // This only repositions an existing flag and never creates one. The anchors set at
        // creation stay as they are.
        m_dictNoteButton.TryGetValue(anno.guid, out mButton);

        if (mButton == null)
        {
            return;
        }

        Vector2 pos = ObjectDataMgr.GetInstance().GetCharacterPos(mObj, target.end);
        Vector2 size = ObjectDataMgr.GetInstance().GetCharacterSize(mObj, target.end);
        // Same offset as in ShowNoteSign; both formulas must stay in step, or a moved flag will
        // jump away from where it was first placed.
        pos.x = pos.x + size.x - 5;
        pos.y = pos.y + size.y / 2;

        RectTransform rectTransform = mButton.GetComponent<RectTransform>();
        if (rectTransform)
        {
            rectTransform.anchoredPosition = pos;
        }
    }

    /// <summary>
    /// Returns a new list of the text targets in their original order. Null input gives null; a
    /// list without text targets gives an empty list.
    /// </summary>
    public List<EAnnotationTarget_Text> AsListEAnnotationTarget_Text(List<EAnnotationTarget> listTarget)
    {
        if (listTarget == null)
        {
            return null;
        }

        List<EAnnotationTarget_Text> list = new List<EAnnotationTarget_Text>();

        foreach (EAnnotationTarget target in listTarget)
        {
            EAnnotationTarget_Text textTarget = target as EAnnotationTarget_Text;
            if (textTarget != null)
            {
                list.Add(textTarget);
            }
        }

        return list;
    }

    /// <summary>
    /// Colours the begin..end range on every object that shares each target's anchor. Targets whose
    /// anchor resolves to no objects are skipped.
    /// </summary>
    public void ShowHighlight(List<EAnnotationTarget_Text> listTargetText, Color32 mColor32)
    {
        if (listTargetText == null || listTargetText.Count == 0)
        {
            return;
        }

        foreach (EAnnotationTarget_Text text in listTargetText)
        {
            List<GameObject> listObj = ObjectDataMgr.GetInstance().GetGameObjectByAnchor(text.targetGUID);
            if (listObj == null || listObj.Count <= 0)
            {
                continue;
            }

            foreach (GameObject mObj in listObj)
            {
                if (mObj == null)
                {
                    continue;
                }
                ObjectDataMgr.GetInstance().SetTextBackgroundColor(mObj, mColor32, text.begin, text.end);
            }
        }
    }
    /// <summary>
    /// Draws a red underline over begin..end on every object for each anchor. It passes true to
    /// SetUnderLine, where UnderlineSignMgr passes false.
    /// </summary>
    public void ShowUnderline(List<EAnnotationTarget_Text> listTargetText)
    {
        if (listTargetText == null || listTargetText.Count == 0)
        {
            return;
        }

        foreach (EAnnotationTarget_Text text in listTargetText)
        {
            List<GameObject> listObj = ObjectDataMgr.GetInstance().GetGameObjectByAnchor(text.targetGUID);
            if (listObj == null || listObj.Count <= 0)
            {
                continue;
            }

            foreach (GameObject mObj in listObj)
            {
                if (mObj == null)
                {
                    continue;
                }
                ObjectDataMgr.GetInstance().SetUnderLine(mObj,text.begin, text.end, true, Color.red);
            }
        }
    }
}
