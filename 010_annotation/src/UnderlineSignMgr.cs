/*
 * Draws an annotation's underline targets through ObjectDataMgr. For each target with a non-empty
 * GUID, every text object under that anchor gets either an underline or a background colour over
 * begin..end. The target's type chooses which one, and its own color is used. Like NoteSignMgr, it
 * is a lazily created persistent singleton with no other state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ObjectSelectPlugin.Scripts;
using annotation;

/**下划线管理器**/
public class UnderlineSignMgr : MonoBehaviour
{
    private static UnderlineSignMgr s_instance;

    public static UnderlineSignMgr Instance
    {
        get
        {
            if (s_instance == null)
            {
                var manager = new GameObject("UnderlineSignMgr");
                s_instance = manager.AddComponent<UnderlineSignMgr>();
                DontDestroyOnLoad(manager);
            }
            return s_instance;
        }
    }

    public void ShowUnderlineSign(EAnnotation anno)
    {
        if (anno == null)
        {
            return;
        }
        if (anno.listTarget == null || anno.listTarget.Count == 0)
        {
            return;
        }
        // Non-underline targets are skipped, so lists that mix target kinds are fine.
        for (int i = 0; i < anno.listTarget.Count; i++)
        {
            EAnnotationTarget_Underline underlineTarget = anno.listTarget[i] as EAnnotationTarget_Underline;
            if (underlineTarget == null)
            {
                continue;
            }
            string strGUID = underlineTarget.targetGUID;
            if (String.IsNullOrEmpty(strGUID))
            {
                continue;
            }
            List<GameObject> listObj = ObjectDataMgr.GetInstance().GetGameObjectByAnchor(strGUID);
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
                // Types other than fullline and highlight draw nothing. Full lines pass false to
                // SetUnderLine.
                if (underlineTarget.type == UnderlineType.fullline)
                {
                    ObjectDataMgr.GetInstance().SetUnderLine(mObj, underlineTarget.begin, underlineTarget.end, false, underlineTarget.color);
                }
                else if (underlineTarget.type == UnderlineType.highlight)
                {
                    ObjectDataMgr.GetInstance().SetTextBackgroundColor(mObj, underlineTarget.color, underlineTarget.begin, underlineTarget.end);
                }
            }
        }
    }

    /// <summary>
    /// Filters the list the same way as the text-target version: null in gives null, and order is
    /// kept.
    /// </summary>
    public List<EAnnotationTarget_Underline> AsListEAnnotationTarget_Underline(List<EAnnotationTarget> listTarget)
    {
        if (listTarget == null)
        {
            return null;
        }

        List<EAnnotationTarget_Underline> list = new List<EAnnotationTarget_Underline>();

        foreach (EAnnotationTarget target in listTarget)
        {
            EAnnotationTarget_Underline mTarget = target as EAnnotationTarget_Underline;
            if (mTarget != null)
            {
                list.Add(mTarget);
            }
        }

        return list;
    }
}
