/*
 * Loads an existing resource by the ID typed into the dialog, fills the book fields from it, and
 * writes the edits back. Query and modify each fetch the detail fresh with GetResDetail. Modify
 * changes that fetched copy and sends it with UpdateResourceInfo, so properties the dialog doesn't
 * show keep their stored values. The cover is handled apart: _iconFilePath is set when a picture
 * is picked and cleared by a query, and when non-empty it is uploaded as a logo after the modify
 * request starts. UpdateIco shows the stored logo, and LoadIcoByPath previews a local file.
 */
using System.Collections;
using System.Collections.Generic;
using NDPluginsKit.UISystem;
using ResTransfer;
using Tomato.Res;
using UnityEngine;
using UnityEngine.UI;
using WingMode;
using System.Linq;
using System.IO;
using GarreLor;

namespace EBookToolPlugin
{
    [UIResource("EBookToolPlugin/DlgModifyRes")]
    public class DlgModifyRes : FrameworkBaseDlg
    {
        private Button _queryBtn;
        private InputField _guidInputField;
        private Button _modifyBtn;
        private Button _cancelBtn;
        private Image _icoImg;
        private Button _icoBtn;
        private Text _tipText;

        private InputField _anchorInput;
        private InputField _titleInput;
        private InputField _descriptionInput;
        private InputField _bookNumberInputField;
        private InputField _publishInputField;
        private InputField _bookSizeInputField;
        private Dropdown _bookTypeDropdown;
        private InputField _bookTagInputField;
        private InputField _studySpaceInputField1;
        private InputField _studySpaceInputField2;
        private InputField _studySpaceInputField3;
        private InputField _studySpaceInputField4;
        private InputField _studySpaceInputField5;

        /// <summary>
        /// Local path of a picture picked for upload. It is null or empty when there is nothing to
        /// upload.
        /// </summary>
        private string _iconFilePath;
        

        private void Awake()
        {
            InitView();
            InitListener();
        }

        private void InitView()
        {
            // Widgets are found by child name, so the names must match the DlgModifyRes UI
            // resource.
            FrameworkUIBind uiBind = new FrameworkUIBind(transform);
            _queryBtn = uiBind.GetComponent<Button>("QueryBtn");
            _guidInputField = uiBind.GetComponent<InputField>("GuidInputField");
            _modifyBtn = uiBind.GetComponent<Button>("ModifyBtn");
            _cancelBtn = uiBind.GetComponent<Button>("CancelBtn");
            _icoImg = uiBind.GetComponent<Image>("Icon");
            _icoBtn = uiBind.GetComponent<Button>("IconBtn");
            _tipText = uiBind.GetComponent<Text>("TipText");
            _titleInput = uiBind.GetComponent<InputField>("TitleInputField");
            _anchorInput = uiBind.GetComponent<InputField>("AnchorInputField");
            _descriptionInput = uiBind.GetComponent<InputField>("DescriptionInputField");
            _bookNumberInputField = uiBind.GetComponent<InputField>("BookNumberInputField");
            _publishInputField = uiBind.GetComponent<InputField>("PublishInputField");
            _bookSizeInputField = uiBind.GetComponent<InputField>("BookSizeInputField");
            _bookTypeDropdown = uiBind.GetComponent<Dropdown>("BookTypeDropdown");
            _bookTagInputField = uiBind.GetComponent<InputField>("BookTagInputField");
            _studySpaceInputField1 = uiBind.GetComponent<InputField>("BookStudySpace1");
            _studySpaceInputField2 = uiBind.GetComponent<InputField>("BookStudySpace2");
            _studySpaceInputField3 = uiBind.GetComponent<InputField>("BookStudySpace3");
            _studySpaceInputField4 = uiBind.GetComponent<InputField>("BookStudySpace4");
            _studySpaceInputField5 = uiBind.GetComponent<InputField>("BookStudySpace5");
        }

