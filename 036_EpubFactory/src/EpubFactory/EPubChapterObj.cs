/*
 * Lays one chapter's parsed HTML out as fixed-height pages on its own world-space canvas and
 * builds page objects from that layout on request. InitChapter creates the canvas, has an
 * ElementObjectMgr create the elements, then runs Refresh, which stacks every element down one
 * tall column: each page is style.height tall, and y positions are negative offsets from the top,
 * so page p covers offsets p*height up to (p+1)*height. Text that crosses a page boundary is split
 * into copies that hold the leading lines, one per filled page, while the original keeps the rest.
 * GetGameObjectByPage clones the elements that fall on a page, and anchor lookups search those
 * clones.
 */
using EpubBase.Scripts;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElementObjectManager;

namespace EpubFactory
{
    /// <summary>
    /// 单章信息
    /// </summary>
    public class EPubChapterObj
    {
        //章节Content
        public string content = string.Empty;

        //章节href
        public string href;

        //章节的index
        public int chapterIndex = -1;

        //临时记录位置
        public int tempIndex;

        //总页数
        int mPageCount = 0;

        //页头与页尾的距离
        private float mSpacing = 15f;

        //画板间的间距
        private float mCanvasSpacing = 4000;

        //对应页下标缓存对象
        private Dictionary<int, GameObject> mDicPageRoot = new Dictionary<int, GameObject>();

        /// <summary>
        /// Style taken from the book, set by InitChapter or ChangeResolution; layout, page counts
        /// and page lookups all divide by its height.
        /// </summary>
        private EPubBookSytle mStyle;
        /// <summary>
        /// Owns the chapter's original elements in document order; Refresh lays them out by index.
        /// </summary>
        private ElementObjectMgr mObjectMgr;

        /// <summary>
        /// World-space canvas that parents the original elements, the split text copies and every
        /// page object.
        /// </summary>
        private GameObject mTempEpubCanvas;

        //起点
        float mStartPoint;

        //记录位置
        int mTempPageIndex;

        /// <summary>
        /// Laid-out elements in reading order, with split copies before the remainder they came
        /// from; every Refresh builds it again.
        /// </summary>
        List<ElementBase> mCurChapterElement;
        /// <summary>
        /// Split text copies made by AutoTypographyText; they are destroyed at the start of the
        /// next Refresh and in Destroy.
        /// </summary>
        List<ElementBase> mCopyElement;

        /// <summary>
        /// 返回该章节画板
        /// </summary>
        /// <returns></returns>
        public GameObject GetCanvas()
        {
            return mTempEpubCanvas;
        }

