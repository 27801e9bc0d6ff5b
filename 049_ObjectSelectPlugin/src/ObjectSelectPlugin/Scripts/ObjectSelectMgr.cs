/*
 * Turns pointer down, drag and up calls into text-selection events across the shared page list.
 * Pointer down stores the press point in each page root's and each object's local space. Each drag
 * step stores the current point the same way, lets every page recompute its text selections, and
 * raises dragTextHandler with the objects that changed. Pointer up raises selectTextHandler with
 * the last step's list and then empties it. The static mSwitch turns drag and up handling off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ObjectSelectPlugin.Scripts
{
    public class ObjectSelectMgr : MonoBehaviour
    {
        /// <summary>
        /// Static and shared; the handlers read each page's root and object RectTransforms from it
        /// and write begin and end points back into the same entries.
        /// </summary>
        public static List<PageObjectData> mCurrentPage;
        /// <summary>
        /// Reused for every drag step and passed as is to both events, so a listener that keeps it
        /// must copy it: the next drag step clears it, and pointer up clears it after raising the
        /// selection event.
        /// </summary>
        private List<ObjectData> mChangeList = new List<ObjectData>();
        public static bool mSwitch = true; 

        public event Action<List<ObjectData>> selectTextHandler;            //框选
        public event Action<List<ObjectData>> dragTextHandler;              //拖动

        private static ObjectSelectMgr s_instance = null;
        
        /// <summary>
        /// Created lazily on first access, as a new GameObject that survives scene loads.
        /// </summary>
        public static ObjectSelectMgr Instance
        {
            get
            {
                if (s_instance == null)
                {
                    GameObject go = new GameObject("ObjectSelectMgr");
                    s_instance = go.AddComponent<ObjectSelectMgr>();
                    DontDestroyOnLoad(go);
                }
                return s_instance;
            }
        }

        private Camera mCamera;

        private bool mSelectFlag;

        /// <summary>
        /// Until a GameObject tagged BookCamera is found, mCamera stays null and OnPointerDown and
        /// OnDrag return at once.
        /// </summary>
        public void SetCamera()
        {
            GameObject go = GameObject.FindWithTag("BookCamera");
            if (go)
            {
                mCamera = go.GetComponent<Camera>();
            }
        }

        /// <summary>
        /// Empties the shared page list in place rather than replacing it, so every holder of that
        /// same list sees it empty.
        /// </summary>
        public void Reset()
        {
            mSwitch = true;
            if (mCurrentPage != null)
            {
                mCurrentPage.Clear();
            }
            if (mChangeList != null)
            {
                mChangeList.Clear();
            }
        }

        /// <summary>
        /// Only a press on an object carrying ObjectSelect counts; it sets mSelectFlag so that the
        /// first drag step does not record its own start point. mSwitch is not read here.
        /// </summary>
        public void OnPointerDown(GameObject go, Vector2 pos)
        {
            Debug.Log("OnPointerDown" + pos + ",name:" + go.name);
            if (mCamera == null)
            {
                return;
            }
            if (mCurrentPage == null || go == null)
            {
                return;
            }
            ObjectSelect select = go.GetComponent<ObjectSelect>();
            if (select == null)
            {
                return;
            }
            mSelectFlag = true;
            for (int i = 0; i < mCurrentPage.Count; i++)
            {
                if (mCurrentPage[i] == null || mCurrentPage[i].mRootRectTransform == null)
                {
                    continue;
                }
                // Converts the screen point into the page root's local space through the book
                // camera, so it can later be tested against the root's rect.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(mCurrentPage[i].mRootRectTransform, pos, mCamera, out mCurrentPage[i].mPageBeginPoint);
                List<ObjectData> mObjectDatas = mCurrentPage[i].mObjectDatas;
                if (mObjectDatas == null || mObjectDatas.Count <= 0)
                {
                    continue;
                }
                for (int j = 0; j < mObjectDatas.Count; j++)
                {
                    if (mObjectDatas[j] == null || mObjectDatas[j].mRect == null)
                    {
                        continue;
                    }
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(mObjectDatas[j].mRect, pos, mCamera, out mObjectDatas[j].mBeginPoint);
                }   
            }
        }

        public void OnDrag(GameObject go, Vector2 pos)
        {
            if (!mSwitch)
                return;

            if (mCamera == null)
            {
                return;
            }
            if (mCurrentPage == null || go == null)
            {
                return;
            }
            ObjectSelect select = go.GetComponent<ObjectSelect>();
            if (select == null)
            {
                return;
            }
            // Without a recorded press, the current point becomes the start as well, so the first
            // drag step works on a zero-size box at that point.
            if (!mSelectFlag)
            {
                for (int i = 0; i < mCurrentPage.Count; i++)
                {
                    if (mCurrentPage[i] == null || mCurrentPage[i].mRootRectTransform == null)
                    {
                        continue;
                    }
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(mCurrentPage[i].mRootRectTransform, pos, mCamera, out mCurrentPage[i].mPageBeginPoint);
                    List<ObjectData> mObjectDatas = mCurrentPage[i].mObjectDatas;
                    if (mObjectDatas == null || mObjectDatas.Count <= 0)
                    {
                        continue;
                    }
                    for (int j = 0; j < mObjectDatas.Count; j++)
                    {
                        if (mObjectDatas[j] == null || mObjectDatas[j].mRect == null)
                        {
                            continue;
                        }
                        RectTransformUtility.ScreenPointToLocalPointInRectangle(mObjectDatas[j].mRect, pos, mCamera, out mObjectDatas[j].mBeginPoint);
                    }
                }
                mSelectFlag = true;
            }

            // Holds only this step's changed objects; entries from earlier steps are dropped.
            mChangeList.Clear();
            for (int i = 0; i < mCurrentPage.Count; i++)
            {
                if (mCurrentPage[i] == null || mCurrentPage[i].mRootRectTransform == null)
                {
                    continue;
                }
                RectTransformUtility.ScreenPointToLocalPointInRectangle(mCurrentPage[i].mRootRectTransform, pos, mCamera, out mCurrentPage[i].mPageEndPoint);
                List<ObjectData> mObjectDatas = mCurrentPage[i].mObjectDatas;
                if (mObjectDatas == null || mObjectDatas.Count <= 0)
                {
                    continue;
                }
                for (int j = 0; j < mObjectDatas.Count; j++)
                {
                    if (mObjectDatas[j] == null || mObjectDatas[j].mRect == null)
                    {
                        continue;
                    }
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(mObjectDatas[j].mRect, pos, mCamera, out mObjectDatas[j].mEndPoint);
                }
                // Must follow the end-point writes above, because the page reads each object's
                // begin and end points to rebuild its selection.
                mCurrentPage[i].UpdateChildObjInfo();
                mChangeList.AddRange(mCurrentPage[i].GetChangeTextObj());
            }
            if (dragTextHandler != null)
            {
                dragTextHandler(mChangeList);
            }
        }

        /// <summary>
        /// Clears mSelectFlag first, so the next press or drag starts a new selection; raises
        /// nothing when the last drag step changed no text object.
        /// </summary>
        public void OnPointerUp(GameObject go, Vector2 pos)
        {
            if (!mSwitch)
                return;

            mSelectFlag = false;
            if (mCurrentPage == null || mChangeList.Count == 0)
            {
                return;
            }
            if (selectTextHandler != null)
            {
                selectTextHandler(mChangeList);
            }
            mChangeList.Clear();
        }
    }
}