        private void InitListener()
        {
            if (_queryBtn)
            {
                _queryBtn.onClick.AddListener(OnClickQueryBtn);
            }
            if (_modifyBtn)
            {
                _modifyBtn.onClick.AddListener(OnClickModifyBtn);
            }
            if (_cancelBtn)
            {
                _cancelBtn.onClick.AddListener(OnClickCancelBtn);
            }
            if (_icoBtn)
            {
                _icoBtn.onClick.AddListener(OnClickIcoBtn);
            }
        }

        private void OnClickQueryBtn()
        {
            if (_guidInputField == null)
            {
                return;
            }

            // Clears any earlier message so the result of this query isn't confused with it.
            _tipText.text = "";
            string guid = _guidInputField.text;
            // A failed query has no else branch, so the fields keep whatever they showed before.
            ResTransferCompontent.Instance.GetResDetail(guid, (data) =>
            {
                if (data.IsSuccess)
                {
                    // Drops a picture picked for an earlier book so it isn't uploaded for this
                    // one, then shows this book's stored logo.
                    _iconFilePath = null;
                    UpdateIco();
                    _titleInput.text = data.title;
                    _anchorInput.text = data.lifeCycle.creator;
                    _descriptionInput.text = data.discription;

                    // Empty tags are skipped and the rest joined with trailing commas. Example:
                    // ["a","","b"] gives "a,b,", and the last comma is then removed to give "a,b".
                    var tags = data.tags.Where(s => !string.IsNullOrEmpty(s));
                    string tagStr = tags.Aggregate(string.Empty, (current, s) => current + s + ",");
                    if (!string.IsNullOrEmpty(tagStr))
                    {
                        tagStr = tagStr.Remove(tagStr.Length - 1);
                    }

                    _bookTagInputField.text = tagStr; 
                    // A key missing from the map leaves its field as it was, so the text from a
                    // previously queried book can remain.
                    Hashtable map = data.customProperties;
                    //书号
                    if (map.ContainsKey(CommonParam.BOOK_NUMBER))
                    {
                        _bookNumberInputField.text = map[CommonParam.BOOK_NUMBER].ToString();
                    }
                    //出版社
                    if (map.ContainsKey(CommonParam.PUBLISHER))
                    {
                        _publishInputField.text = map[CommonParam.PUBLISHER].ToString();
                    }
                    //书籍大小
                    if (map.ContainsKey(CommonParam.BOOK_SIZE))
                    {
                        _bookSizeInputField.text = map[CommonParam.BOOK_SIZE].ToString();
                    }
                    //书籍类型
                    if (map.ContainsKey(CommonParam.BOOK_TYPE))
                    {
                        string bookTypeStr = map[CommonParam.BOOK_TYPE].ToString();
                        // An unknown type text maps to index 0, the first option.
                        _bookTypeDropdown.value = GetBookTypeIndex(bookTypeStr);
                    }
                    //学习空间1
                    if (map.ContainsKey(CommonParam.STUDY_SPACE1))
                    {
                        _studySpaceInputField1.text = map[CommonParam.STUDY_SPACE1].ToString();
                    }
                    //学习空间2
                    if (map.ContainsKey(CommonParam.STUDY_SPACE2))
                    {
                        _studySpaceInputField2.text = map[CommonParam.STUDY_SPACE2].ToString();
                    }
                    //学习空间3
                    if (map.ContainsKey(CommonParam.STUDY_SPACE3))
                    {
                        _studySpaceInputField3.text = map[CommonParam.STUDY_SPACE3].ToString();
                    }
                    //学习空间4
                    if (map.ContainsKey(CommonParam.STUDY_SPACE4))
                    {
                        _studySpaceInputField4.text = map[CommonParam.STUDY_SPACE4].ToString();
                    }
                    //学习空间5
                    if (map.ContainsKey(CommonParam.STUDY_SPACE5))
                    {
                        _studySpaceInputField5.text = map[CommonParam.STUDY_SPACE5].ToString();
                    }
                }
            });
        }