        /// <summary>
        /// 根据页码来生成一个GameObject
        /// </summary>
        /// <param name="page">页码</param>
        /// <returns></returns>
        public GameObject GetGameObjectByPage(int page)
        {
            // The page object is named "chapterIndex-page", for example "3-0" for chapter 3, page
            // 0, and is stretched over the whole canvas.
            GameObject temp = new GameObject(chapterIndex + "-" + page);
            if (temp == null)
            {
                return null;
            }

            if (mTempEpubCanvas == null)
            {
                return null;
            }
            temp.transform.SetParent(mTempEpubCanvas.transform);
            var rect = temp.AddComponent<RectTransform>();
            rect.anchorMin = new Vector2(0, 0);
            rect.anchorMax = new Vector2(1, 1);

            rect.offsetMax = new Vector2(0, 0);
            rect.offsetMin = new Vector2(0, 0);

            if (page < 0 || page >= GetAmountPage())
            {
                return null;
            }

            if (mStyle == null)
            {
                return null;
            }

            float addY = 0;
            Vector3 pos = Vector3.zero;
            
            // Page p covers offsets from p*height up to, but not including, (p+1)*height; with
            // height 1080, page 1 takes elements whose |y| is from 1080 up to 2160.
            float deltaL = page * mStyle.height;
            float deltaH = (page + 1) * mStyle.height;

            // Clones are stacked afresh inside the page. addY starts at 0 and grows by each
            // element's height, plus a 15-unit gap before each text element, so a clone keeps its
            // x but gets a y local to the page.
            for (int i = 0; i < mCurChapterElement.Count; i++)
            {
                var chapter = mCurChapterElement[i];
                {
                    if (chapter == null)
                    {
                        continue;
                    }
                    RectTransform rt = chapter.GetComponent<RectTransform>();
                    if (rt == null)
                    {
                        return null;
                    }

                    pos = rt.anchoredPosition;

                    if (deltaL <= Mathf.Abs(pos.y) && Mathf.Abs(pos.y) < deltaH)
                    {
                        GameObject obj = GameObject.Instantiate(chapter.gameObject, temp.transform);
                        // SetAsFirstSibling puts each new clone before the earlier ones, so the
                        // children end up in reverse reading order.
                        obj.transform.SetAsFirstSibling();
                        if (chapter.GetType() == typeof(Element_Text))
                        {
                            addY += mSpacing;
                        }
                        RectTransform rter = obj.GetComponent<RectTransform>();
                        if (rter == null)
                        {
                            return null;
                        }
                        rter.anchoredPosition = new Vector3(pos.x, -addY, pos.z);

                        addY += chapter.GetHeight();
                        var ecb = obj.GetComponent<ElementBase>();
                        if (ecb)
                        {
                            ecb.OnStart();
                        }
                        
                    }
                    else if (Mathf.Abs(pos.y) >= deltaH)
                    {
                        // The list follows layout order, so the first element below the page ends
                        // the scan.
                        break;
                    }
                }
            }

            if (mDicPageRoot == null)
            {
                mDicPageRoot = new Dictionary<int, GameObject>();
            }

            // Only the newest object for a page is kept in the map; Refresh and Destroy release
            // the mapped objects.
            if (mDicPageRoot.ContainsKey(page))
            {
                mDicPageRoot.Remove(page);
            }
            mDicPageRoot.Add(page, temp);

            return temp;
        }

        /// <summary>
        /// 根据页码获取存储的所有元素ID
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        public List<string> GetElementByPage(int page)
        {
            // Anchors come from the page object that GetGameObjectByPage last built for this page.
            // A page that has not been built gives an empty list, not null, and clones without an
            // anchor are skipped.
            List<string> anchorList = new List<string>();

            if (page < 0 && page > GetAmountPage())
            {
                return null;
            }

            if (mStyle == null)
            {
                return null;
            }

            if (mDicPageRoot == null)
            {
                return null;
            }

            if (mDicPageRoot.ContainsKey(page))
            {
                GameObject go = mDicPageRoot[page];
                if (go == null)
                {
                    return null;
                }
                for (int i = 0; i < go.transform.childCount; ++i)
                {
                    Transform child = go.transform.GetChild(i);
                    if (child == null)
                    {
                        continue;
                    }
                    ElementBase ecText = child.GetComponent<ElementBase>();
                    if (ecText == null)
                    {
                        continue;
                    }
                    if (string.IsNullOrEmpty(ecText.strAnchor))
                    {
                        continue;
                    }
                    else
                    {
                        anchorList.Add(ecText.strAnchor);
                    }
                }
            }
            Debug.Log("当前页共有对象：" + anchorList.Count);

            return anchorList;
        }

        /// <summary>
        /// 根据id列表查找章节中所有item
        /// </summary>
        /// <param name="strAnchor"></param>
        /// <returns></returns>
        public List<GameObject> GetElementByAnchor(string strAnchor)
        {
            // Searches every built page object, so an element whose split copies share its anchor
            // returns one clone for each page it spans. An empty anchor gives null, while no match
            // gives an empty list.
            List<GameObject> gameObjectList = new List<GameObject>();

            if (string.IsNullOrEmpty(strAnchor))
            {
                return null;
            }
            
            if (mDicPageRoot != null)
            {
                foreach (var key in mDicPageRoot)
                {
                    GameObject go = key.Value;
                    if (go == null)
                    {
                        continue;
                    }
                    for(int i = 0; i < go.transform.childCount; ++i)
                    {
                        Transform child = go.transform.GetChild(i);
                        if (child == null)
                        {
                            continue;
                        }
                        ElementBase eb = child.GetComponent<ElementBase>();
                        if (eb == null)
                        {
                            continue;
                        }
                        if (eb.strAnchor.Equals(strAnchor) && eb.gameObject)
                        {
                            gameObjectList.Add(eb.gameObject);
                        }
                    }
                }
            }            
            return gameObjectList;
        }

