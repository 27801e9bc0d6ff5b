/*
 * Collects a package file, an optional cover image and book details from the dialog's fields, and
 * creates a new resource through ResTransferCompontent. Awake first binds widgets by child name,
 * then wires the buttons. SetDimension turns the dimension dropdown index into a category code
 * kept in _dimension, which the confirm handler reads later. On confirm the paths are checked, a
 * FileInfoData and a ResourceInfoData are built, and the book fields go into customProperties
 * under the CommonParam keys. The creation callback shows the returned ID, copies it to the
 * clipboard and reveals the copy button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NDPluginsKit.UISystem;
using Tomato.Res;
using NDCore;
using UnityEngine.UI;
using System.IO;
using Tomato;
using UnityEngine;
using ResTransfer;

namespace EBookToolPlugin
{
    [UIResource("EBookToolPlugin/DlgCreateRes")]
    public class DlgCreateRes : FrameworkBaseDlg
    {
        private Button _fileBtn;
        private Button _icoBtn;
        private Button _confirmBtn;
        private Button _cancelBtn;
        private InputField _fileInput;
        private InputField _iconInput;
        private InputField _anchorInput;
        private InputField _titleInput;
        private Dropdown _dimensionDropdown;
        private Button _copyBtn;
        private Text _tipText;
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
        /// Category code for the chosen dimension. InitListener fills it through SetDimension(0)
        /// before the user can touch the dropdown.
        /// </summary>
        private string _dimension;
        /// <summary>
        /// ID of the last resource created successfully. It is null until a creation succeeds, and
        /// it is what the copy button puts on the clipboard.
        /// </summary>
        private string _resId;
        
        private void Awake()
        {
            InitView();
            InitListener();
        }

        private void InitView()
        {
            // Each widget is found by its child object's name, so renaming a child in the UI
            // resource breaks the matching lookup here.
            FrameworkUIBind windowTransform = new FrameworkUIBind(transform);
            _fileBtn = windowTransform.GetComponent<Button>("FileBtn");
            _icoBtn = windowTransform.GetComponent<Button>("IconBtn");
            _confirmBtn = windowTransform.GetComponent<Button>("ConfirmBtn");
            _cancelBtn = windowTransform.GetComponent<Button>("CancelBtn");
            _fileInput = windowTransform.GetComponent<InputField>("FileInputField");
            _iconInput = windowTransform.GetComponent<InputField>("IcoInputField");
            _titleInput = windowTransform.GetComponent<InputField>("TitleInputField");
            _anchorInput = windowTransform.GetComponent<InputField>("AnchorInputField");
            _tipText = windowTransform.GetComponent<Text>("TipText");
            _copyBtn = windowTransform.GetComponent<Button>("CopyBtn");
            _dimensionDropdown = windowTransform.GetComponent<Dropdown>("DimensionDropdown");
            _descriptionInput = windowTransform.GetComponent<InputField>("DescriptionInputField");
            _bookNumberInputField = windowTransform.GetComponent<InputField>("BookNumberInputField");
            _publishInputField = windowTransform.GetComponent<InputField>("PublishInputField");
            _bookSizeInputField = windowTransform.GetComponent<InputField>("BookSizeInputField");
            _bookTypeDropdown = windowTransform.GetComponent<Dropdown>("BookTypeDropdown");
            _bookTagInputField = windowTransform.GetComponent<InputField>("BookTagInputField");
            _studySpaceInputField1 = windowTransform.GetComponent<InputField>("BookStudySpace1");
            _studySpaceInputField2 = windowTransform.GetComponent<InputField>("BookStudySpace2");
            _studySpaceInputField3 = windowTransform.GetComponent<InputField>("BookStudySpace3");
            _studySpaceInputField4 = windowTransform.GetComponent<InputField>("BookStudySpace4");
            _studySpaceInputField5 = windowTransform.GetComponent<InputField>("BookStudySpace5");
        }

        private void InitListener()
        {
            // These checks use Unity's object truthiness, so a widget that is missing or destroyed
            // just gets no listener.
            if (_fileBtn)
            {
                _fileBtn.onClick.AddListener(OnClickFileBtn);
            }
            if (_icoBtn)
            {
                _icoBtn.onClick.AddListener(OnClickIconBtn);
            }
            if (_cancelBtn)
            {
                _cancelBtn.onClick.AddListener(OnClickCancelBtn);
            }
            if (_confirmBtn)
            {
                _confirmBtn.onClick.AddListener(OnClickConfirmBtn);
            }
            if (_dimensionDropdown)
            {
                _dimensionDropdown.onValueChanged.AddListener(SetDimension);
            }

            if (_copyBtn)
            {
                _copyBtn.onClick.AddListener(OnClickCopyBtn);
            }
            // Gives _dimension the code for index 0 so a confirm works even if the dropdown is
            // never changed.
            SetDimension(0);
        }

        private void SetDimension(int value)
        {
            // Only indices 0 to 3 are mapped. Any other index leaves _dimension at its previous
            // code, so a fifth dropdown option would reuse whatever was chosen before.
            switch (value)
            {
                case 0:
                    {
                        _dimension = "$RA1006";
                        break;
                    }
                case 1:
                    {
                        _dimension = "$RA1005";
                        break;
                    }
                case 2:
                    {
                        _dimension = "$RA1007";
                        break;
                    }
                case 3:
                    {
                        _dimension = "$RA1008";
                        break;
                    }
            }
        }

        private void OnClickFileBtn()
        {
            // ChooseFile returns an empty string on cancel or error, and in that case the field
            // keeps its earlier text.
            string file = FileSelectionUtils.GetInstance().ChooseFile(FileSelectionUtils.GetInstance().GetAllilter());
            if (!string.IsNullOrEmpty(file) && _fileInput)
            { 
                _fileInput.text = file;
            }
        }

        private void OnClickIconBtn()
        {
            // Same as the file button, but the dialog is limited to jpg and png files.
            string file = FileSelectionUtils.GetInstance().ChooseFile(FileSelectionUtils.GetInstance().GetImageFilter());
            if (!string.IsNullOrEmpty(file) && _iconInput)
            { 
                _iconInput.text = file;
            }
        }

        private void OnClickCancelBtn()
        {
            //代表取消上传
            FrameworkUIManager.GetInstance().CloseWnd<DlgCreateRes>();
        }

        private void OnClickConfirmBtn()
        {
            // If any required widget is missing, confirm does nothing and shows no message.
            if (_anchorInput == null ||
                _titleInput == null ||
                _fileInput == null ||
                _iconInput == null ||
                _tipText == null || 
                _descriptionInput == null)
            {
                return;
            }


            if (_bookNumberInputField == null ||
                _publishInputField == null ||
                _bookSizeInputField == null ||
                _bookTypeDropdown == null)
            {
                return;
            }
            
            // 文件检测
            if (string.IsNullOrEmpty(_fileInput.text) ||
                (!string.IsNullOrEmpty(_fileInput.text) && !File.Exists(_fileInput.text)))
            {
                // Reached when the package path is empty or names no existing file, so nothing is
                // sent.
                _tipText.text = "配置文件不存在";
                return;
            }

            // The cover is optional: an empty field passes, but a non-empty path must point to an
            // existing file.
            if (!string.IsNullOrEmpty(_iconInput.text) && !File.Exists(_iconInput.text))
            {
                _tipText.text = "预览图不存在";
                return;
            }

            // May be an empty string, and it is passed on to CreateResource as it is.
            string coverFile = _iconInput.text;

            // 文件信息
            FileInfoData fileInfoData = new FileInfoData(_fileInput.text, ResPlatform.WIN64, ResFileType.PACK_FILE, ResLod.HIGH_LOD, "", ResStyle.Art);

            // 资源信息
            var resInfoData = new ResourceInfoData();
            resInfoData.title = _titleInput.text;
            resInfoData.language = "zh-CN";
            // GetTags splits the tag field on commas. With an empty field the resource gets no
            // tags.
            resInfoData.tags.AddRange(GetTags());
            resInfoData.discription = _descriptionInput.text;


           
            // 资源分类
            List<CategoryItem> cateList = new List<CategoryItem>();
            // Two fixed codes followed by the dimension code, all stored under the "assets_type"
            // category key.
            cateList.Add(new CategoryItem("$RA0000"));
            cateList.Add(new CategoryItem("$RA1000"));
            cateList.Add(new CategoryItem(_dimension));
            resInfoData.categoryInfo["assets_type"] = cateList;

            //生命周期
            resInfoData.lifeCycle = new LifeCycleItem("1.0", _anchorInput.text);
            // The anchor field's text is the second argument to LifeCycleItem. DlgModifyRes reads
            // and writes the same field as lifeCycle.creator.
            resInfoData.lifeCycle.status = ResLifeCycleStatus.NORMAL.ToString();
            resInfoData.lifeCycle.provider = "网龙网络公司";
            resInfoData.lifeCycle.providerSource = "自创生产";
            resInfoData.lifeCycle.publisher = "PriviZo";
            resInfoData.lifeCycle.providermode = "3DP";

            // 信息
            resInfoData.customProperties.Add(CommonParam.BOOK_NUMBER, _bookNumberInputField.text);
            resInfoData.customProperties.Add(CommonParam.PUBLISHER, _publishInputField.text);
            resInfoData.customProperties.Add(CommonParam.BOOK_SIZE, _bookSizeInputField.text);
            // The book type is stored as the dropdown's visible caption text, not its index.
            // DlgModifyRes maps it back to an index by matching option text, so renaming an option
            // breaks that round trip.
            resInfoData.customProperties.Add(CommonParam.BOOK_TYPE, _bookTypeDropdown.captionText.text);
            resInfoData.customProperties.Add(CommonParam.STUDY_SPACE1, _studySpaceInputField1.text);
            resInfoData.customProperties.Add(CommonParam.STUDY_SPACE2, _studySpaceInputField2.text);
            resInfoData.customProperties.Add(CommonParam.STUDY_SPACE3, _studySpaceInputField3.text);
            resInfoData.customProperties.Add(CommonParam.STUDY_SPACE4, _studySpaceInputField4.text);
            resInfoData.customProperties.Add(CommonParam.STUDY_SPACE5, _studySpaceInputField5.text);

            // 资源覆盖率范围
            CoverageItem coverage = new CoverageItem("ND公共库");
            resInfoData.coverages.Add(coverage);


            // 设置回调
            Action<UploadProgress> uploadAction = (progress) =>
            {
                // Progress is only logged. The dialog shows nothing until the final callback.
                Debug.Log(progress.Invoke());
            };
            fileInfoData.ProgressAction = uploadAction;


            ResTransferCompontent.Instance.CreateResource(fileInfoData, coverFile, resInfoData, (retRes) =>
            {
                if (_copyBtn)
                {
                    // The copy button is shown on success and hidden on failure, so it only
                    // appears while _resId holds a fresh ID.
                    _copyBtn.gameObject.SetActive(retRes.IsSuccess);
                }

                if (retRes.IsSuccess)
                {
                    // Kept so the copy button can put the ID on the clipboard again later.
                    _resId = retRes.ResourceID;
                    _tipText.text = retRes.title + " 的ID是 " + retRes.ResourceID + "(已复制ID)";
                    // Uses the Windows Forms clipboard, so this path only works on Windows.
                    System.Windows.Forms.Clipboard.SetDataObject(retRes.ResourceID);
                    Debug.Log(retRes.title + " 的ID是 " + retRes.ResourceID);

                }
                else
                {
                    Debug.LogError(retRes.ErrorMsg);
                   // The server's error text is shown to the user as well as logged.
                   _tipText.text = "失败：" + retRes.ErrorMsg;
                }
            }, true, "Org/nd/");
        }

        private void OnClickCopyBtn()
        {
            // _resId is the ID from the most recent successful creation.
            System.Windows.Forms.Clipboard.SetDataObject(_resId);
        }

        /// <summary>
        /// 获取标签
        /// </summary>
        /// <returns></returns>
        private List<string> GetTags()
        {
            // Example: "math,,science," splits into ["math","","science",""], and the empty parts
            // are dropped, giving ["math","science"]. Spaces are not trimmed, so "a, b" yields "a"
            // and " b".
            List<string> retTags = new List<string>();
            if (_bookTagInputField == null || string.IsNullOrEmpty(_bookTagInputField.text))
            {
                return retTags;
            }
            var tags = _bookTagInputField.text.Split(',');
            retTags.AddRange(tags.Where(item=>!string.IsNullOrEmpty(item)));
            return retTags;
        }
    }
}