        /// <summary>
        /// Fetches the detail again instead of reusing the query's result, so fields the dialog
        /// doesn't edit are sent back with their current stored values.
        /// </summary>
        private void OnClickModifyBtn()
        {
            if (_guidInputField == null)
            {
                return;
            }
            string guid = _guidInputField.text;
            ResTransferCompontent.Instance.GetResDetail(guid, (resData) =>
            {
                if (resData.IsSuccess)
                {
                    // Tags are replaced outright, so an empty tag field removes every tag from the
                    // resource.
                    resData.title = _titleInput.text;
                    resData.tags.Clear();
                    resData.tags.AddRange(GetTags());
                    resData.discription = _descriptionInput.text;
                    resData.lifeCycle.creator = _anchorInput.text;
                    //书号
                    CheckAndAdd(ref resData.customProperties,CommonParam.BOOK_NUMBER, _bookNumberInputField.text );
                    //出版社
                    CheckAndAdd(ref resData.customProperties,CommonParam.PUBLISHER, _publishInputField.text);
                    //书籍大小
                    CheckAndAdd(ref resData.customProperties,CommonParam.BOOK_SIZE, _bookSizeInputField.text);
                    //书籍类型
                    CheckAndAdd(ref resData.customProperties,CommonParam.BOOK_TYPE, _bookTypeDropdown.captionText.text);
                    //学习空间1
                    CheckAndAdd(ref resData.customProperties,CommonParam.STUDY_SPACE1, _studySpaceInputField1.text);
                    //学习空间2
                    CheckAndAdd(ref resData.customProperties,CommonParam.STUDY_SPACE2, _studySpaceInputField2.text);
                    //学习空间3
                    CheckAndAdd(ref resData.customProperties,CommonParam.STUDY_SPACE3, _studySpaceInputField3.text);
                    //学习空间4
                    CheckAndAdd(ref resData.customProperties,CommonParam.STUDY_SPACE4, _studySpaceInputField4.text);
                    //学习空间5
                    CheckAndAdd(ref resData.customProperties,CommonParam.STUDY_SPACE5, _studySpaceInputField5.text);

                    // Sends the whole modified detail object. Success or failure is shown in the
                    // tip text.
                    ResTransferCompontent.Instance.UpdateResourceInfo(guid,resData,result =>
                    {
                        if (result.IsSuccess)
                        {
                            Debug.Log("更新成功");
                            _tipText.text = "更新成功";
                        }
                        else
                        {
                            Debug.Log("更新失败：" + result.ErrorMsg);
                            _tipText.text = "更新失败：" + result.ErrorMsg;
                        }
                    });
                }
                else
                {
                    // If the fetch fails, no update is attempted.
                    Debug.LogError(resData.ErrorMsg);
                    _tipText.text = "更新失败：" + resData.ErrorMsg;
                }
            });
            // This runs outside the GetResDetail callback, so the logo upload doesn't wait for or
            // depend on the detail fetch or update succeeding.
            if (string.IsNullOrEmpty(_iconFilePath))
            {
                return;
            }
            // _iconFilePath keeps its value after an update, so each later click uploads the same
            // picture again until another is chosen or a book is looked up.
            LogoInfoItem logo = new LogoInfoItem(_iconFilePath, LogoType.KEY_FRAME, CamPosition.UP_LEFT, LogoSize.NORMAL);
            ResTransferCompontent.Instance.UpdateResLogoItem(guid, logo, (result,errMsg)=>
            {
                // A false result and a non-empty error message are each treated as failure.
                if (!result || !string.IsNullOrEmpty(errMsg))
                {
                    Debug.LogError("更新缩略图失败：" + errMsg);
                    _tipText.text = "更新缩略图失败：" + errMsg;
                }
                else {
                    Debug.LogError("更新缩略图成功");
                }
            }, "Org/nd/");
        }


