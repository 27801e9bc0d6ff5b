/*
 * Builds, converts and compares annotations made of text ranges. The factory methods give each new
 * annotation a fresh GUID and upcast the typed target list into the general target list, and the
 * As and Get helpers convert back. MergeUnderlineInfo folds an older underline annotation into a
 * newer one. It widens ranges that touch or overlap on the same targetGUID, using MergeIndexInfo.
 * IsOverlapTextAnnotation applies the same overlap rule to note ranges.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace annotation
{
    public class EAnnoUtil
    {
        /// <summary>
        /// Produces a note annotation with one ENoteContent whose text is empty and whose
        /// contentType is the full type name. A null target list leaves listTarget null.
        /// </summary>
        public static EAnnotation CreateAnno_Note(string bookguid, List<EAnnotationTarget_Text> listTarget_Text)
        {
            EAnnotation anno = new EAnnotation();
            anno.ebookGuid = bookguid;
            anno.guid = Guid.NewGuid().ToString();

            List<EAnnotationTarget> targets = AsListEAnnotationTarget(listTarget_Text);
            ENoteContent content = new ENoteContent();
            content.contentGUID = Guid.NewGuid().ToString();
            content.contentType = typeof(ENoteContent).FullName;
            content.content = string.Empty;

            anno.listContent = new List<EAnnotationContent>();
            anno.listContent.Add(content);
            anno.listTarget = targets;
            return anno;
        }
        /// <summary>
        /// Underline annotations get no content list here. Only guid, ebookGuid and listTarget are
        /// set.
        /// </summary>
        public static EAnnotation CreateAnno_Underline(string bookguid, List<EAnnotationTarget_Underline> listTarget_Underline)
        {
            EAnnotation anno = new EAnnotation();
            anno.ebookGuid = bookguid;
            anno.guid = Guid.NewGuid().ToString();
            List<EAnnotationTarget> targets = AsListEAnnotationTarget(listTarget_Underline);
            anno.listTarget = targets;
            return anno;
        }
        public static EAnnotation CreateAnno_Paint(string bookguid, List<EAnnotationTarget_Paint> listTarget_Paint)
        {
            EAnnotation anno = new EAnnotation();
            anno.ebookGuid = bookguid;
            anno.guid = Guid.NewGuid().ToString();
            List<EAnnotationTarget> targets = AsEAnnotationTarget_Paint(listTarget_Paint);
            anno.listTarget = targets;
            return anno;
        }

        /// <summary>
        /// The overloads copy into a new List&lt;EAnnotationTarget&gt; because a list of a derived
        /// type cannot be assigned to it directly. The same target objects are placed in the new
        /// list.
        /// </summary>
        private static List<EAnnotationTarget> AsListEAnnotationTarget(List<EAnnotationTarget_Text> listTargetText)
        {
            if (listTargetText == null)
                return null;

            List<EAnnotationTarget> retList = new List<EAnnotationTarget>();
            foreach (EAnnotationTarget_Text target in listTargetText)
            {
                retList.Add(target);
            }
            return retList;
        }
        private static List<EAnnotationTarget> AsListEAnnotationTarget(List<EAnnotationTarget_Underline> listTargetUnderline)
        {
            if (listTargetUnderline == null)
                return null;

            List<EAnnotationTarget> retList = new List<EAnnotationTarget>();
            foreach (EAnnotationTarget_Underline target in listTargetUnderline)
            {
                retList.Add(target);
            }
            return retList;
        }
        private static List<EAnnotationTarget> AsEAnnotationTarget_Paint(List<EAnnotationTarget_Paint> listTargetPaint)
        {
            if (listTargetPaint == null)
            {
                return null;
            }
            List<EAnnotationTarget> retList = new List<EAnnotationTarget>();
            foreach (var target in listTargetPaint)
            {
                retList.Add(target);
            }
            return retList;
        }

        /// <summary>
        /// Keeps only targets of the text kind, so the result can be shorter than the input.
        /// GetNotesTargetList instead keeps one slot per target.
        /// </summary>
        public static List<EAnnotationTarget_Text> AsListEAnnotationTarget_Text(List<EAnnotationTarget> listTarget)
        {
            if (listTarget == null)
                return null;

            List<EAnnotationTarget_Text> retList = new List<EAnnotationTarget_Text>();
            foreach (EAnnotationTarget target in listTarget)
            {
                EAnnotationTarget_Text targetText = target as EAnnotationTarget_Text;
                if (targetText != null)
                {
                    retList.Add(targetText);
                }
            }
            return retList;
        }

        public static List<EAnnotationTarget_Underline> AsListEAnnotationTarget_Underline(List<EAnnotationTarget> listTarget)
        {
            if (listTarget == null)
                return null;

            List<EAnnotationTarget_Underline> retList = new List<EAnnotationTarget_Underline>();
            foreach (EAnnotationTarget target in listTarget)
            {
                var targetUnderline = target as EAnnotationTarget_Underline;
                if (targetUnderline != null)
                {
                    retList.Add(targetUnderline);
                }
            }
            return retList;
        }
        /// <summary>
        /// Unlike AsListEAnnotationTarget_Text, a target of another kind becomes a null entry, so
        /// the result has the same count and order as anno.listTarget.
        /// </summary>
        public static List<EAnnotationTarget_Text> GetNotesTargetList(EAnnotation anno)
        {
            List<EAnnotationTarget_Text> targetList = new List<EAnnotationTarget_Text>();
            for (int i = 0; i < anno.listTarget.Count; i++)
            {
                EAnnotationTarget_Text target = anno.listTarget[i] as EAnnotationTarget_Text;
                targetList.Add(target);
            }
            return targetList;
        }
        public static List<EAnnotationTarget_Underline> GetMarkTargetList(EAnnotation anno)
        {
            List<EAnnotationTarget_Underline> targetList = new List<EAnnotationTarget_Underline>();
            for (int i = 0; i < anno.listTarget.Count; i++)
            {
                EAnnotationTarget_Underline target = anno.listTarget[i] as EAnnotationTarget_Underline;
                targetList.Add(target);
            }
            return targetList;
        }

        /// <summary>
        /// Each old target is checked against every new target that has the same targetGUID. If
        /// their ranges touch or overlap, the matching range in the clone is widened to their
        /// union, and the method returns true with anno set to that clone. Old targets whose GUID
        /// matches no new target are restyled and appended to the clone. If nothing merged, anno is
        /// set back to newAnno itself and false is returned, so the appended old targets are
        /// dropped.
        /// </summary>
        public static bool MergeUnderlineInfo(EAnnotation oldAnno, EAnnotation newAnno, out EAnnotation anno)
        {
            anno = newAnno.Clone() as EAnnotation;
            if (anno == null || newAnno == null || oldAnno == null)
                return false;

            // After the inner loop these hold the type and color of the last underline target in
            // newAnno, and appended old targets take that style.
            UnderlineType underLineType = UnderlineType.fullline;
            Color32 underlineColor = new Color32();
            bool isMerge = false;
            bool isAgain = false;
            for (int i = 0; i < oldAnno.listTarget.Count; i++)
            {
                EAnnotationTarget_Underline oldTarget = oldAnno.listTarget[i] as EAnnotationTarget_Underline;
                isAgain = false;
                string oldTargerGuid = oldAnno.listTarget[i].targetGUID;
                for (int j = 0; j < newAnno.listTarget.Count; j++)
                {
                    EAnnotationTarget_Underline newTarger = newAnno.listTarget[j] as EAnnotationTarget_Underline;
                    if (newTarger != null)
                    {
                        underLineType = newTarger.type;
                        string newTargerGuid = newAnno.listTarget[j].targetGUID;
                        underlineColor = newTarger.color;
                        if (string.Equals(oldTargerGuid, newTargerGuid))
                        {
                            isAgain = true;
                            int index_begin;
                            int index_end;
                            if (MergeIndexInfo(new Vector2(oldTarget.begin, oldTarget.end), new Vector2(newTarger.begin, newTarger.end), out index_begin, out index_end))
                            {
                                // Indexing the clone by j relies on the clone keeping newAnno's
                                // target order. Old targets are only appended after the end, so
                                // positions below newAnno's count stay aligned.
                                EAnnotationTarget_Underline target = anno.listTarget[j] as EAnnotationTarget_Underline;
                                target.begin = index_begin;
                                target.end = index_end;
                                isMerge = true;
                            }
                        }
                    }
                }

                // An old target whose GUID matches but whose range does not overlap is not
                // appended, because isAgain is already true. The restyle changes the old target
                // object itself, so oldAnno sees the new color and type as well.
                if (!isAgain)
                {
                    oldTarget.color = underlineColor;
                    oldTarget.type = underLineType;
                    anno.listTarget.Add(oldTarget);
                }
            }

            if (isMerge)
            {
                return isMerge;
            }
            else
            {
                anno = newAnno;
                return isMerge;
            }
        }
        /// <summary>
        /// Ranges are (begin, end) pairs held in x and y. (5,10) and (8,15) give maxBegin 8, minEnd
        /// 10 and distance 2, so the result is (5,15) and true. (5,10) and (10,12) touch with
        /// distance 0 and merge to (5,12). (5,10) and (12,20) give distance -2, so the result is
        /// false, with outs 12 and 10 that MergeUnderlineInfo does not use.
        /// </summary>
        static bool MergeIndexInfo(Vector2 m1, Vector2 m2, out int mBegin, out int mEnd)
        {
            int maxBegin = m1.x > m2.x ? (int)m1.x : (int)m2.x;
            int minEnd = m1.y < m2.y ? (int)m1.y : (int)m2.y;
            int distance = minEnd - maxBegin;
            if (distance >= 0)
            {
                mBegin = m1.x < m2.x ? (int)m1.x : (int)m2.x;
                mEnd = m1.y > m2.y ? (int)m1.y : (int)m2.y;
                return true;
            }
            mBegin = maxBegin;
            mEnd = minEnd;
            return false;
        }
        /// <summary>
        /// Returns true once any old and new target share a targetGUID and their ranges overlap by
        /// the rule in MergeIndexInfo, which also counts ranges that only touch at one index. The
        /// break leaves only the inner loop; the outer loop keeps running but cannot change the
        /// result.
        /// </summary>
        public static bool IsOverlapTextAnnotation(EAnnotation mOld, EAnnotation mNew)
        {
            bool isOverlap = false;
            for (int i = 0; i < mOld.listTarget.Count; i++)
            {
                EAnnotationTarget_Text obTarget = mOld.listTarget[i] as EAnnotationTarget_Text;
                string obTargerGuid = mOld.listTarget[i].targetGUID;
                for (int j = 0; j < mNew.listTarget.Count; j++)
                {
                    EAnnotationTarget_Text nbTarget = mNew.listTarget[j] as EAnnotationTarget_Text;
                    string nbTargerGuid = mNew.listTarget[j].targetGUID;
                    if (string.Equals(obTargerGuid, nbTargerGuid) && IsOverlapIndex(new Vector2(obTarget.begin, obTarget.end), new Vector2(nbTarget.begin, nbTarget.end)))
                    {
                        isOverlap = true;
                        break;
                    }
                }
            }
            return isOverlap;
        }
        private static bool IsOverlapIndex(Vector2 m1, Vector2 m2)
        {
            int maxBegin = m1.x > m2.x ? (int)m1.x : (int)m2.x;
            int minEnd = m1.y < m2.y ? (int)m1.y : (int)m2.y;
            int distance = minEnd - maxBegin;
            if (distance >= 0)
            {
                return true;
            }
            return false;
        }
    }
}
