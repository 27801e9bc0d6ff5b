/*
 * Gives selection code one shared entry point for querying and marking book content, whatever the
 * book format. SetDataFormat picks an IDataUtil implementation, and most text and object calls are
 * then forwarded to it, usually after null guards that return a neutral value instead. SetCurData
 * keeps a copy of the current chapter's elements, which GetCurAnchors and GetGameObjectByAnchor
 * search by anchor; SetBookFormat supplies the IBookFormat used for the reverse lookup from object
 * to anchor. SetCurRoots builds PageObjectData entries for the current page roots and shares them
 * with ObjectSelectMgr.mCurrentPage, and GetSpecifiedObject filters those entries by type.
 */
using System.Collections.Generic;
using UnityEngine;
using EBookConvertPlugin.Scripts.ChapterElement;
using EBookConvertPlugin.Scripts.BookFormat;
using ObjectSelectPlugin.Utils;
using CommonEnumDefine;
using Common._3dpControl;
using UICommon;
using ConvertToResult;
using RichTextControl;

namespace ObjectSelectPlugin.Scripts
{
    /// <summary>
    /// 作为对象选择的对外接口统一类
    /// </summary>
    public class ObjectDataMgr                      
    {
        /// <summary>
        /// Created eagerly when the class is first used, so GetInstance never returns null, and
        /// every caller shares this one instance's chapter, page and format state.
        /// </summary>
        private static ObjectDataMgr instance = new ObjectDataMgr();
        //用于对各种格式统一书籍数据的获取
        private IDataUtil mDataUtil = null;

        /// <summary>
        /// 书籍格式接口，用于获取锚点
        /// </summary>
        private IBookFormat mBookFormat;

        /// <summary>
        /// 当前章节書籍数据
        /// </summary>
        private List<IElement> mCurDataList;

        /// <summary>
        /// 当前找到的所有ObjData数据
        /// </summary>
        private List<PageObjectData> mPageObjectDates;

        public static ObjectDataMgr GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// 设置相机
        /// </summary>
        /// <param name="mCanvas"></param>
        public void SetBookRoot(GameObject mCanvas)
        {
            // UIParserEvent is added only when the canvas lacks one, so repeated calls reuse the
            // existing component instead of stacking duplicates.
            if (mCanvas.GetComponent<UIParserEvent>() == null)
                mCanvas.AddComponent<UIParserEvent>();

            // Both steps run on the shared ObjectSelectMgr instance each time SetBookRoot is
            // called, with the camera set before Reset runs.
            ObjectSelectMgr.Instance.SetCamera();
            ObjectSelectMgr.Instance.Reset();
        }

        /// <summary>
        /// 从章节解析类中或者当前章节书籍数据
        /// </summary>
        /// <param name="data"></param>
        public void SetCurData(List<IElement> data)
        {
            // A null or empty list is ignored, so the previous chapter's elements stay in place
            // rather than being cleared.
            if (data == null || data.Count <= 0)
                return;

            if (mCurDataList == null)
                mCurDataList = new List<IElement>();
            // The elements are copied into a list this class owns, so later changes to the
            // caller's list do not alter the stored chapter data.
            mCurDataList.Clear();
            mCurDataList.AddRange(data);
        }

        /// <summary>
        /// 获取当前章节的锚点
        /// </summary>
        /// <returns></returns>
        public List<string> GetCurAnchors()
        {
            var Anchors = new List<string>();
            // Creating the list on demand lets this run before SetCurData has been called, giving
            // an empty result.
            if (mCurDataList == null)
                mCurDataList = new List<IElement>();
            for (int i = 0; i < mCurDataList.Count; i++)
            {
                if (mCurDataList[i] != null)
                {
                    var anchor = mCurDataList[i].GetAnchor();
                    // Elements with a null or empty anchor are skipped; duplicates are kept, so
                    // the same anchor can appear more than once in the result.
                    if (!string.IsNullOrEmpty(anchor))
                        Anchors.Add(anchor);
                }
            }
            return Anchors;
        }