        //检测添加
        private void CheckAndAdd(ref Hashtable table,string key, string value)
        {
            // A null table is skipped silently. Otherwise an existing key is overwritten and a new
            // key is added. For example, with a table holding isbn=1, the call (isbn, 2) leaves
            // isbn=2.
            if (table == null)
            {
                return;
            }
            if (table.ContainsKey(key))
            {
                table[key] = value;
            }
            else {
                table.Add(key, value);
            }
        }


        /// <summary>
        /// 获取标签
        /// </summary>
        /// <returns></returns>
        private List<string> GetTags()
        {
            // Same splitting as the create dialog: on commas, empty parts dropped, no trimming.
            List<string> retTags = new List<string>();
            if (_bookTagInputField == null || string.IsNullOrEmpty(_bookTagInputField.text))
            {
                return retTags;
            }
            var tags = _bookTagInputField.text.Split(',');
            retTags.AddRange(tags.Where(item => !string.IsNullOrEmpty(item)));
            return retTags;
        }

        private void OnClickCancelBtn()
        {
            FrameworkUIManager.GetInstance().CloseWnd<DlgModifyRes>();
        }

        private void OnClickIcoBtn()
        {
            // Cancelling the dialog returns an empty string. That clears the preview and also
            // discards any earlier pick, so a later modify uploads no logo.
            _iconFilePath = FileSelectionUtils.GetInstance().ChooseFile(FileSelectionUtils.GetInstance().GetImageFilter());
            LoadIcoByPath(_iconFilePath);
        }

      
        /// <summary>
        /// Uses the ID field's text at the time of the call and requests the small image size.
        /// </summary>
        private void UpdateIco()
        {
            if (_guidInputField == null)
            {
                return;
            }
            string guid = _guidInputField.text;
            ResFactory.Instance.GetLogoFile(guid,data =>
            {
                // With no local path the logo is not shown, and the error is logged only if one
                // was given.
                if (!string.IsNullOrEmpty(data.LocalPath))
                {
                    ResFactory.Instance.LoadResByPath(LoaderResType.Png, data.LocalPath,result =>
                    {
                        if (result.Get() != null)
                        {
                            // A result that isn't a Texture2D is ignored and the current sprite
                            // stays.
                            var texture = result.Get() as Texture2D;
                            if (texture)
                            {
                                // The sprite covers the whole texture with its pivot at the
                                // centre.
                                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
                                    new Vector2(0.5f, 0.5f));
                                _icoImg.sprite = sprite;
                            }
                        }
                    }, null, true);
                }
                else
                {
                    if (!string.IsNullOrEmpty(data.Error))
                    {
                        Debug.LogError(data.Error);
                    }
                }
            }, null, false, ImageSize.Small);
           
        }
        private void LoadIcoByPath(string path)
        {
            // A missing or empty path clears the preview instead of keeping the old picture.
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                if (_icoImg)
                {
                    _icoImg.sprite = null;
                }
                return;
            }

            ResFactory.Instance.LoadResByPath(LoaderResType.Png, path, data =>
            {
                if (string.IsNullOrEmpty(data.errorMsg)
                    && data.data != null
                    && _icoImg != null)
                {
                    // LoadImage resizes the texture to the decoded image, so the screen-sized
                    // start dimensions are replaced.
                    Texture2D t2d = new Texture2D(Screen.width, Screen.height);
                    t2d.LoadImage(data.data);
                    Sprite sprite = Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height), new Vector2(0.5f, 0.5f));
                    _icoImg.sprite = sprite;
                }
            }, null, true);
        }

        /// <summary>
        /// Returns the index of the first option whose text exactly matches, case-sensitive. With
        /// no match it returns 0.
        /// </summary>
        int GetBookTypeIndex(string str)
        {
            for (int i = 0; i < _bookTypeDropdown.options.Count; i++)
            {
              if (_bookTypeDropdown.options[i].text.Equals(str))
              {
                  return i;
              }
            }
            return 0;
        }

    }
}