        /// <summary>
        /// 初始化章节
        /// </summary>
        /// <param name="data"></param>
        public void InitChapter(IElementData data, EPubBookSytle bookstyle)
        {
            // A null body leaves the chapter with no canvas, style or elements.
            if (data == null)
            {
                Debug.LogError("InitChapter failed,because data is null.");
                return;
            }

            // The order matters: the canvas must exist before the manager creates elements under
            // its transform, and Refresh needs both the style and the elements.
            mStyle = bookstyle;

            //1.创建画板
            CreateCanvas(mStyle.width, mStyle.height);

            //2.创建ObjectMgr
            mObjectMgr = new ElementObjectMgr();
            //3.创建章节对象
            mObjectMgr.CreateElementByData(data, mTempEpubCanvas.transform);

            //4.刷新章节
            Refresh();
        }

        /// <summary>
        /// 改变字号
        /// </summary>
        public void ChangeFontSize()
        {
            // Each element reflows first through OnBackFlow; Refresh then repaginates from
            // scratch, because changed heights move the page breaks.
            for(int i = 0; i < mObjectMgr.GetElementAmount(); i++)
            {
                ElementBase eb = mObjectMgr.GetElementObjectByIndex(i);
                if(eb == null)
                {
                    continue;
                }
                eb.OnBackFlow();
            }
            Refresh();
        }

        public void SetFontColor()
        {
            // Elements are only redrawn through OnReDraw, and no Refresh follows, so page breaks
            // stay as they were.
            for (int i = 0; i < mObjectMgr.GetElementAmount(); i++)
            {
                ElementBase eb = mObjectMgr.GetElementObjectByIndex(i);
                if (eb == null)
                {
                    continue;
                }
                eb.OnReDraw();
            }
        }

        /// <summary>
        /// 修改大小
        /// </summary>
        /// <param name="bookstyle"></param>
        public void ChangeResolution(EPubBookSytle bookstyle)
        {
            // Only the canvas width follows the new style; Refresh works out the height again from
            // the new layout.
            mStyle = bookstyle;
            if (mTempEpubCanvas == null)
            {
                return;
            }
            mRectTransform = mTempEpubCanvas.GetComponent<RectTransform>();
            mRectTransform.sizeDelta = new Vector2(mStyle.width, mRectTransform.sizeDelta.y);
            Refresh();
        }

        /// <summary>
        /// The canvas's RectTransform, cached by CreateCanvas; Refresh and ChangeResolution resize
        /// it.
        /// </summary>
        private RectTransform mRectTransform;//临时画板器
        /// <summary>
        /// The x position of this chapter's canvas.
        /// </summary>
        private float mCanvasCenterPoint;//画板中心

        /// <summary>
        /// 创建画板
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        private void CreateCanvas(float width, float height)
        {
            // Adding a Canvas gives the object a RectTransform, which is fetched below; a later
            // call reuses the existing canvas.
            if (mTempEpubCanvas == null)
            {
                mTempEpubCanvas = new GameObject("TempEpubCanvas" + tempIndex);
                var epubCanvas = mTempEpubCanvas.AddComponent<Canvas>();
                epubCanvas.renderMode = RenderMode.WorldSpace;
            }
            // Canvases sit 4000 units apart on x by tempIndex: tempIndex 1 goes to x = 8000 and
            // tempIndex 2 to x = 12000.
            mCanvasCenterPoint = (tempIndex + 1) * mCanvasSpacing;
            mRectTransform = mTempEpubCanvas.GetComponent<RectTransform>();
            mRectTransform.transform.localPosition = new Vector3(mCanvasCenterPoint, 0, 0);//定位在x轴的画板中央
            mRectTransform.sizeDelta = new Vector2(width, height);

        }

