/*
 * Unity UI component that lets a user bind an AssetObject to a package identifier and, depending
 * on the chosen category, to an asset file inside that package. AwakeInitialize finds child
 * controls by fixed paths, wires the dropdown and button listeners, and fills the dropdown from
 * IAssetCategory.Categories. SetAssetObject must be called before any handler runs, because the
 * handlers read _assetObj. Bind clicks open the INAssetBrowser and finish in a callback that
 * updates the AssetObject and raises OnAssetFlushEvent. Unbind clicks and user category changes
 * unload the asset and raise OnAssetUnloadEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using NAssetsDatabase.NEditor;
using UnityEngine;
using UnityEngine.UI;

namespace NAssetsDatabase.Editor
{
    /// <summary>
    /// 资源注册组件
    /// </summary>
    public class NResourceRegister : MonoBehaviour
    {
        #region private member
        //广告资源绑定
        private int _curOptionIndex = -1;
        private Dropdown _dropdown;
        /// <summary>
        /// Mirrors the package input field as last set through SetPacketIdentifierText; the asset
        /// bind button does nothing while it is empty.
        /// </summary>
        private string _curPacketIdentifier = String.Empty;
        private InputField _packetInputField;
        private InputField _assetInputField;
        private GameObject _gameObjectPacket;
        private GameObject _gameObjectAsset;
        private AssetObject _assetObj;
        private GameObject _targetControl;
        /// <summary>
        /// Ensures AwakeInitialize runs only once, whether it is reached from Awake or called
        /// directly by code that needs the controls before Awake has run.
        /// </summary>
        private bool _initializeAwake = false;
        #endregion

        /// <summary>
        /// 资将资源Packet发生变化的事件通知
        /// </summary>
        public Action<AssetObject> OnAssetFlushEvent;
        /// <summary>
        /// 资将资源Packet卸载事件通知
        /// </summary>
        public Action<AssetObject> OnAssetUnloadEvent;

        #region interface member
        private INAssetBrowser _browser;
        /// <summary>
        /// Both services are resolved from the container on first access and cached in their
        /// backing fields.
        /// </summary>
        public INAssetBrowser Browser => _browser ?? (_browser = DependencyInjection.Container.Resolve<INAssetBrowser>());
        private IAssetCategory _category;

        public IAssetCategory Category
        {
            get { return _category ?? (_category = DependencyInjection.Container.Resolve<IAssetCategory>()); }
        }
        #endregion

        private void Awake()
        {
            AwakeInitialize();
        }

        /// <summary>
        /// 初始化组件侧部分 Awake方法可能未执行
        /// </summary>
        public void AwakeInitialize()
        {
            if (_initializeAwake) return;
            _initializeAwake = true;
            // Children are looked up by fixed relative paths, so the hierarchy must contain
            // AssetPack, AssetBinder and Category/Dropdown with these children; a missing one
            // makes Find return null and this line throw.
            _gameObjectPacket = transform.Find("AssetPack").gameObject;
            _gameObjectAsset = transform.Find("AssetBinder").gameObject;
            _dropdown = transform.Find("Category/Dropdown").GetComponent<Dropdown>();
            _dropdown.onValueChanged.AddListener(OnDropdownValueChange);
            _packetInputField = transform.Find("AssetPack/InputField").GetComponent<InputField>();
            _assetInputField = transform.Find("AssetBinder/InputField").GetComponent<InputField>();

            Button btnPackBind = transform.Find("AssetPack/Bind").GetComponent<Button>();
            btnPackBind.onClick.AddListener(OnBtnPackBindClick);
            Button btnPackUnload = transform.Find("AssetPack/Unload").GetComponent<Button>();
            btnPackUnload.onClick.AddListener(OnBtnPackUnloadClick);
            Button btnAssetBind = transform.Find("AssetBinder/Bind").GetComponent<Button>();
            btnAssetBind.onClick.AddListener(OnBtnAssetBindClick);
            Button btnAssetUnload = transform.Find("AssetBinder/Unload").GetComponent<Button>();
            btnAssetUnload.onClick.AddListener(OnBtnAssetUnloadClick);

            // Options are rebuilt in the same order as Category.Categories, so a dropdown index is
            // also an index into that list, which GetOptionIndex and the bind callbacks rely on.
            _dropdown.options.Clear();
            var options = new List<string>();
            var categories = Category.Categories.ToArray();
            foreach (var category in categories)
            {
                options.Add(category.ToString());
            }
            _dropdown.AddOptions(options);
        }

        /// <summary>
        /// 设置资源对象
        /// </summary>
        /// <param name="targetControl">资源的拥有者</param>
        /// <param name="asset">資源对象</param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        public void SetAssetObject(GameObject targetControl, AssetObject asset)
        {
            if (targetControl == null) throw new ArgumentNullException("targetControl对象不能为空!");
            if (asset == null) throw new ArgumentException("Asset资源对象不能为空!");
            this._assetObj = asset;
            this._targetControl = targetControl;
            // A category that is not in the list falls back to option 0.
            int optionIndex = GetOptionIndex(asset.Category);
            OnOptionChange(optionIndex);
            SetPacketIdentifierText(_assetObj.PackIdentifier);
            SetAssetIdentifierText(_assetObj.Asset);
            // While _curOptionIndex is -1 the change handler treats this as initial setup
            // and does not unload or clear.
            _curOptionIndex = -1;
            _dropdown.value = optionIndex;
            // Assigning the index directly keeps it correct even when setting the same dropdown
            // value raises no change event.
            _curOptionIndex = optionIndex;
        }

        /// <summary>
        /// 获取选项索引
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        private int GetOptionIndex(Category option)
        {
            // FindIndex returns -1 for an unknown category, which is mapped to the first option.
            int index = Category.Categories.FindIndex(s => s == option);
            return index == -1 ? 0 : index;
        }

        /// <summary>
        /// 设置资源标识
        /// </summary>
        /// <param name="val"></param>
        private void SetPacketIdentifierText(string val)
        {
            _packetInputField.text = val;
            // The bind buttons and their callbacks read this field, so package text must be set
            // through this method to keep the field and the input in step.
            _curPacketIdentifier = val;
        }

        /// <summary>
        /// 设置资产标识
        /// </summary>
        /// <param name="val"></param>
        private void SetAssetIdentifierText(string val)
        {
            _assetInputField.text = val;
        }

        /// <summary>
        /// 选项切换事件
        /// </summary>
        /// <param name="option"></param>
        private void OnOptionChange(int option)
        {
            // Option 1, or any AssetGroupSprite asset whatever the option, shows only the package
            // section; option 2 shows both sections; any other option hides both. For example, an
            // AssetGroupSprite under option 2 still shows only the package section.
            if ((option == 1) || _assetObj.GetType() == typeof(AssetGroupSprite))
            {
                _gameObjectPacket.SetActive(true);
                _gameObjectAsset.SetActive(false);
            }
            else if (option == 2)
            {
                _gameObjectPacket.SetActive(true);
                _gameObjectAsset.SetActive(true);
            }
            else
            {
                _gameObjectPacket.SetActive(false);
                _gameObjectAsset.SetActive(false);
            }
        }

        /// <summary>
        /// 修改Dropdown资产对象
        /// </summary>
        /// <param name="index"></param>
        private void OnDropdownValueChange(int index)
        {
            // The init flag is read before _curOptionIndex is overwritten, so a change made by the
            // user rather than by SetAssetObject unloads the current asset and clears both
            // identifiers.
            bool init = _curOptionIndex == -1;
            _curOptionIndex = index;
            OnOptionChange(index);
            if (!init)
            {
                UnloadAsset();
                SetPacketIdentifierText(string.Empty);
                SetAssetIdentifierText(string.Empty);
            }
        }

        private void OnBtnPackBindClick()
        {
            //打开资源浏览器
            Browser.OnAssetBindEvent = (identifier, style, lodlevel) =>
            {
                #region PackId修改
                if (!String.IsNullOrEmpty(identifier))
                {
                    SetPacketIdentifierText(identifier);
                    // In the package-only case the package alone completes the binding: category,
                    // style and LOD come from the browser's choice, Asset is set equal to
                    // PackIdentifier, and LoadAsset raises the flush event. Under option 2 only
                    // the identifier is recorded, and the asset button finishes the binding.
                    if (_curOptionIndex == 1 || _assetObj.GetType() == typeof(AssetGroupSprite))
                    {
                        _assetObj.Category = Category.Categories[_curOptionIndex];
                        _assetObj.Style = (global::Com.SydeVia.NDR.ResStyle)style;
                        _assetObj.LodValue = (global::Com.SydeVia.NDR.LODLevel)lodlevel;
                        _assetObj.PackIdentifier = _assetObj.Asset = _curPacketIdentifier;
                        LoadAsset();
                    }
                }
                #endregion
            };
            Browser.OpenAssets();
        }

        private void OnBtnPackUnloadClick()
        {
            #region 包ID解绑

            UnloadAsset();
            SetPacketIdentifierText(String.Empty);
            SetAssetIdentifierText(String.Empty);
            #endregion
        }

        private void OnBtnAssetBindClick()
        {
            // An asset file can be picked only after a package identifier has been set.
            if (string.IsNullOrEmpty(_curPacketIdentifier))
            {
                return;
            }
            Browser.OnAssetFileSelectedEvent = (identifier) =>
            {
                #region PackId修改
                if (!String.IsNullOrEmpty(identifier))
                {
                    SetAssetIdentifierText(identifier);
                    // Category, Asset and PackIdentifier are all taken from the current UI state
                    // before LoadAsset raises the flush event.
                    _assetObj.Category = Category.Categories.ToList()[_curOptionIndex];
                    _assetObj.Asset = _assetInputField.text;
                    _assetObj.PackIdentifier = _curPacketIdentifier;
                    LoadAsset();
                }
                #endregion
            };
            var categorey = Category.Categories[_curOptionIndex];
            // The picker receives a template AssetObject carrying only the current category and
            // package identifier.
            Browser.OpenAssetFilePicker(new AssetObject { Category = categorey, PackIdentifier = _curPacketIdentifier });
        }

        private void OnBtnAssetUnloadClick()
        {

            // Only the asset field is cleared; the package identifier stays, so another file from
            // the same package can be bound.
            UnloadAsset();
            SetAssetIdentifierText(String.Empty);
        }

        /// <summary>
        /// 当资源被加载时触发回调
        /// </summary>
        private void LoadAsset()
        {
            // The flush event fires only for an asset whose IsValid is true; otherwise this does
            // nothing.
            if (!_assetObj.IsValid) return;
            OnAssetFlushEvent?.Invoke(_assetObj);
        }

        /// <summary>
        /// 卸载资源
        /// </summary>
        private void UnloadAsset()
        {
            // The asset is unloaded before listeners are notified, so OnAssetUnloadEvent receives
            // the already unloaded object; an invalid asset is skipped entirely.
            if (!_assetObj.IsValid) return;
            _assetObj.Unload();
            OnAssetUnloadEvent?.Invoke(_assetObj);
        }
    }
}
