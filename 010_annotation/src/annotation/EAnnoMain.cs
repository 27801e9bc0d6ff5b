/*
 * Connects a book's stored annotations to the reader UI. A lazily created singleton that survives
 * scene loads subscribes to menu, note-editor and painter events. Add, update and delete each
 * write both the in-memory annotation set (EAnnotationMgr) and the persisted record set
 * (EAnnoDataMgr). It redraws highlights, underline signs and note signs for the elements currently
 * shown. SetCurBookGuid loads a book's annotations, and SetBookElements then records the visible
 * anchors and text objects, which ResetHighlight uses to filter what it draws. Selection and
 * clicks arrive through OnDragUiText and OnClickBook.
 */
using AnnotationService.AnnotationService;
using EBookEntityPlugin;
using ObjectSelectPlugin.Scripts;
using PainterPlugin;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace annotation {
    public class EAnnoMain : MonoBehaviour {
        /// <summary>
        /// Backing field for Instance; stays null until the first access creates the component.
        /// </summary>
        private static EAnnoMain s_instance;

        /// <summary>
        /// The first access builds a new GameObject, attaches this component, initialises the
        /// annotation service and keeps the object across scene loads. Unity calls Start later,
        /// before the component's first Update, so the event subscriptions in Start are not yet in
        /// place when Instance first returns.
        /// </summary>
        public static EAnnoMain Instance {
            get {
                if (s_instance == null) {
                    GameObject fEAnnoMain = new GameObject("EAnnoMain");
                    s_instance = fEAnnoMain.AddComponent<EAnnoMain>();
                    // Service initialisation sits inside the null check, so it runs once per
                    // created instance.
                    AnnoService<EAnnotationData>.Instance.Init();
                    DontDestroyOnLoad(fEAnnoMain);
                }
                return s_instance;
            }
        }

        #region Property

        /// <summary>
        /// Camera used for screen-point hit tests on text and for projecting the menu position;
        /// CalcMenuPosition falls back to the mouse position while it is null.
        /// </summary>
        public Camera mBookCamera { get; set; }
        /// <summary>
        /// Current text selection, set from outside. CreateCurSelectAnno and
        /// IsOverlapTextAnnotation enumerate it directly, so it must be non-null when they are
        /// called. OnClickBook and CloseMenu reset it to null.
        /// </summary>
        public List<ObjectData> mCurtSelectObject;
        public List<GameObject> mCurtTextObjs = new List<GameObject>();

        #endregion

        #region private

        /// <summary>
        /// When false, OnDragUiText and OnClickBook return at once, which turns off selection
        /// painting and click handling.
        /// </summary>
        private bool mSwitch = true;
        /// <summary>
        /// Empty until SetCurBookGuid accepts a guid; every annotation created here is tied to this
        /// id.
        /// </summary>
        private string mBookGuid = string.Empty;
        /// <summary>
        /// Text objects of the current elements, replaced by SetBookElements; ClearAllEffect strips
        /// colour and underline from exactly these objects.
        /// </summary>
        private List<GameObject> mCurtTextObjects = new List<GameObject>();
        /// <summary>
        /// Anchor ids of the visible elements; GetAnnotation keeps only annotations with a target
        /// whose targetGUID is in this list.
        /// </summary>
        private List<string> mListElemGuid = new List<string>();

        /// <summary>
        /// RGBA colour painted under a live selection; alpha 128 is about half opacity.
        /// </summary>
        private Color32 mDefaultColor = new Color32(130, 209, 255, 128);
        /// <summary>
        /// Colour given to new highlight annotations. The menu can change it, and SetCurBookGuid
        /// resets it to this yellow for each book.
        /// </summary>
        private Color32 mMarkColor = new Color32(255, 230, 91, 128);

        /// <summary>
        /// Per-page caches of note, underline and paint annotations, rebuilt together by
        /// ResetHighlight.
        /// </summary>
        private List<EAnnotation> mListCurtNote = new List<EAnnotation>();
        private List<EAnnotation> mListCurtUnderline = new List<EAnnotation>();
        private List<EAnnotation> mListCurPaint = new List<EAnnotation>();

        #endregion

        #region Event

        #endregion

        #region System API 

        /// <summary>
        /// Routes UI events into this class: the menu opens, checks, updates and deletes
        /// annotations and forwards search and copy text. The note editor and painter add and
        /// update through the same AddAnno and UpdateAnno paths, so every source writes both
        /// stores.
        /// </summary>
        void Start() {
            MenuMgr.Instance.addAnno += OpenNote;
            MenuMgr.Instance.checkAnno += CheckAnno;
            MenuMgr.Instance.updateAnno += UpdateAnno;
            MenuMgr.Instance.deleteAnno += DeleteAnno;
            MenuMgr.Instance.selectedString += SearchString;
            MenuMgr.Instance.copyString += CopyString;
            MenuMgr.Instance.closeMenu += CloseMenu;
            MenuMgr.Instance.changeDefaultMarkColor += SetDefaultMarkColor;

            // Raised through the event as it is at the time of the save, not as it was at Start.
            NoteMgr.Instance.saveAnno += () => { if (clickSave != null) clickSave(); };
            // Notes saved in the editor persist through AddAnno, including its check that the
            // first target carries parameters.
            NoteMgr.Instance.addAnno += AddAnno;
            NoteMgr.Instance.updateAnno += UpdateAnno;
            NoteMgr.Instance.deleteAnno += DeleteAnno;
            NoteMgr.Instance.clickCancel += CloseMenu;

            // Painter results are stored through the same add and update path as text annotations.
            PaintMgr.Instance.addAnno += AddAnno;
            PaintMgr.Instance.updateAnno += UpdateAnno;
        }
        public event Action clickSave;

        /// <summary>
        /// Forwards the selected text to clickSearch subscribers; does nothing when there are none.
        /// </summary>
        private void SearchString(string str) {
            if (clickSearch != null) clickSearch(str);
        }
        public event Action<string> clickSearch;
        private void CopyString(string str) {
            if (clickCopy != null) clickCopy(str);
        }
        public event Action<string> clickCopy;
        /// <summary>
        /// Raised by CheckAnno after the overlapped underlines are deleted and before the merged
        /// one is added.
        /// </summary>
        public event Action clickUnderline;

        /// <summary>
        /// Last screen size seen. Both start at 0, so the first LateUpdate almost always counts as
        /// a change and repositions note signs once.
        /// </summary>
        private int m_screenWidth;
        private int m_screenHeight;

        /// <summary>
        /// Runs every frame after Update; ProcessResolutionChange returns at once unless the screen
        /// size changed.
        /// </summary>
        void LateUpdate() {
            ProcessResolutionChange();
        }

        #endregion

        #region import dependence from other plugin

        /// <summary>
        /// An empty guid is ignored, and the previous book stays active. The result of GetBook is
        /// used without a check, so the guid must name a book that BookMgr knows. The data and book
        /// formats are set before the annotations load.
        /// </summary>
        public void SetCurBookGuid(string guid) {
            if (string.IsNullOrEmpty(guid)) return;
            var tBook = EBookEntityPlugin.BookMgr.GetInstance().GetBook(guid);
            ObjectDataMgr.GetInstance().SetDataFormat(tBook.GetBookType());
            ObjectDataMgr.GetInstance().SetBookFormat(tBook.GetBookFormat());

            mBookGuid = guid;
            // Loaded annotations arrive through the callback that InitAnnoData registers, and that
            // callback redraws highlights.
            InitAnnoData(mBookGuid);
            mMarkColor = new Color32(255, 230, 91, 128);
            Debug.Log("SetCurBookGuid:" + guid);
        }

        private void InitAnnoData(string guid) {
            // The callback is registered before GetDataByRelationId so that a handler is in place
            // when the request for this book returns.
            AnnoServiceHelper.InitRelationLoader(guid, (List<Anno<EAnnotationData>> datas) => {
                // Both stores are emptied first, so loading a book replaces the previous book's
                // annotations instead of adding to them.
                EAnnotationMgr.Instance.ClearAll();
                EAnnoDataMgr.Instance.ClearAll();

                Debug.Log("BookGuid：" + guid + ",Data Count:" + datas.Count);
                foreach (var v in datas) {
                    // Only the first target is checked, so each record needs at least one target.
                    // A record is skipped when that target has no paramJson, no targetGUID, or
                    // paramJson containing the text "pngByte".
                    if (v.ExtendInfo.listTarget[0].paramJson == null || string.IsNullOrEmpty(v.ExtendInfo.listTarget[0].targetGUID)
                        || v.ExtendInfo.listTarget[0].paramJson.Contains("pngByte")) continue;

                    // Records with no creator id, and records whose creator is the logged-in user,
                    // are accepted; all others are skipped. An accepted record goes into memory
                    // only when EAnnoDataMgr.AddData accepts it, which keeps the two stores
                    // matching.
                    if (string.IsNullOrEmpty(v.CreateUserId)) {
                        var tAnno = EAnnotationSerializer.EAnnotationData2Object(v.ExtendInfo);
                        if (tAnno != null) {
                            if (EAnnoDataMgr.Instance.AddData(v)) {
                                EAnnotationMgr.Instance.AddAnnotation(tAnno);
                            }
                        }
                    } else if (v.CreateUserId.Equals(AnnoService<EAnnotationData>.GetUserId()))//是当前登录用户的批注
                      {
                        var tAnno = EAnnotationSerializer.EAnnotationData2Object(v.ExtendInfo);
                        if (tAnno != null) {
                            if (EAnnoDataMgr.Instance.AddData(v)) {
                                EAnnotationMgr.Instance.AddAnnotation(tAnno);
                            }
                        }
                    }
                }
                // Redraws with the anchors already in mListElemGuid; if SetBookElements has not
                // run yet, that list is empty and nothing is drawn.
                ResetHighlight();
            });
            EAnnoDataMgr.Instance.GetDataByRelationId(guid);
        }

        public void SetPluginEnable(bool flag) {
            mSwitch = flag;
        }

        /// <summary>
        /// The anchors are replaced before RestoreAnnotation so the filter uses the new elements.
        /// mCurtTextObjects is replaced only afterwards, so the clear inside ResetHighlight strips
        /// effects from the old elements' text objects.
        /// </summary>
        public void SetBookElements() {
            mListElemGuid = ObjectDataMgr.GetInstance().GetCurAnchors();
            RestoreAnnotation();
            mCurtTextObjs.Clear();
            mCurtTextObjects = ObjectDataMgr.GetInstance().GetSpecifiedObject(ObjType.Text);
        }

        /// <summary>
        /// 重绘划线状态：首先重置颜色，然后按照列表重新渲染底色
        /// </summary>
        /// <param name="objectDates"></param>
        public void OnDragUiText(List<ObjectData> objectDates) {
            // Stored annotations are redrawn first and the selection is painted on top, so
            // repeated drag events leave no trace of an earlier selection.
            if (!mSwitch) return;
            ResetHighlight();
            if (objectDates == null || objectDates.Count <= 0) return;

            for (int i = 0; i < objectDates.Count; i++) {
                ObjectData curObj = objectDates[i];
                if (curObj == null) continue;
                GameObject go = curObj.mObj;
                if (go == null) continue;

                // Selection indices are relative to the object, and the offset turns them into
                // indices over the whole element. For example, begin 3 and end 9 with offset 120
                // colour characters 123 to 129.
                int indexOffset = ObjectDataMgr.GetInstance().GetTextBeginIndex(go);
                ObjectDataMgr.GetInstance().SetTextBackgroundColor(curObj.mObj, mDefaultColor, curObj.mBeginIndex + indexOffset, curObj.mEndIndex + indexOffset);
            }
        }

        #endregion

        #region Function for self

        /// <summary>
        /// Ignores null and opens the note editor on the given annotation.
        /// </summary>
        public void OpenNote(EAnnotation anno) {
            if (anno == null) return;
            NoteMgr.Instance.OpenNoteEditor(anno);
        }

        /// <summary>
        /// Builds an unsaved highlight annotation from the current selection in mMarkColor; its
        /// ranges are element-wide indices.
        /// </summary>
        public EAnnotation CreateCurSelectAnno() {
            var listTarget = GetSelectUIUnderlines(mCurtSelectObject, UnderlineType.highlight, mMarkColor);
            return EAnnoUtil.CreateAnno_Underline(mBookGuid, listTarget);
        }

        /// <summary>
        /// Reuses the first paint annotation on the current elements if one exists. Otherwise, when
        /// a first anchor exists, it creates a paint annotation with that anchor as both page and
        /// target and stores it before handing it to the painter. With no anchor it opens the
        /// standalone painter window instead.
        /// </summary>
        public void OnClickPaint() {
            mListCurPaint = GetAnnotation(mListElemGuid, typeof(EAnnotationTarget_Paint));
            if (mListCurPaint == null || mListCurPaint.Count <= 0) {
                if (mListElemGuid != null && mListElemGuid.Count > 0 && !string.IsNullOrEmpty(mListElemGuid[0])) {
                    var listTarget = new List<EAnnotationTarget_Paint>();
                    var target = new EAnnotationTarget_Paint();
                    target.left_Page_Guid = mListElemGuid[0];
                    target.targetGUID = mListElemGuid[0];
                    listTarget.Add(target);
                    var anno = EAnnoUtil.CreateAnno_Paint(mBookGuid, listTarget);
                    AddAnno(anno);
                    PaintMgr.Instance.OnClickPaint(anno);
                } else {
                    DlgPainterWindow wnd = (NDPluginsKit.UISystem.FrameworkUIManager.GetInstance().OpenWnd<DlgPainterWindow>()) as DlgPainterWindow;
                    if (wnd) {
                        string path = null;
                        // Android reads the painter path under persistentDataPath, and other
                        // platforms read it under streamingAssetsPath.
                        if (Application.platform == RuntimePlatform.Android) {
                            path = Application.persistentDataPath + wnd.paintPluginPath;
                        } else {
                            path = Application.streamingAssetsPath + wnd.paintPluginPath;
                        }
                        wnd.Init(path);
                    }
                }
            } else {
                PaintMgr.Instance.OnClickPaint(mListCurPaint[0]);
            }
        }
        /// <summary>
        /// Makes the same three-way choice as OnClickPaint, but hands the annotation to the eraser
        /// or opens the eraser window.
        /// </summary>
        public void OnClickEarse() {
            mListCurPaint = GetAnnotation(mListElemGuid, typeof(EAnnotationTarget_Paint));
            if (mListCurPaint == null || mListCurPaint.Count <= 0) {
                if (mListElemGuid != null && mListElemGuid.Count > 0 && !string.IsNullOrEmpty(mListElemGuid[0])) {
                    var listTarget = new List<EAnnotationTarget_Paint>();
                    var target = new EAnnotationTarget_Paint();
                    target.left_Page_Guid = mListElemGuid[0];
                    target.targetGUID = mListElemGuid[0];
                    listTarget.Add(target);
                    var anno = EAnnoUtil.CreateAnno_Paint(mBookGuid, listTarget);
                    AddAnno(anno);
                    PaintMgr.Instance.OnClickEarse(anno);
                } else {
                    DlgEarserWindow wnd = (NDPluginsKit.UISystem.FrameworkUIManager.GetInstance().OpenWnd<DlgEarserWindow>()) as DlgEarserWindow;
                    if (wnd) {
                        string path = null;
                        if (Application.platform == RuntimePlatform.Android) {
                            path = Application.persistentDataPath + wnd.paintPluginPath;
                        } else {
                            path = Application.streamingAssetsPath + wnd.paintPluginPath;
                        }
                        wnd.Init(path);
                    }
                }
            } else {
                PaintMgr.Instance.OnClickEarse(mListCurPaint[0]);
            }
        }

        /// <summary>
        /// Returns true when the click is consumed. An open selection is cleared and the click
        /// consumed; a drawing is consumed with no action, and any type other than text is passed
        /// on. On text, only stored underlines are hit-tested, and a hit opens the menu for that
        /// underline.
        /// </summary>
        public bool OnClickBook(GameObject go, Vector2 pos) {
            if (!mSwitch) return false;
            if (go == null) return false;
            if (mCurtSelectObject != null && mCurtSelectObject.Count > 0) {
                mCurtSelectObject = null;
                ResetHighlight();
                return true;
            }
            var objType = ObjectDataMgr.GetInstance().GetObjectType(go);
            if (ObjType.Drawing == objType) return true;
            if (ObjType.Text != objType) return false;

            var curAnno = GetClickStoreUnderline(mListCurtUnderline, pos);
            if (curAnno != null && curAnno.listTarget.Count > 0) {
                // The character index under the click anchors the menu above that character, not
                // at the raw click point.
                int index = ObjectDataMgr.GetInstance().GetIndexByScreenPoint(mBookCamera, go, pos);
                Vector3 menuPos = CalcMenuPosition(go, index);
                MenuMgr.Instance.OpenMenu(curAnno, menuPos, true, false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a temporary note from the current selection without storing it and compares it
        /// with each note on the current elements, stopping at the first overlap.
        /// </summary>
        public bool IsOverlapTextAnnotation() {
            var listTarget = GetSelectUITexts(mCurtSelectObject);
            var curTextAnno = EAnnoUtil.CreateAnno_Note(mBookGuid, listTarget);
            bool overlaps = false;
            for (int index = 0; index < mListCurtNote.Count; index++) {
                if (EAnnoUtil.IsOverlapTextAnnotation(mListCurtNote[index], curTextAnno)) {
                    overlaps = true;
                    break;
                }
            }
            return overlaps;
        }

        /// <summary>
        /// Matching uses the exact runtime type, so subclasses of targetType do not count. The
        /// inner break adds each annotation at most once, even when several of its targets match.
        /// listTarget must not be null.
        /// </summary>
        private List<EAnnotation> GetAnnotation(List<string> listTarget, Type targetType) {
            var listAnnotation = new List<EAnnotation>();
            var listAnno = EAnnotationMgr.Instance.AllAnnotation();
            foreach (var v in listAnno) {
                if (v == null) continue;
                if (v.listTarget == null) continue;
                foreach (var t in v.listTarget) {
                    if (t.GetType() != targetType) continue;
                    if (listTarget.Contains(t.targetGUID)) {
                        listAnnotation.Add(v);
                        break;
                    }
                }
            }
            return listAnnotation;
        }

        /// <summary>
        /// Converts selection pieces into text targets with element-wide ranges; pieces with no
        /// object or anchor are skipped.
        /// </summary>
        private List<EAnnotationTarget_Text> GetSelectUITexts(List<ObjectData> objectDatas) {
            var listTarget = new List<EAnnotationTarget_Text>();
            foreach (var v in objectDatas) {
                if (v == null) continue;
                var go = v.mObj;
                if (go == null) continue;

                string targetId = ObjectDataMgr.GetInstance().GetAnchorByGameObject(go);
                if (string.IsNullOrEmpty(targetId)) continue;
                int indexOffset = ObjectDataMgr.GetInstance().GetTextBeginIndex(go);
                // When an earlier target already has this anchor, its range is widened to cover
                // the piece: an existing [10,20] with a piece at [5,12] becomes [5,20].
                foreach (var tt in listTarget) {
                    if (tt == null) continue;
                    if (tt.targetGUID.Equals(targetId)) {
                        if (v.mBeginIndex + indexOffset < tt.begin) tt.begin = v.mBeginIndex + indexOffset;
                        if (v.mEndIndex + indexOffset > tt.end) tt.end = v.mEndIndex + indexOffset;
                        break;
                    }
                }

                var data = new EAnnotationTarget_Text();
                data.targetGUID = targetId;
                data.targetType = typeof(EAnnotationTarget_Text).FullName;
                data.begin = v.mBeginIndex + indexOffset;
                data.end = v.mEndIndex + indexOffset;
                listTarget.Add(data);
            }
            return listTarget;
        }

        /// <summary>
        /// Works like GetSelectUITexts but produces underline targets stamped with the given style
        /// and colour.
        /// </summary>
        private List<EAnnotationTarget_Underline> GetSelectUIUnderlines(List<ObjectData> objectDatas, UnderlineType type, Color32 color) {
            var listTarget = new List<EAnnotationTarget_Underline>();
            foreach (var v in objectDatas) {
                if (v == null) continue;
                var go = v.mObj;
                if (go == null) continue;

                string targetId = ObjectDataMgr.GetInstance().GetAnchorByGameObject(go);
                if (string.IsNullOrEmpty(targetId)) continue;
                int indexOffset = ObjectDataMgr.GetInstance().GetTextBeginIndex(go);
                foreach (var tt in listTarget) {
                    if (tt == null) continue;
                    if (tt.targetGUID.Equals(targetId)) {
                        if (v.mBeginIndex + indexOffset < tt.begin) tt.begin = v.mBeginIndex + indexOffset;
                        if (v.mEndIndex + indexOffset > tt.end) tt.end = v.mEndIndex + indexOffset;
                        break;
                    }
                }

                var data = new EAnnotationTarget_Underline();
                data.targetGUID = targetId;
                data.targetType = typeof(EAnnotationTarget_Underline).FullName;
                data.type = type;
                data.color = color;
                data.begin = v.mBeginIndex + indexOffset;
                data.end = v.mEndIndex + indexOffset;
                listTarget.Add(data);
            }
            return listTarget;
        }

        /// <summary>
        /// Stored ranges are element-wide, so the object's offset is subtracted before the hit
        /// test: range [130,140] with offset 120 tests local characters 10 to 20. One anchor can
        /// map to several objects, and each is tested. The first annotation hit in list order wins.
        /// </summary>
        private EAnnotation GetClickStoreNote(List<EAnnotation> listAnno, Vector2 position) {
            if (listAnno == null || listAnno.Count == 0) {
                return null;
            }
            foreach (var v in listAnno) {
                var listTarget = NoteSignMgr.Instance.AsListEAnnotationTarget_Text(v.listTarget);
                if (listTarget == null || listTarget.Count == 0) continue;
                foreach (var tt in listTarget) {
                    var textGoList = ObjectDataMgr.GetInstance().GetGameObjectByAnchor(tt.targetGUID);
                    if (textGoList != null && textGoList.Count > 0) {
                        foreach (var textGo in textGoList) {
                            if (textGo == null) continue;
                            int indexOffset = ObjectDataMgr.GetInstance().GetTextBeginIndex(textGo);
                            if (ObjectDataMgr.GetInstance().IsScreenPosInsideText(mBookCamera, textGo, position, tt.begin - indexOffset, tt.end - indexOffset)) return v;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same hit test as GetClickStoreNote on underline targets; OnClickBook relies on
        /// it to find which stored underline was clicked.
        /// </summary>
        private EAnnotation GetClickStoreUnderline(List<EAnnotation> listAnno, Vector2 position) {
            if (listAnno == null || listAnno.Count <= 0) {
                return null;
            }
            foreach (var v in listAnno) {
                var listTarget = UnderlineSignMgr.Instance.AsListEAnnotationTarget_Underline(v.listTarget);
                if (listTarget == null || listTarget.Count == 0) continue;
                foreach (var tt in listTarget) {
                    var textGoList = ObjectDataMgr.GetInstance().GetGameObjectByAnchor(tt.targetGUID);
                    if (textGoList != null && textGoList.Count > 0) {
                        foreach (var textGo in textGoList) {
                            if (textGo == null) continue;
                            int indexOffset = ObjectDataMgr.GetInstance().GetTextBeginIndex(textGo);
                            if (ObjectDataMgr.GetInstance().IsScreenPosInsideText(mBookCamera, textGo, position, tt.begin - indexOffset, tt.end - indexOffset)) return v;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The type of the first target decides how all targets are read. Text from each matching
        /// object is joined with a trailing space, so "Hello" and "world" give "Hello world ". The
        /// result is null when the guid or targets are missing, and empty when the type is neither
        /// underline nor text.
        /// </summary>
        public string GetAnnoContent(EAnnotation anno) {
            if (anno == null || string.IsNullOrEmpty(anno.guid)) return null;
            if (anno.listTarget == null || anno.listTarget.Count == 0) return null;
            string text = string.Empty;

            Type type = anno.listTarget[0].GetType();
            if (type == typeof(EAnnotationTarget_Underline)) {
                var list = UnderlineSignMgr.Instance.AsListEAnnotationTarget_Underline(anno.listTarget);
                if (list == null || list.Count == 0) return null;
                for (int i = 0; i < list.Count; i++) {
                    string uiTargetId = list[i].targetGUID;
                    if (string.IsNullOrEmpty(uiTargetId)) continue;
                    List<GameObject> dataList = ObjectDataMgr.GetInstance().GetGameObjectByAnchor(uiTargetId);
                    if (dataList != null && dataList.Count > 0) {
                        foreach (var v in dataList) {
                            if (v == null) continue;
                            string txt = ObjectDataMgr.GetInstance().GetTextContent(v, list[i].begin, list[i].end);
                            if (!string.IsNullOrEmpty(txt)) {
                                text += txt + " ";
                            }
                        }
                    }
                }
            } else if (type == typeof(EAnnotationTarget_Text)) {
                var list = NoteSignMgr.Instance.AsListEAnnotationTarget_Text(anno.listTarget);
                if (list == null || list.Count == 0) return null;
                for (int i = 0; i < list.Count; i++) {
                    string uiTargetId = list[i].targetGUID;
                    if (string.IsNullOrEmpty(uiTargetId)) continue;
                    List<GameObject> dataList = ObjectDataMgr.GetInstance().GetGameObjectByAnchor(uiTargetId);
                    if (dataList != null && dataList.Count > 0) {
                        foreach (var v in dataList) {
                            if (v == null) continue;
                            string txt = ObjectDataMgr.GetInstance().GetTextContent(v, list[i].begin, list[i].end);
                            if (!string.IsNullOrEmpty(txt)) {
                                text += txt + " ";
                            }
                        }
                    }
                }
            }
            return text;
        }

        #endregion

        #region Inner tools function

        /// <summary>
        /// The new size is stored before the coroutine starts, so one change schedules a single
        /// refresh rather than one per frame.
        /// </summary>
        private void ProcessResolutionChange() {
            if (m_screenWidth == Screen.width && m_screenHeight == Screen.height) {
                return;
            }
            m_screenWidth = Screen.width;
            m_screenHeight = Screen.height;
            StartCoroutine(OnResolutionChange());
        }

        /// <summary>
        /// Waits one frame before acting. Only note signs are rebuilt: all are destroyed, then each
        /// current note's button is placed again.
        /// </summary>
        private IEnumerator OnResolutionChange() {
            yield return null;
            if (mListCurtNote == null || mListCurtNote.Count == 0) yield break;
            NoteSignMgr.Instance.DestroyNoteSign();
            foreach (var v in mListCurtNote) {
                NoteSignMgr.Instance.UpdateNoteButtonPos(v);
            }
        }

        #endregion

        #region Bind Event Function

        /// <summary>
        /// The annotation is added to memory first and then serialised. If the serialised form has
        /// no targets, or its first target has no paramJson, the in-memory add is undone and an
        /// error logged. Otherwise the record is persisted. The cached page lists stay as they are
        /// until ResetHighlight runs.
        /// </summary>
        private void AddAnno(EAnnotation anno) {
            EAnnotationMgr.Instance.AddAnnotation(anno);
            var data = EAnnotationSerializer.Object2EAnnotationData(anno);
            if (data.listTarget.Count <= 0 || data.listTarget[0].paramJson == null) {
                EAnnotationMgr.Instance.RemoveAnnotation(anno.guid);
                Debug.LogError("Add Anno fail,paramJson is null!");
            } else {
                EAnnoDataMgr.Instance.AddData(data);
            }
        }
        /// <summary>
        /// Writes the change to memory and then to the persisted record; no validation is done
        /// here.
        /// </summary>
        private void UpdateAnno(EAnnotation anno) {
            EAnnotationMgr.Instance.UpdateAnnotation(anno);
            var data = EAnnotationSerializer.Object2EAnnotationData(anno);
            EAnnoDataMgr.Instance.UpdateData(data);
        }
        /// <summary>
        /// Removes the annotation by guid from both stores.
        /// </summary>
        private void DeleteAnno(string guid) {
            EAnnotationMgr.Instance.RemoveAnnotation(guid);
            EAnnoDataMgr.Instance.DelData(guid);
        }

        /// <summary>
        /// Merges a new underline with the current page's underlines. Clones are passed to
        /// MergeUnderlineInfo so the cached originals are not changed. Each successful merge
        /// replaces anno with the merged result through the out parameter, so later underlines
        /// merge against the growing annotation. The merged ones are then deleted, subscribers are
        /// told, and the result is added.
        /// </summary>
        private void CheckAnno(EAnnotation anno) {
            var listUnderline = new List<EAnnotation>();
            listUnderline.AddRange(mListCurtUnderline);
            var listId = new List<string>();
            for (int i = 0; i < listUnderline.Count; i++) {
                listUnderline[i] = mListCurtUnderline[i].Clone() as EAnnotation;
                if (EAnnoUtil.MergeUnderlineInfo(listUnderline[i], anno, out anno)) {
                    listId.Add(listUnderline[i].guid);
                }
            }
            foreach (var v in listId) {
                DeleteAnno(v);
            }
            if (clickUnderline != null) clickUnderline();
            AddAnno(anno);
        }

        /// <summary>
        /// Acts only while a selection exists; it drops the selection and redraws the stored
        /// annotations.
        /// </summary>
        private void CloseMenu() {
            if (mCurtSelectObject != null && mCurtSelectObject.Count > 0) {
                mCurtSelectObject = null;
                ResetHighlight();
            }
        }

        #endregion

        private void SetDefaultMarkColor(Color32 color) {
            mMarkColor = color;
        }

        /// <summary>
        /// 重绘划线状态：列表重新渲染底色
        /// </summary>
        public void RestoreAnnotation() {
            ResetHighlight();
        }

        /// <summary>
        /// 重绘Note签名
        /// </summary>
        /// <param name="listAnno"></param>
        private void RestoreNoteAnnotation(List<EAnnotation> listAnno) {
            // Passes the editor opener to each sign so that tapping a note sign opens that note
            // for editing.
            foreach (var v in listAnno) {
                NoteSignMgr.Instance.ShowNoteSign(v, NoteMgr.Instance.OpenNoteEditor);
            }
        }
        /// <summary>
        /// 重绘划线状态：列表重新渲染划线
        /// </summary>
        /// <param name="listAnno"></param>
        private void RestoreUnderlineAnnotation(List<EAnnotation> listAnno) {

            // Draws the underline sign of each cached underline annotation.
            foreach (var v in listAnno) {
                UnderlineSignMgr.Instance.ShowUnderlineSign(v);
            }
        }

        /// <summary>
        /// Strips background colour and underline from every text object captured by the last
        /// SetBookElements, so a redraw starts from plain text.
        /// </summary>
        private void ClearAllEffect() {
            if (mCurtTextObjects != null && mCurtTextObjects.Count > 0) {
                foreach (var v in mCurtTextObjects) {
                    ObjectDataMgr.GetInstance().CancelTextBackgroundColor(v);
                    ObjectDataMgr.GetInstance().CancelUnderLine(v);
                }
            }
        }
        
        /// <summary>
        /// Clears effects, rebuilds the three caches from the in-memory store filtered by the
        /// current anchors, then draws note and underline signs. Paint annotations are cached but
        /// not drawn here.
        /// </summary>
        public void ResetHighlight() {
            ClearAllEffect();
            mListCurtNote = GetAnnotation(mListElemGuid, typeof(EAnnotationTarget_Text));
            mListCurtUnderline = GetAnnotation(mListElemGuid, typeof(EAnnotationTarget_Underline));
            mListCurPaint = GetAnnotation(mListElemGuid, typeof(EAnnotationTarget_Paint));
            RestoreNoteAnnotation(mListCurtNote);
            RestoreUnderlineAnnotation(mListCurtUnderline);
        }

        /// <summary>
        /// 计算Menu显示位置
        /// </summary>
        /// <param name="go"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public Vector3 CalcMenuPosition(GameObject go, int index) {
            // Converts a character's local point to world space and then to screen space through
            // the book camera; it falls back to the mouse position when the object or camera is
            // missing.
            if (go == null) return Input.mousePosition;
            var localPos = GetPosByIndex(go, index);
            var globalPos = go.transform.TransformPoint(localPos);
            if (mBookCamera == null) return Input.mousePosition;
            return mBookCamera.WorldToScreenPoint(globalPos);
        }

        /// <summary>
        /// 透视坐标系下UI坐标
        /// </summary>
        /// <param name="go"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private Vector2 GetPosByIndex(GameObject go, int index) {
            // Shifts the character position by its full height and half its width: position
            // (40,100) with size (12,20) gives (46,120).
            if (go == null || index < 0) return Input.mousePosition;
            var pos = ObjectDataMgr.GetInstance().GetCharacterPos(go, index);
            var size = ObjectDataMgr.GetInstance().GetCharacterSize(go, index);
            pos.y += size.y;
            pos.x += size.x / 2;
            return pos;
        }

        private void DownLoadPaintByPageNum(int pageNum) {
        }
        private void PreLoadPapper(int curPapper, int preAddCount = 2, int preOrNext = 1) {
            if (preAddCount == 0 || preOrNext == 0) {
                return;
            }
            int counter = preOrNext;
            int pagecount = BookMgr.GetInstance().GetBook(mBookGuid).GetBookFormat().GetPageAmount(0);
            if (preAddCount >= pagecount) {
                preAddCount = pagecount - 1;
            }
            int offsetPageNum = curPapper + preOrNext;
            if (preOrNext > 0) {
                counter = -preOrNext;
                if (offsetPageNum <= pagecount) {
                    preAddCount--;
                    DownLoadPaintByPageNum(offsetPageNum);
                }
            }
            if (preOrNext < 0) {
                counter = -preOrNext + 1;
                if (offsetPageNum >= 0) {
                    preAddCount--;
                    DownLoadPaintByPageNum(offsetPageNum);
                }
            }
            PreLoadPapper(curPapper, preAddCount, counter);
        }
    }
}