        internal void Refresh()
        {
            // Built page objects are clones of the old layout, so all of them are dropped first;
            // DestroyImmediate removes them at once rather than at the end of the frame.
            if (mDicPageRoot != null)
            {
                foreach (var key in mDicPageRoot)
                {
                    GameObject.DestroyImmediate(key.Value);
                }
                mDicPageRoot.Clear();
            }

            if (mStyle == null)
            {
                return;
            }

            // The layout cursor: mTempPageIndex is the current page and mStartPoint is the height
            // already used on it; both start at the top of page 0.
            mStartPoint = 0;//重置起点
            mTempPageIndex = 0;//重置index
            mCurChapterElement = new List<ElementBase>();
            if (mCopyElement == null)
            {
                mCopyElement = new List<ElementBase>();
            }
            // Copies from the previous split are destroyed; the layout below creates new ones as
            // needed.
            foreach (var eb in mCopyElement)
            {
                GameObject.Destroy(eb.gameObject);
            }
            mCopyElement.Clear();

            for (int i = 0; i < mObjectMgr.GetElementAmount(); i++)
            {
                ElementBase item = mObjectMgr.GetElementObjectByIndex(i);
                if (item == null)
                {
                    continue;
                }
                // The anchor is "chapterIndex-elementIndex", for example "2-5". It is set before
                // the split, so copies cloned from the element carry the same anchor.
                item.strAnchor = chapterIndex + "-" + i;
                item.textBeginIndex = 0;
                item.Refresh(mStyle.width, mStyle.height);
                var elementItems = GetElementItem(item);
                if (elementItems != null && elementItems.Count > 0 )
                {
                    mCurChapterElement.AddRange(elementItems);
                }
            }

            var size = mRectTransform.sizeDelta;
            // The canvas height and the page count come from the final cursor. With height 1080,
            // ending on page 2 with 300 units used gives 2*1080+300 = 2460 tall and
            // ceil(2460/1080) = 3 pages.
            mRectTransform.sizeDelta = new Vector2(size.x, ((mTempPageIndex * mStyle.height) + mStartPoint));

            mPageCount = (int)(Math.Ceiling(((mTempPageIndex * mStyle.height) + mStartPoint) / mStyle.height));
        }

        /// <summary>
        /// 获取元素
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        List<ElementBase> GetElementItem(ElementBase item)
        {
            List<ElementBase> elementList = new List<ElementBase>();

            // Text may be split across pages and so can return several elements. 3D models,
            // images, audio and video move whole, and any other type is logged and gives an empty
            // list.
            System.Type itemType = item.GetType();
            if (itemType == typeof(Element_Text))
            {
                List<ElementBase> elet = AutoTypographyText(item);
                if (elet == null || elet.Count <= 0)
                {
                    return null;
                }
                elementList.AddRange(elet);
            }
            else if (itemType == typeof(Element_3DModel) || itemType == typeof(Element_Img)
                || itemType == typeof(Element_Image) || itemType == typeof(Element_Audio)
                || itemType == typeof(Scripts.ElementObject.Element_Video))
            {
                var element = AutoTypographyOthers(item);
                if (element == null)
                {
                    return null;
                }
                elementList.Add(element);
            }
            else
            {
                Debug.LogError("暂未支持的自动排版类型：" + item.GetType());
            }
            return elementList;
        }