        /// <summary>
        /// 设置当前书籍所有对象的根节点，如：GUI中为一页对应的根节点
        /// GUI中传入的是：当前要选中的对象的所在的多content
        /// </summary>
        /// <param name="curPageRoot"></param>
        public void SetCurRoots(List<GameObject> curPageRoot)
        {
            // The page list is rebuilt from scratch on every call, so entries from earlier pages
            // are dropped.
            if (mPageObjectDates == null)
                mPageObjectDates = new List<PageObjectData>();
            mPageObjectDates.Clear();
            for (int i = 0; i < curPageRoot.Count; i++)
            {
                if (curPageRoot[i] == null)
                    continue;

                var pObjData = new PageObjectData();
                // This compares the exact runtime type. For GUI books the object data is read from
                // the root's first child, and a root with no children is skipped entirely; other
                // formats use the root itself.
                if (mDataUtil.GetType() == typeof(GuiDataUtil))
                {
                    if (curPageRoot[i].transform.childCount <= 0)
                        continue;
                    pObjData.mRoot = curPageRoot[i].transform.GetChild(0).gameObject;
                }
                else
                {
                    pObjData.mRoot = curPageRoot[i];
                }
                // GetPageObj fills this entry's object data from mRoot before it is stored;
                // GetSpecifiedObject later reads mObjectDatas from these entries.
                pObjData.GetPageObj();
                mPageObjectDates.Add(pObjData);
            }

            // The same PageObjectData instances are published to ObjectSelectMgr's static list,
            // which is cleared and refilled rather than replaced, so anyone holding that list sees
            // the new page.
            if (ObjectSelectMgr.mCurrentPage == null)
                ObjectSelectMgr.mCurrentPage = new List<PageObjectData>();
            ObjectSelectMgr.mCurrentPage.Clear();
            ObjectSelectMgr.mCurrentPage.AddRange(mPageObjectDates);
        }

        /// <summary>
        /// 根据屏幕坐标，检测点击的坐标是否位于指定文本对象的文本范围内
        /// </summary>
        /// <param name="camera">相机</param>
        /// <param name="go">文本对象</param>
        /// <param name="screenPosition">屏幕坐标</param>
        /// <param name="nBegin">文本内容应该所处的起始位置</param>
        /// <param name="nEnd">文本内容所处的结束位置</param>
        /// <returns></returns>
        public bool IsScreenPosInsideText(Camera camera, GameObject go, Vector2 screenPosition, int nBegin, int nEnd)
        {
            if (camera == null || go == null)
                return false;

            // Resolves the object to the one that carries the text (for EPUB, the child holding
            // the Text), so the rect, overlay and caret lookups below all work on that object.
            go = mDataUtil.GetGameObject(go);
            if (go == null)
                return false;

            var rectTransform = go.GetComponent<RectTransform>();
            if (rectTransform == null)
                return false;
            Vector2 localPos = Vector2.zero;
            // Projects the screen point into the RectTransform's local space through the camera;
            // if the projection fails, the check answers false.
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, screenPosition, camera, out localPos) == false)
                return false;

            // A point that is not over the rendered text is rejected before any caret index is
            // computed.
            if (!mDataUtil.IsOverlayText(go, localPos))
                return false;

