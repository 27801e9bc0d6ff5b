/*
 * Component on a book's view root. It holds that root's BookPro and RectTransform together with
 * the book's scene, reports the page count, and uses the scene to find its first camera and to add
 * model nodes.
 */
using BookCurl;
using EBookConvertPlugin.Scripts.BookFormat;
using System;
using System.Collections.Generic;
using GUISceneManager; // SceneMgr (112): its scene manager stands in 073
using UnityEngine;
using EBookViewPlugin;

namespace EBookEntityPlugin
{
    public class BookCtrl : MonoBehaviour
    {
        private RectTransform curPageRect;
        private GameObject mBookProGo;
        private BookPro mBookPro;
        private RectTransform mBookRect;
        private Scene mScene;//所有book共用场景

        public Action OnSetCurrentPaper;//设置显示的页面
        public Action<float, float> OnBookProSizeChange;//设置book的size

        public float horizontalSpace;
        public float verticalSpace;

        //返回当前状态下，页面数量
        public int GetPapperCount()
        {
            // Returns the BookPro's papers length, or -1 when the component or its papers array is
            // missing.
            if (mBookPro && mBookPro.papers != null)
            {
                return mBookPro.papers.Length;
            }
            return -1;
        }

        //初始化
        public void Init(GameObject mBookProGo, Scene scene, Book book)
        {//初始化

            // Must be called before the scene methods below, since they read mScene.
            this.mBookProGo = mBookProGo;//book显示的物体
            this.mScene = scene;
            // Both components are looked up on the object passed in, so they must already sit on
            // that object.
            mBookPro = mBookProGo.GetComponent<BookPro>();
            mBookRect = mBookProGo.GetComponent<RectTransform>();
        }

        /// <summary>
        /// Returns the Camera on the scene's first Camera node, or null when the scene has no such
        /// node.
        /// </summary>
        public Camera Get3DPCamera()
        {
            List<SceneNodeDescriptor> sceneNodes = mScene.Root.GetSceneNodeByType(SceneNodeType.Camera);
            if (sceneNodes == null || sceneNodes.Count == 0)
            {
                return null;
            }

            return sceneNodes[0].RealObject.GetComponent<Camera>();
        }

        /// <summary>
        /// Adds a Model node for resId to the scene. The callback receives the created GameObject
        /// only on success; an empty id logs a warning and returns.
        /// </summary>
        public void CreateModel(string resId, Action<GameObject> createdFindish = null)
        {
            if (string.IsNullOrEmpty(resId))
            {
                Debug.LogWarning("Create Model failed,because resId is null or empty.");
                return;
            }

            mScene.CreateSceneNode(resId, SceneNodeType.Model, (sceneNode, isSuccess) =>
            {
                if (createdFindish != null && isSuccess)
                {
                    createdFindish(sceneNode.RealObject);
                }
            });
        }
    }
}