        /// <summary>
        /// 自动排版文本
        /// </summary>
        /// <param name="item"></param>
        List<ElementBase> AutoTypographyText(ElementBase item)
        {
            if (item == null)
            {
                return null;
            }

            var text = item.GetComponentInChildren<Text>();

            if (text == null)
            {
                return null;
            }

            // Forces the size fitter to resize now, so GetHeight reflects the current text before
            // the fit test.
            item.GetComponentInChildren<ContentSizeFitter>().SetLayoutVertical();

            var rt = item.GetComponent<RectTransform>();

            // deltaL is the bottom of the current page, and deltaH is where the element would end
            // if placed now, after a 15-unit gap. On page 0, with height 1080, 900 used and a
            // 300-tall text: 0+300+900+15 = 1215 > 1080, so the text is split.
            float deltaL = (mTempPageIndex + 1) * mStyle.height;
            float deltaH = (mTempPageIndex * mStyle.height) + item.GetHeight() + mStartPoint + mSpacing;
            var changeList = new List<ElementBase>();
            int startIndex = 0;
            int preIndex = 0;
            if (deltaL < deltaH && !string.IsNullOrEmpty(text.text))
            {
                mStartPoint += mSpacing;
                // Rebuilds the text geometry so cachedTextGenerator.lines matches the current text
                // and width.
                Canvas.ForceUpdateCanvases();
                var lineList = text.cachedTextGenerator.lines;
                for (int i = 0; i < lineList.Count; i++)
                {
                    // topY falls as lines go down, so topY of preIndex minus topY of line i is the
                    // distance from the first line of the current piece to line i. Adding the line
                    // height and the height already used tells whether line i still fits; lines
                    // that fit are skipped.
                    deltaH = mStartPoint - lineList[i].topY + lineList[i].height + lineList[preIndex].topY;
                    if (mStyle.height >= deltaH)
                    {
                        continue;
                    }

                    //首行单独一页
                    if (lineList[i].startCharIdx == 0)
                    {
                        mStartPoint = mSpacing;
                        rt.anchoredPosition = new Vector3(0, -(deltaL + mSpacing), 0);
                        mTempPageIndex++;
                        i--;
                        continue;
                    }

                    //创建副本同层且脱离出“页码前”。
                    GameObject cpGameObject = GameObject.Instantiate(item.gameObject, mTempEpubCanvas.transform);
                    ElementBase cpEle = cpGameObject.GetComponent<ElementBase>();

                    if (cpEle == null)
                    {
                        continue;
                    }

                    if (mCopyElement != null)
                    {
                        mCopyElement.Add(cpEle);
                    }

                    Text cpText = cpEle.GetComponentInChildren<Text>();
                    if (cpText == null)
                    {
                        continue;
                    }

                    string subStr = text.text.Substring(startIndex, lineList[i].startCharIdx - startIndex);
                    cpEle.textBeginIndex = startIndex;
                    startIndex = lineList[i].startCharIdx;
                    cpText.text = subStr;
                    cpGameObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -((mTempPageIndex * mStyle.height) + mStartPoint), 0);
                    cpEle.GetComponentInChildren<ContentSizeFitter>().SetLayoutVertical();

                    changeList.Add(cpEle);
                    mStartPoint = mSpacing;
                    mTempPageIndex++;
                    preIndex = i;
                }
                // The original keeps only the text from startIndex on, and textBeginIndex records
                // where that remainder starts in the full text.
                item.textBeginIndex = startIndex;
                text.text = text.text.Substring(startIndex);
                item.GetComponentInChildren<ContentSizeFitter>().SetLayoutVertical();
            }
            else if (deltaL < deltaH && string.IsNullOrEmpty(text.text))
            {
                //查看是否是带有图片的行:非首行
                mStartPoint = mSpacing;
                // An element with empty text that overflows moves whole to the next page, where
                // the cursor starts at the 15-unit gap.
                mTempPageIndex++;
            }

            // The element, or its remainder, goes 15 units below the cursor, and the cursor then
            // moves past the gap and the element's height.
            rt.anchoredPosition = new Vector3(0, -(mTempPageIndex * mStyle.height + mSpacing + mStartPoint), 0);
            changeList.Add(item);

            mStartPoint += mSpacing + item.GetHeight();

            return changeList;
        }

        private ElementBase AutoTypographyOthers(ElementBase item)
        {
            //图像、音频、视频
            if (item == null)
            {
                return null;
            }

            var rt = item.GetComponent<RectTransform>();
            if (rt == null)
            {
                return null;
            }

            // Non-text elements are never split. If the element fits on the rest of the page with
            // a 15-unit gap, it sits at the cursor; otherwise it starts the next page. With height
            // 1080, 800 used and a 400-tall image: 800+15+400 = 1215 > 1080, so it goes to y =
            // -1095 and the cursor becomes 415.
            float deltaL = (mTempPageIndex + 1) * mStyle.height;
            float deltaH = (mTempPageIndex * mStyle.height) + mStartPoint + mSpacing + item.GetHeight();
            if (deltaL >= deltaH)
            {
                rt.anchoredPosition = new Vector3(0, -((mTempPageIndex * mStyle.height) + mSpacing + mStartPoint), 0);
                mStartPoint += (mSpacing + item.GetHeight());
            }
            else
            {
                mTempPageIndex++;
                //需要换页
                rt.anchoredPosition = new Vector3(0, -(deltaL + mSpacing), 0);
                mStartPoint = (mSpacing + item.GetHeight());
            }
            return item;
        }
        
