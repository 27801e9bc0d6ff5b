using System;
using System.Collections.Generic;
using UnityEngine;

namespace NDPluginsKit.UISystem
{
    /// <summary>
    /// Opens each dialog type once: its [UIResource] prefab is loaded from Resources (from the
    /// current UI folder first, see SetUIFolder) and placed under the UI root, then OnEnter runs.
    /// Closing runs OnExit and destroys the dialog.
    /// </summary>
    public class FrameworkUIManager
    {
        private static FrameworkUIManager _instance;

        private readonly List<FrameworkBaseDlg> _dlgs = new List<FrameworkBaseDlg>();
        private readonly List<FrameworkBaseDlg> _hiddenDlgs = new List<FrameworkBaseDlg>();
        private string _uiFolder = string.Empty;
        private Transform _uiRoot;

        public static FrameworkUIManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new FrameworkUIManager();
            }
            return _instance;
        }

        /// <summary>The open dialogs, in the order they were opened.</summary>
        public List<FrameworkBaseDlg> ListVLBaseDlg
        {
            get
            {
                _dlgs.RemoveAll(d => d == null);
                return _dlgs;
            }
        }

        private Transform UIRoot
        {
            get
            {
                if (_uiRoot == null)
                {
                    var root = new GameObject("UIRoot", typeof(RectTransform), typeof(Canvas), typeof(UnityEngine.UI.GraphicRaycaster));
                    // The program's UI canvas: the parts find it by its tag (031's UI camera, its pointer-over-UI test).
                    root.tag = "MainCanvas";
                    // The dialogs take raycasts before the scene's canvases (the book's), as the UI camera draws over them.
                    root.GetComponent<Canvas>().sortingOrder = 1;
                    UnityEngine.Object.DontDestroyOnLoad(root);
                    _uiRoot = root.transform;
                }
                return _uiRoot;
            }
        }

        public FrameworkBaseDlg OpenWnd<T>(bool setAsLastSibling = true) where T : FrameworkBaseDlg
        {
            return OpenWnd(typeof(T), setAsLastSibling);
        }

        /// <summary>
        /// Returns the dialog of this type, opening it if it is not open yet; an open one is shown and,
        /// with setAsLastSibling, brought to the front. Null when its prefab is missing.
        /// </summary>
        public FrameworkBaseDlg OpenWnd(Type type, bool setAsLastSibling = true)
        {
            FrameworkBaseDlg dlg = Find(type);
            if (dlg != null)
            {
                dlg.Show(true);
                if (setAsLastSibling && dlg.IsSetTop)
                {
                    dlg.transform.SetAsLastSibling();
                }
                return dlg;
            }

            var resource = (UIResourceAttribute)Attribute.GetCustomAttribute(type, typeof(UIResourceAttribute));
            if (resource == null)
            {
                Debug.LogError(string.Format("OpenWnd: {0} has no UIResource", type.Name));
                return null;
            }
            GameObject prefab = null;
            if (!string.IsNullOrEmpty(_uiFolder))
            {
                prefab = Resources.Load<GameObject>(_uiFolder + "/" + resource.Path);
            }
            if (prefab == null)
            {
                prefab = Resources.Load<GameObject>(resource.Path);
            }
            if (prefab == null)
            {
                Debug.LogError(string.Format("OpenWnd: prefab {0} of {1} not found", resource.Path, type.Name));
                return null;
            }

            GameObject go = UnityEngine.Object.Instantiate(prefab, UIRoot, false);
            go.name = prefab.name;
            dlg = (FrameworkBaseDlg)(go.GetComponent(type) ?? go.AddComponent(type));
            _dlgs.Add(dlg);
            dlg.OnEnter();
            return dlg;
        }

        public void CloseWnd<T>() where T : FrameworkBaseDlg
        {
            CloseWnd(typeof(T));
        }

        public void CloseWnd(Type type)
        {
            FrameworkBaseDlg dlg = Find(type);
            if (dlg == null)
            {
                return;
            }
            _dlgs.Remove(dlg);
            _hiddenDlgs.Remove(dlg);
            dlg.OnExit();
            UnityEngine.Object.Destroy(dlg.gameObject);
        }

        public void CloseAllWnd()
        {
            foreach (FrameworkBaseDlg dlg in ListVLBaseDlg.ToArray())
            {
                CloseWnd(dlg.GetType());
            }
        }

        /// <summary>Shows or hides an open dialog; a dialog that is not open stays closed.</summary>
        public void ShowDlg<T>(bool show = true) where T : FrameworkBaseDlg
        {
            FrameworkBaseDlg dlg = Find(typeof(T));
            if (dlg != null)
            {
                dlg.Show(show);
            }
        }

        /// <summary>Hides every shown dialog; ResumeHideDlg shows them again.</summary>
        public void HideAllDlg()
        {
            foreach (FrameworkBaseDlg dlg in ListVLBaseDlg)
            {
                if (dlg.gameObject.activeSelf)
                {
                    dlg.Show(false);
                    _hiddenDlgs.Add(dlg);
                }
            }
        }

        public void ResumeHideDlg()
        {
            foreach (FrameworkBaseDlg dlg in _hiddenDlgs)
            {
                if (dlg != null)
                {
                    dlg.Show(true);
                }
            }
            _hiddenDlgs.Clear();
        }

        /// <summary>The open dialog of type T, or null.</summary>
        public T GetPDType<T>() where T : FrameworkBaseDlg
        {
            return Find(typeof(T)) as T;
        }

        /// <summary>Dialogs opened from now on load their prefab from this Resources folder first; "" is the default layout.</summary>
        public void SetUIFolder(string folder)
        {
            _uiFolder = folder ?? string.Empty;
        }

        private FrameworkBaseDlg Find(Type type)
        {
            return ListVLBaseDlg.Find(d => d.GetType() == type);
        }
    }
}