            int index = mDataUtil.GetCaretPosition(go, localPos);
            // Both bounds are inclusive: with nBegin 5 and nEnd 9, caret indices 5 through 9 count
            // as inside, and 10 does not.
            if (index >= nBegin && index <= nEnd)
                return true;
            return false;
        }

        /// <summary>
        /// 根据屏幕坐标，获取文本内容的索引位置，如果没有则返回值为0
        /// </summary>
        /// <param name="camera"></param>
        /// <param name="go"></param>
        /// <param name="screenPosition"></param>
        /// <returns></returns>
        public int GetIndexByScreenPoint(Camera camera, GameObject go, Vector2 screenPosition)
        {
            // 0 is returned on every early exit, which is the same value as a real caret before
            // the first character.
            int nCursor = 0;
            if (camera == null || go == null)
                return nCursor;

            var textObj = mDataUtil.GetGameObject(go);
            if (textObj == null)
                return nCursor;

            var rectTransform = textObj.GetComponent<RectTransform>();
            if (rectTransform == null)
                return nCursor;
            Vector2 localPos = Vector2.zero;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, screenPosition, camera, out localPos) == false)
                return nCursor;

            // Unlike IsScreenPosInsideText, no IsOverlayText check is made here, so a point beside
            // the text still yields whatever index the data util computes, including its own -1.
            nCursor = mDataUtil.GetCaretPosition(textObj, localPos);
            return nCursor;
        }

        /// <summary>
        /// 获取指定类型的对象
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<GameObject> GetSpecifiedObject(ObjType type)
        {
            List<GameObject> dataList = new List<GameObject>();
            // Before SetCurRoots has run this returns an empty list, not null.
            if (mPageObjectDates == null)
                return dataList;

            for (int j = 0; j < mPageObjectDates.Count; j++)
            {
                var datas = mPageObjectDates[j].mObjectDatas;
                List<GameObject> objList = new List<GameObject>();
                for (int i = 0; i < datas.Count; i++)
                {
                    if (datas[i].mObjType == type)
                        objList.Add(datas[i].mObj);
                }
                // Sorting happens per page and pages are appended in mPageObjectDates order, so
                // the result is grouped by page, with each group ordered by
                // ObjectSelectUtil.SortGameObject.
                ObjectSelectUtil.SortGameObject(objList);
                dataList.AddRange(objList);
            }
            return dataList;
        }

        /// <summary>
        /// 获取数据操作接口
        /// </summary>
        /// <returns></returns>
        public IDataUtil GetBookType()
        {
            return mDataUtil;
        }

        /// <summary>
        /// 设置数据操作类，屏蔽书籍格式的差异
        /// 注意：在调用SetCurRoots和SetBookRoot方法前调用此方法
        /// </summary>
        /// <param name="type"></param>
        public void SetDataFormat(EBookFormat type)
        {
            // Each call replaces the previous data util. A format outside these four cases leaves
            // the previous one, or null, in place, and the null-guarded forwarding methods below
            // then return their fallback values.
            switch (type)
            {
                case EBookFormat.PDF:
                    mDataUtil = new PdfDataUtil();
                    break;

                case EBookFormat.GUI:
                    mDataUtil = new GuiDataUtil();
                    break;

                case EBookFormat.EPUB:
                    mDataUtil = new EpubDataUtil();
                    break;

                case EBookFormat.IMAGE:
                    mDataUtil = new ImageAtlasDataUtil();
                    break;
            }
        }

        public void SetBookFormat(IBookFormat bookFormat)
        {
            this.mBookFormat = bookFormat;
        }

        /// <summary>
        /// 用于获取对象的锚点
        /// </summary>
        /// <param name="go"></param>
        /// <returns></returns>
        public string GetAnchorByGameObject(GameObject go)
        {
            // Without a book format set, or for a null object, no anchor lookup is made and null
            // is returned.
            if (go == null)
                return null;
            if (mBookFormat == null)
                return null;
            return mBookFormat.GetAnchorByGameObject(go);
        }

        /// <summary>
        /// 获取锚点所对应的对象
        /// </summary>
        /// <param name="strAnchor"></param>
        /// <returns></returns>
        public List<GameObject> GetGameObjectByAnchor(string strAnchor)
        {
            // Null is returned, not an empty list, when the anchor is null or empty or no chapter
            // data is set; an anchor with no matching element yields an empty list instead.
            if (string.IsNullOrEmpty(strAnchor))
                return null;

            if (mCurDataList == null || mCurDataList.Count <= 0)
                return null;

            List<GameObject> objList = new List<GameObject>();
            for (int i = 0; i < mCurDataList.Count; i++)
            {
                // Several elements may share one anchor; their objects are merged in element
                // order.
                if (mCurDataList[i] != null && strAnchor.Equals(mCurDataList[i].GetAnchor()))
                {
                    var dataList = mCurDataList[i].GetElementObj();
                    if (dataList != null && dataList.Count > 0)
                    {
                        foreach (var item in dataList)
                        {
                            if (item == null)
                                continue;
                            // Contains keeps each object only once even when it belongs to more
                            // than one matching element; the check is a linear scan of the list
                            // built so far.
                            if(!objList.Contains(item))
                                objList.Add(item);
                        }
                    }
                }
            }
            return objList;
        }

        /// <summary>
        /// 获取指定对象的起始索引
        /// </summary>
        /// <param name="go"></param>
        /// <returns></returns>
        public int GetTextBeginIndex(GameObject go)
        {
            if (go == null)
                return 0;
            // Only EPUB elements carry an offset: their textBeginIndex gives the index their first
            // character has in the selection numbering, while every other format counts from 0.
            if (mDataUtil.GetType() == typeof(EpubDataUtil))
            {
                // GetComponentInParent also checks go itself before walking up, so this works
                // whether go is the element root or its Text child.
                var element = go.GetComponentInParent<ElementObjectManager.ElementBase>();
                if (element == null)
                    return 0;
                return element.textBeginIndex;
            }
            else
                return 0;
        }

        /// <summary>
        /// 获取指定文本对象某个点击位置的在文本中的字符索引，没有则返回-1
        /// 为了兼容Epub中的使用问题，索引从start开始
        /// </summary>
        /// <param name="go"></param>
        /// <param name="localPos"></param>
        /// <returns></returns>
        public int GetCaretPosition(GameObject go, Vector2 localPos)
        {
            if (go == null)
                return -1;
            // -1 here is the same not-found value the data utils return when go has no text
            // component.
            if (mDataUtil == null)
                return -1;
            return mDataUtil.GetCaretPosition(go, localPos);
        }

        /// <summary>
        /// 获取对象的类型
        /// </summary>
        /// <param name="go"></param>
        /// <returns></returns>
        public ObjType GetObjectType(GameObject go)
        {
            ObjType type = ObjType.none;
            if (mDataUtil == null)
                return type;
            if (go == null)
                return type;

            return mDataUtil.GetObjectType(go);
        }

        /// <summary>
        /// 获取对象全局对象
        /// </summary>
        /// <param name="go"></param>
        /// <returns></returns>
        public GameObject GetGameObject(GameObject go)
        {
            if (mDataUtil == null)
                return null;
            if (go == null)
                return null;

            return mDataUtil.GetGameObject(go);
        }

        /// <summary>
        /// 获取文本对象中的文本字符对象的起始位置
        /// </summary>
        /// <param name="go"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public Vector2 GetCharacterPos(GameObject go, int index)
        {
            // Without a data util, the current mouse position is the fallback, the same value the
            // data utils return for invalid input.
            if (mDataUtil == null)
                return Input.mousePosition;
            return mDataUtil.GetCharacterPos(go, index);
        }

        /// <summary>
        /// 获取指定文本字符的大小
        /// </summary>
        /// <param name="go"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public Vector2 GetCharacterSize(GameObject go, int index)
        {
            // A zero size is the fallback when no format has been chosen.
            if (mDataUtil == null)
                return Vector2.zero;

            return mDataUtil.GetCharacterSize(go, index);
        }

        /// <summary>
        /// 用于获取对象文本段的内容
        /// </summary>
        /// <param name="go"></param>
        /// <returns></returns>
        public string GetTextContent(GameObject go)
        {
            if (mDataUtil == null)
                return null;
            return mDataUtil.GetTextContent(go);
        }

        /// <summary>
        /// Indices are inclusive at both ends; range checking and clamping are left to the data
        /// util.
        /// </summary>
        public string GetTextContent(GameObject go, int startIndex, int endIndex)
        {
            if (mDataUtil == null)
                return null;
            return mDataUtil.GetTextContent(go, startIndex, endIndex);
        }

        /// <summary>
        /// Marks the inclusive range with a background colour through the current format's data
        /// util after the null guards.
        /// </summary>
        public void SetTextBackgroundColor(GameObject go, Color32 color, int startIndex, int endIndex)
        {
            if (go == null)
                return;

            if (mDataUtil == null)
                return;

            mDataUtil.SetTextBackgroundColor(go, color, startIndex, endIndex);
        }

        /// <summary>
        /// Clears the background marks of the whole object, not of one range.
        /// </summary>
        public void CancelTextBackgroundColor(GameObject go)
        {
            if (go == null)
                return;

            if (mDataUtil == null)
                return;
            mDataUtil.CancelTextBackgroundColor(go);
        }

        /// <summary>
        /// isDotted and lineColor are passed through unchanged; how they are used is up to the
        /// format's data util.
        /// </summary>
        public void SetUnderLine(GameObject go, int startIndex, int endIndex, bool isDotted, Color32 lineColor)
        {
            if (go == null)
                return;

            if (mDataUtil == null)
                return;

            mDataUtil.SetUnderLine(go, startIndex, endIndex, isDotted, lineColor);
        }

        /// <summary>
        /// Clears every underline on the object through the data util.
        /// </summary>
        public void CancelUnderLine(GameObject go)
        {
            if (go == null)
                return;

            if (mDataUtil == null)
                return;
            mDataUtil.CancelUnderLine(go);
        }
    }

    /// <summary>
    /// 目前应用于GUI类型的书籍文本内容的选择
    /// </summary>
    public class ObjectSelect : MonoBehaviour
    {
    }
}