        /// <summary>
        /// 获取画板起点
        /// </summary>
        /// <returns></returns>
        private Vector3 GetCanvasStartPos()
        {
            if (mRectTransform == null)
            {
                return Vector3.zero;
            }
            // The canvas's local position moved up by half its height, which is the top edge for a
            // centred pivot.
            var vEndPos = mRectTransform.localPosition;
            vEndPos.y += mRectTransform.rect.height / 2;
            return vEndPos;
        }
        /// <summary>
        /// 总页数，只在渲染完成后调用
        /// </summary>
        /// <returns></returns>
        public int GetAmountPage()
        {
            // Uses the cursor left by the last Refresh, with the same formula Refresh uses; it
            // needs mStyle to be set.
            mPageCount = (int)(Math.Ceiling(((mTempPageIndex * mStyle.height) + mStartPoint) / mStyle.height));
            return mPageCount;
        }

        /// <summary>
        /// id获取页码
        /// </summary>
        /// <param name="anchor"></param>
        /// <returns></returns>
        public int CalcPageIndex(string anchor)
        {
            // Searches only the direct children of the canvas, the originals and split copies,
            // matching anchor against GetId; it returns 0 when nothing matches.
            int pageIndex = 0;
            if (string.IsNullOrEmpty(anchor))
            {
                return pageIndex;
            }

            if (mTempEpubCanvas == null)
            {
                return pageIndex;
            }

            int count = mTempEpubCanvas.transform.childCount;
            if (count <= 0)
            {
                return pageIndex;
            }

            for (int i = 0; i < count; i++)
            {
                Transform child = mTempEpubCanvas.transform.GetChild(i);
                if (child == null)
                {
                    continue;
                }
                ElementBase elementBase = child.GetComponent<ElementBase>();
                if (elementBase == null)
                {
                    continue;
                }
                if (anchor.Equals(elementBase.GetId()))
                {
                    RectTransform rtDelete = child.GetComponent<RectTransform>();
                    if (rtDelete == null)
                    {
                        break;
                    }
                    float fPosY = rtDelete.anchoredPosition.y;
                    // Maps the offset to a page. With height 1080, y = -1200 gives 1200/1080 = 1
                    // with remainder 120, so page 1; y = -2160 gives quotient 2 and remainder 0,
                    // which becomes 3.
                    int iY = (int)((-fPosY) % mStyle.height);
                    pageIndex = (int)((-fPosY) / mStyle.height);
                    if (iY == 0)
                    {
                        //整数页
                        pageIndex++;
                    }
                    break;
                }
            }
            return pageIndex;
        }

        /// <summary>
        /// 销毁相关页
        /// </summary>
        /// <param name="index"></param>
        public void DestroyPage(int index)
        {
            // Valid indexes follow mPageCount from the last Refresh or GetAmountPage call. Only
            // the object is destroyed; its map entry stays until GetGameObjectByPage replaces it
            // or Refresh clears the map.
            if(index < 0 || index >= mPageCount)
            {
                Debug.LogWarning("index is eorror");
                return;
            }
            if (mDicPageRoot != null)
            {
                foreach (var key in mDicPageRoot)
                {
                    if (key.Key.Equals(index))
                    {
                        GameObject.Destroy(key.Value);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 销毁临时对象
        /// </summary>
        public void Destroy()
        {
            // Destroys the canvas together with everything parented to it, every page object and
            // the tracked copies, then clears the element manager.
            if (mTempEpubCanvas)
            {
                GameObject.Destroy(mTempEpubCanvas);
            }
            if (mDicPageRoot != null)
            {
                foreach (var key in mDicPageRoot)
                {
                    GameObject.Destroy(key.Value);
                }
                mDicPageRoot.Clear();
            }
            if(mCopyElement != null)
            {
                foreach(var eb in mCopyElement)
                {
                    GameObject.Destroy(eb.gameObject);
                }
                mCopyElement.Clear();
            }

            if(mObjectMgr != null)
            {
                mObjectMgr.Clear();
            }
        }
    }
}
