/*
 * Keeps the selectable objects of one book page and rebuilds their text selections from the drag
 * points the manager writes into them. GetPageObj must run first, because it fills mObjectDatas
 * and sets mRootRectTransform, which every later step reads. On each drag step UpdateChildObjInfo
 * runs GetSelectArea and then GetSelectTextIndex for every text object and flags the ones that
 * have a selection, and GetChangeTextObj then hands out each flagged object once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MeldeLor.UI;

namespace ObjectSelectPlugin.Scripts
{
    public class PageObjectData
    {
        /// <summary>
        /// 视图所有子对象
        /// </summary>
        public List<ObjectData> mObjectDatas = new List<ObjectData>();

        /// <summary>
        /// 图书对象的页节点
        /// </summary>
        public GameObject mRoot;

        /// <summary>
        /// Taken from mRoot's parent, not from mRoot, so page points and the rect checks in
        /// GetSelectArea are in the parent's local space.
        /// </summary>
        public RectTransform mRootRectTransform;

        /// <summary>
        /// 框选的起始点
        /// </summary>
        public Vector2 mPageBeginPoint;
        /// <summary>
        /// 框选的终止点
        /// </summary>
        public Vector2 mPageEndPoint;

        /// <summary>
        /// Working copies of the page points, put in x order by GetSelectArea; the public points
        /// keep the values the manager wrote.
        /// </summary>
        private Vector2 mTempPageBeginPoint;

        private Vector2 mTempPageEndPoint;

        /// <summary>
        /// Reads only the children of mRoot's first child. The list is not cleared here, so a
        /// second call appends a second entry, and adds a second full-screen listener, for each
        /// object.
        /// </summary>
        public void GetPageObj()
        {
            GameObject scrollBarGameO = mRoot.transform.parent.gameObject;
            if (mRoot == null || scrollBarGameO == null)
            {
                return;
            }
            // The manager's pointer handlers ignore objects without ObjectSelect, so the parent is
            // given one.
            if (scrollBarGameO.GetComponent<ObjectSelect>() == null)
            {
                scrollBarGameO.AddComponent<ObjectSelect>();
            }
            if (mRootRectTransform == null)
            {
                mRootRectTransform = scrollBarGameO.GetComponent<RectTransform>();
            }
            if (mRoot.transform.childCount <= 0)
            {
                return;
            }
            Transform mContent = mRoot.transform.GetChild(0);
            for (int i = 0; i < mContent.transform.childCount; i++)
            {
                GameObject go = mContent.transform.GetChild(i).gameObject;
                if (go == null || go.name.Equals("Loading...GUI"))
                {
                    continue;
                }
                ObjectData mObjecData = new ObjectData();
                mObjecData.mObj = ObjectDataMgr.GetInstance().GetGameObject(go);
                mObjecData.mBeginIndex = -1;
                mObjecData.mEndIndex = -1;
                mObjecData.isChange = false;
                mObjecData.mObjType = ObjectDataMgr.GetInstance().GetObjectType(go);
                // A video object without a VideoPlayer is left out of the list entirely.
                if (mObjecData.mObjType == ObjType.video)
                {
                    VideoPlayer mVideoPlayer = mObjecData.mObj.GetComponent<VideoPlayer>();
                    if (mVideoPlayer == null)
                    {
                        continue;
                    }
                    // On full screen, the object is scaled to 0.8 and its pivot is centred.
                    mVideoPlayer.BtnFullScreen.onClick.AddListener(delegate ()
                    {
                        mObjecData.mObj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                        mObjecData.mObj.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
                    });
                    GameObject mMasterRect = GameObject.Find("BookPro(Clone)");
                    if (mMasterRect)
                    {
                        mVideoPlayer.AttachTargetInFullScreen = mMasterRect.GetComponent<RectTransform>();
                    }
                }
                mObjecData.mRect = mObjecData.mObj.GetComponent<RectTransform>();
                mObjectDatas.Add(mObjecData);
            }
            Debug.Log("该页对象一共有：" + mObjectDatas.Count);
        }

        /// <summary>
        /// Builds the object's selection rectangle in its own local space. Both point pairs are
        /// first ordered so that begin has the smaller x. state is a bit mask of which page points
        /// lie inside the root rect: 1 for begin only, 2 for end only, 3 for both, 0 for neither.
        /// For 1 or 2, the point outside is replaced by a corner derived from the root and
        /// converted into the object's space; 0 and 3 keep both points.
        /// </summary>
        public void GetSelectArea(ObjectData objectData)
        {
            objectData.mTempBeginPoint = objectData.mBeginPoint;
            objectData.mTempEndPoint = objectData.mEndPoint;
            mTempPageBeginPoint = mPageBeginPoint;
            mTempPageEndPoint = mPageEndPoint;
            if (objectData.mTempBeginPoint.x > objectData.mTempEndPoint.x)
            {
                objectData.mTempBeginPoint = objectData.mEndPoint;
                objectData.mTempEndPoint = objectData.mBeginPoint;
            }
            if (mTempPageBeginPoint.x > mTempPageEndPoint.x)
            {
                mTempPageBeginPoint = mPageEndPoint;
                mTempPageEndPoint = mPageBeginPoint;
            }
            int state = 0;
            if (ObjectSelectUtil.IsContainsPoint(mTempPageBeginPoint, mRootRectTransform.rect))
            {
                state += 1;
            }
            if (ObjectSelectUtil.IsContainsPoint(mTempPageEndPoint, mRootRectTransform.rect))
            {
                state += 2;
            }
            if (mRootRectTransform == null || mRootRectTransform.rect == null || objectData.mObj == null)
            {
                return;
            }
            Vector2 localPivot = mRootRectTransform.pivot;
            Vector2 rootSize = new Vector2(mRootRectTransform.rect.width, mRootRectTransform.rect.height);
            Vector2 rootAnchoredPos = mRootRectTransform.position;
            // With pivot (0.5,0.5), size 200×100 and position (0,0), pointPos here is (100,-50);
            // the state-2 branch gives (-100,50).
            if (state == 1)
            {
                Vector2 pointPos = new Vector2(rootAnchoredPos.x + (1 - localPivot.x) * rootSize.x, rootAnchoredPos.y - (1 - localPivot.y) * rootSize.y);
                Debug.LogError("size:" + rootSize + ",rootPos:" + rootAnchoredPos + ",pos:" + pointPos);
                objectData.mTempEndPoint = objectData.mObj.transform.InverseTransformPoint(pointPos);
                Debug.LogError(objectData.mObj.transform.parent.parent.name + ",mEndIndex:" + objectData.mEndIndex + "，mTempEndPoint:" + objectData.mTempEndPoint);
            }
            else if (state == 2)
            {
                Vector2 pointPos = new Vector2(rootAnchoredPos.x - (1 - localPivot.x) * rootSize.x, rootAnchoredPos.y + (1 - localPivot.y) * rootSize.y);
                objectData.mTempBeginPoint = objectData.mObj.transform.InverseTransformPoint(pointPos);
            }
            // For begin (30,10) and end (80,-20), this gives x 30, y -20, width 50, height 30.
            objectData.mSelectRect = ObjectSelectUtil.GetRect(objectData.mTempBeginPoint, objectData.mTempEndPoint);
        }

        /// <summary>
        /// Only an object whose own rect overlaps its selection rectangle gets caret indices from
        /// ObjectDataMgr; otherwise both indices are set to -1. The indices are swapped when
        /// needed, so begin 12 and end 4 become 4 and 12.
        /// </summary>
        private void GetSelectTextIndex(ObjectData objectData)
        {
            if (objectData == null)
            {
                return;
            }
            if (objectData.mObj == null || objectData.mRect == null || objectData.mSelectRect == null)
            {
                return;
            }
            if (ObjectSelectUtil.IsOverlap(objectData.mRect.rect, objectData.mSelectRect))
            {
                ObjectDataMgr dataMgr = ObjectDataMgr.GetInstance();
                if (dataMgr == null)
                {
                    return;
                }
                objectData.mBeginIndex = dataMgr.GetCaretPosition(objectData.mObj, objectData.mTempBeginPoint);
                objectData.mEndIndex = dataMgr.GetCaretPosition(objectData.mObj, objectData.mTempEndPoint);
                if (objectData.mBeginIndex > objectData.mEndIndex)
                {
                    int tempIndex = objectData.mBeginIndex;
                    objectData.mBeginIndex = objectData.mEndIndex;
                    objectData.mEndIndex = tempIndex;
                }
            }
            else
            {
                objectData.mBeginIndex = -1;
                objectData.mEndIndex = -1;
            }
        }

        /// <summary>
        /// Returns the first object, in list order, whose rect holds its recorded press point, or
        /// null when none does.
        /// </summary>
        public GameObject GetSelectObj()
        {
            for (int i = 0; i < mObjectDatas.Count; i++)
            {
                if (ObjectSelectUtil.IsContainsPoint(mObjectDatas[i].mBeginPoint, mObjectDatas[i].mRect.rect))
                {
                    return mObjectDatas[i].mObj;
                }
            }
            return null;
        }

        /// <summary>
        /// Resets each flag as the object is collected, so an object is reported once per
        /// UpdateChildObjInfo pass.
        /// </summary>
        public List<ObjectData> GetChangeTextObj()
        {
            List<ObjectData> mObjList = new List<ObjectData>();
            for (int i = 0; i < mObjectDatas.Count; i++)
            {
                if (mObjectDatas[i].isChange == true)
                {
                    mObjList.Add(mObjectDatas[i]);
                    mObjectDatas[i].isChange = false;
                }
            }
            return mObjList;
        }

        /// <summary>
        /// Handles only text objects. An object is flagged whenever it overlaps the selection, even
        /// when its indices are unchanged; one that leaves the selection gets -1 and is not
        /// flagged, so listeners are not told that it lost its selection.
        /// </summary>
        public void UpdateChildObjInfo()
        {
            for (int i = 0; i < mObjectDatas.Count; i++)
            {
                if (mObjectDatas[i].mObjType == ObjType.text)
                {
                    GetSelectArea(mObjectDatas[i]);
                    GetSelectTextIndex(mObjectDatas[i]);
                    if (mObjectDatas[i].mBeginIndex != -1 || mObjectDatas[i].mEndIndex != -1)
                    {
                        mObjectDatas[i].isChange = true;
                    }
                }
            }
        }
    }
}
